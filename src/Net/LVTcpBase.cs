using System;

namespace RaltaLia.Net
{
    public class LVTcpBase
    {
        /// <summary>
        /// The port of a tcp:// URI, such as 9165 in tcp://localhost:9165/LVDacEmsAcq.rem.
        /// </summary>
        public static int ParseURIPort(string uri)
        {
            return new Uri(uri).Port;
        }
    }
}

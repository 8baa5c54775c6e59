// Stand-in for the acquisition server (another product, which drives the 9063 data acquisition
// interface): publishes one factory as LVDacEmsAcq.rem on each port given, whose controllers print
// the settings they receive and whose providers read frames from a text file.
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using RaltaLia.LVDacEms.Acq;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.LVDacEms.AcqServer
{
    public static class Program
    {
        /// <summary>
        /// Arguments: FRAMES_FILE NETWORK CONNECTION_MODE PORT [PORT ...]
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.Error.WriteLine("usage: LVDacEmsAcqServer FRAMES_FILE NETWORK CONNECTION_MODE PORT [PORT ...]");
                Console.Error.WriteLine("  NETWORK: " + string.Join(", ", Enum.GetNames(typeof(LVEmsGlobal.ACNetwork))));
                Console.Error.WriteLine("  CONNECTION_MODE: " + string.Join(", ", Enum.GetNames(typeof(ModuleConnectionMode))));
                return 2;
            }
            string[] frameLines = Array.FindAll(File.ReadAllLines(args[0]), line => line.Trim().Length > 0);
            LVAcqFactory factory = new LVAcqFactory(frameLines,
                (LVEmsGlobal.ACNetwork)Enum.Parse(typeof(LVEmsGlobal.ACNetwork), args[1]),
                (ModuleConnectionMode)Enum.Parse(typeof(ModuleConnectionMode), args[2]));
            for (int i = 3; i < args.Length; i++)
            {
                Hashtable properties = new Hashtable();
                properties["name"] = "tcp" + args[i];
                properties["port"] = int.Parse(args[i]);
                properties["machineName"] = "localhost";
                ChannelServices.RegisterChannel(new TcpChannel(properties, null, null), false);
            }
            RemotingServices.Marshal(factory, "LVDacEmsAcq.rem");
            Console.WriteLine("LVDacEmsAcq.rem: {0} frames, {1}, {2}, ports {3}", frameLines.Length, args[1], args[2],
                string.Join(" ", args, 3, args.Length - 3));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}

// Stand-in for the acquisition server's factory (another product), published by the server
// stand-in as LVDacEmsAcq.rem.
using System;
using System.Collections.Generic;
using RaltaLia.AcqInterfaces;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.LVDacEms.Acq
{
    /// <summary>
    /// Holds one controller per 9063 module index, all on the same network and connection mode,
    /// and makes frame providers over the same frames.
    /// </summary>
    public class LVAcqFactory : MarshalByRefObject, IFactory
    {
        private readonly string[] frameLines;
        private readonly LVEmsGlobal.ACNetwork network;
        private readonly ModuleConnectionMode connectionMode;
        private readonly Dictionary<int, LVEmsDaiController> controllers = new Dictionary<int, LVEmsDaiController>();

        public LVAcqFactory(string[] frameLines, LVEmsGlobal.ACNetwork network, ModuleConnectionMode connectionMode)
        {
            this.frameLines = frameLines;
            this.network = network;
            this.connectionMode = connectionMode;
        }

        public object GetMultiInstanceOf(Type type, int index)
        {
            lock (controllers)
            {
                LVEmsDaiController controller;
                if (!controllers.TryGetValue(index, out controller))
                {
                    controller = new LVEmsDaiController(index, network, connectionMode);
                    controllers[index] = controller;
                }
                return controller;
            }
        }

        public object CreateMultiInstance(Type type, int index, object[] args)
        {
            return Activator.CreateInstance(type, new object[] { frameLines });
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

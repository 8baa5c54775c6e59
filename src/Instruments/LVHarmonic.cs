using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Windows.Forms;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.Instruments.LVHarmonic
{
    /// <summary>
    /// The harmonic analyzer application: its module, its window and its link to the acquisition
    /// server.
    /// </summary>
    public class LVHarmonic : LVApp
    {
        /// <summary>
        /// The object URI under which the module is published on its ClientPort for the host.
        /// </summary>
        public const string ModuleUri = "LVHarmonicModule.rem";

        private readonly LVHarmonicModule module;
        private readonly IFactory acqFactory;

        /// <param name="acqUri">URI of the acquisition server's factory.</param>
        /// <param name="parent">Handle of the host's parent window.</param>
        /// <param name="n">Number given by the host as its last argument.</param>
        public LVHarmonic(LVHarmonicModule module, string acqUri, string parent, int n)
        {
            this.module = module;
            MainForm = module.ModuleForm;
            acqFactory = (IFactory)Activator.GetObject(typeof(IFactory), acqUri);
            if (module.ClientPort != 0)
            {
                // The host runs on this machine, so the module's references point to localhost.
                Hashtable properties = new Hashtable();
                properties["name"] = "LVHarmonic";
                properties["port"] = module.ClientPort;
                properties["machineName"] = "localhost";
                ChannelServices.RegisterChannel(new TcpChannel(properties, null, null), false);
                RemotingServices.Marshal(module, ModuleUri);
            }
        }

        public static LVHarmonic GetApp()
        {
            return (LVHarmonic)GetApp(typeof(LVHarmonic));
        }

        public LVHarmonicModule Module
        {
            get
            {
                return module;
            }
        }

        public IFactory AcqFactory
        {
            get
            {
                return acqFactory;
            }
        }

        /// <summary>
        /// Sends every setting to the hardware once, runs the window until it closes, then
        /// disposes the module.
        /// </summary>
        public void run()
        {
            module.Settings.Write();
            Application.Run(MainForm);
            module.Dispose();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.Instruments.LVHarmonic
{
    /// <summary>
    /// An instrument module: its settings, its windows and its link to the acquisition server.
    /// The host reaches it through .NET Remoting for as long as the instrument runs.
    /// </summary>
    public class LVModule : MarshalByRefObject, IDisposable
    {
        protected IntPtr mParentWindow;
        protected IFactory mAcqFactory;

        private readonly LVCommonSettings settings;
        private readonly List<Control> controls = new List<Control>();
        private int clientPort;

        public LVModule(IntPtr hParent, LVCommonSettings settings)
        {
            mParentWindow = hParent;
            this.settings = settings;
            settings.SettingsChanged += new EventHandler(OnSettingsChanged);
        }

        public IFactory AcqFactory
        {
            get
            {
                return mAcqFactory;
            }
        }

        public LVCommonSettings Settings
        {
            get
            {
                return settings;
            }
        }

        /// <summary>
        /// Port on which the module is published for the host; 0 when it is not.
        /// </summary>
        public int ClientPort
        {
            get
            {
                return clientPort;
            }
            set
            {
                clientPort = value;
            }
        }

        /// <summary>
        /// The module's windows; the first is its form.
        /// </summary>
        public List<Control> Controls
        {
            get
            {
                return controls;
            }
        }

        public Form ModuleForm
        {
            get
            {
                return (Form)controls[0];
            }
        }

        public virtual int Initialize()
        {
            return 0;
        }

        public virtual void Dispose()
        {
            settings.SettingsChanged -= new EventHandler(OnSettingsChanged);
            foreach (Control control in controls)
            {
                control.Dispose();
            }
        }

        public virtual void OnSettingsChanged(object sender, EventArgs e)
        {
        }

        public virtual void StartInstrument(Type instrument)
        {
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RaltaLia.Instruments.LVHarmonic
{
    /// <summary>
    /// Base of the instrument applications. Each registers itself when made, so its running
    /// instance is found again by its type.
    /// </summary>
    public class LVApp
    {
        private static readonly Dictionary<Type, LVApp> apps = new Dictionary<Type, LVApp>();

        private Form mainForm;

        protected LVApp()
        {
            lock (apps)
            {
                apps[GetType()] = this;
            }
        }

        public static LVApp GetApp(Type appType)
        {
            lock (apps)
            {
                LVApp app;
                apps.TryGetValue(appType, out app);
                return app;
            }
        }

        public Form MainForm
        {
            get
            {
                return mainForm;
            }
            protected set
            {
                mainForm = value;
            }
        }
    }
}

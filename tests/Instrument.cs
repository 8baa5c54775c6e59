using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using System.Windows.Forms;
using RaltaLia.Instruments.LVHarmonic;
using RaltaLia.LVDacEms.Acq;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.LVDacEms.LVHarmonicEms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LVHarmonicEms.Tests
{
    /// <summary>
    /// Runs the instrument's own Main on a UI thread, as the host starts it, against the
    /// acquisition server stand-in published in this process on the local mode's ports.
    /// </summary>
    public sealed class Instrument : IDisposable
    {
        public const string AcqUri = "tcp://localhost:9165/LVDacEmsAcq.rem";
        public static readonly StringWriter ServerOutput = new StringWriter();
        private static LVAcqFactory factory;

        private readonly Thread thread;
        private Exception failure;

        static Instrument()
        {
            foreach (int port in new int[] { 9165, 9195 })
            {
                Hashtable properties = new Hashtable();
                properties["name"] = "test" + port;
                properties["port"] = port;
                properties["machineName"] = "localhost";
                ChannelServices.RegisterChannel(new TcpChannel(properties, null, null), false);
            }
            Console.SetOut(TextWriter.Synchronized(ServerOutput));
        }

        /// <summary>
        /// Starts the instrument once the server is published with these frames, network and mode.
        /// </summary>
        public Instrument(string[] frames, LVEmsGlobal.ACNetwork network, ModuleConnectionMode mode, params string[] args)
        {
            if (factory != null)
            {
                RemotingServices.Disconnect(factory);
            }
            factory = new LVAcqFactory(frames, network, mode);
            RemotingServices.Marshal(factory, "LVDacEmsAcq.rem");
            ServerOutput.GetStringBuilder().Clear();

            LVHarmonic previous = LVHarmonic.GetApp();
            MethodInfo main = typeof(LVHarmonicEmsModule).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            thread = new Thread(() =>
            {
                try
                {
                    main.Invoke(null, new object[] { args });
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            WaitFor(() => failure != null || (LVHarmonic.GetApp() != previous && LVHarmonic.GetApp().MainForm != null && LVHarmonic.GetApp().MainForm.IsHandleCreated));
            Assert.Null(failure);
            // Mono may run a posted call in a message loop nested in the form's load: wait for one
            // outside it.
            WaitFor(() => OnUI(() => Form.Controls.Count > 0 && !new System.Diagnostics.StackTrace().ToString().Contains("OnLoad")));
        }

        public Instrument(params string[] args)
            : this(new string[] { Frame(230, 10, 11.5f) }, LVEmsGlobal.ACNetwork.CEThreePhase400, ModuleConnectionMode.DAC, args)
        {
        }

        public LVHarmonicEmsModule Module
        {
            get { return (LVHarmonicEmsModule)LVHarmonic.GetApp().Module; }
        }

        public LVHarmonicEmsModuleForm Form
        {
            get { return (LVHarmonicEmsModuleForm)Module.ModuleForm; }
        }

        public LVHarmonicEmsSettings Settings
        {
            get { return (LVHarmonicEmsSettings)Module.Settings; }
        }

        /// <summary>
        /// A frames-file line: values 0, 1 and 3 as given, the others 0.
        /// </summary>
        public static string Frame(float value0, float value1, float value3)
        {
            float[] values = new float[43];
            values[0] = value0;
            values[1] = value1;
            values[3] = value3;
            return string.Join(" ", Array.ConvertAll(values, v => v.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Runs on the UI thread. Mono's Invoke may run on the calling thread while the handle is
        /// being made, so the call is posted.
        /// </summary>
        public void OnUI(Action action)
        {
            Form.EndInvoke(Form.BeginInvoke((MethodInvoker)delegate { action(); }));
        }

        public T OnUI<T>(Func<T> function)
        {
            T result = default(T);
            OnUI(() => { result = function(); });
            return result;
        }

        /// <summary>
        /// Sets a setting as the grid does: through the row of the bag the panel shows.
        /// </summary>
        public void SetInGrid(LVCommonSettings.Setting id, object value)
        {
            System.ComponentModel.PropertyDescriptor row = GridRow(id);
            Assert.False(row.IsReadOnly);
            OnUI(() => row.SetValue(null, value));
        }

        public System.ComponentModel.PropertyDescriptor GridRow(LVCommonSettings.Setting id)
        {
            return OnUI(() => System.ComponentModel.TypeDescriptor.GetProperties(FindGrid(Form).SelectedObject)[Settings[id].NameKey]);
        }

        private static PropertyGrid FindGrid(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                PropertyGrid grid = control as PropertyGrid ?? FindGrid(control);
                if (grid != null)
                {
                    return grid;
                }
            }
            return null;
        }

        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Closes the window, as the user does; the program then ends.
        /// </summary>
        public void Dispose()
        {
            if (thread.IsAlive && failure == null)
            {
                OnUI(() => Form.Close());
            }
            Assert.True(thread.Join(10000), "the program did not end");
            Assert.Null(failure);
        }
    }
}

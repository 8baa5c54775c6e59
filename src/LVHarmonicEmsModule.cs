/*
 * Runs the EMS harmonic instrument as its own process and feeds it acquisition data. Main builds
 * the module with a remoting factory, adds its form through Initialize and creates the LVHarmonic
 * application. It then passes the 9063 index to both form and module, and starts the acquisition
 * client and the application loop. The acquisition client calls InitializeData to open a data
 * provider for that index, and calls UpdateData with each batch, whose first frame is converted to
 * floats and handed to the form. Settings are saved and restored through LVHarmonicEmsHelper.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using RaltaLia;
using RaltaLia.Acq;
using RaltaLia.AcqInterfaces;
using RaltaLia.Instruments.LVHarmonic;
using RaltaLia.LVDacEms.Acq;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.Localization;
using RaltaLia.Net;

namespace RaltaLia.LVDacEms.LVHarmonicEms
{
    public class LVHarmonicEmsModule : LVHarmonicModule
    {
        /// <summary>
        /// Created by StartThreads; Dispose expects it to be set.
        /// </summary>
        private IAcqClient acqClient;

        #region Constructor
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            LVLanguage.InitializeResourceManager();

            int localPort;
            int acqModuleTCPPort;
            LVHarmonicEmsModule module;
            LVHarmonic harmonic;

            // Connected mode. args[0] is the server URI, args[1] the parent window handle,
            // args[2] the acquisition TCP port, args[3] the 9063 index and args[4] the number
            // passed to LVHarmonic: five arguments.
            if (args.Length >= 5)
            {
                //Passage des Ports de l'Acq et de l'EMS par commande. Mode connecté
                localPort = LVTcpBase.ParseURIPort(args[0]);
                // The ports and numbers are parsed without a fallback, so a non-numeric argument
                // ends Main with an exception.
                acqModuleTCPPort = int.Parse(args[2]);
                module = new LVHarmonicEmsModule(new IntPtr(Convert.ToInt32(args[1])), localPort);
                module.ClientPort = acqModuleTCPPort;
                module.Initialize();
                harmonic = new LVHarmonic(module, args[0], args[1], Convert.ToInt32(args[4]));
            }
            else
            {
                //Lancement Local. Mode non connecté
                module = new LVHarmonicEmsModule(new IntPtr(0), 9195);
                // Without arguments the module has no parent window handle and uses fixed local
                // ports.
                module.Initialize();
                harmonic = new LVHarmonic(module, "tcp://localhost:" + 9165 + "/LVDacEmsAcq.rem", "", 0);
            }
            //Choix du Module 9063, mode mixte + Local
            // args[3] is read in both modes; a local launch without it takes the 9063 module 0.
            int module9063Index = args.Length > 3 ? Convert.ToInt32(args[3]) : 0;
            ((LVHarmonicEmsModuleForm)module.ModuleForm).SetModule9063Index(module9063Index);
            // The module's copy of the index must be set before StartThreads, since InitializeData
            // uses it to create the data provider; until then it is -1.
            module.SetModule9063Index(module9063Index);
            // The controller for the same 9063 index decides whether the form gets a taskbar
            // button.
            LVEmsDaiController daiController = ((LVEmsDaiController)module.AcqFactory.GetMultiInstanceOf(typeof(IEmsDaiController), module9063Index));

            if (daiController.GetConnectionMode() == ModuleConnectionMode.DAC)
            {
                ((Form)module.ModuleForm).ShowInTaskbar = true;
            }
            // Acquisition starts only after the form, the application and the index are in place;
            // harmonic.run() comes last.
            module.StartThreads();
            harmonic.run();
        }

        private int module9063Index = -1;

        #endregion Constructor

        public LVHarmonicEmsModule(IntPtr hParent, int port)
            : base(hParent, new LVHarmonicEmsSettings())
        {
            // Activator.GetObject only creates a remoting proxy; the acquisition server at this
            // port is first contacted when a factory method is called.
            mAcqFactory = (IFactory)Activator.GetObject(typeof(IFactory), "tcp://localhost:" + port + "/LVDacEmsAcq.rem");
        }

        ~LVHarmonicEmsModule()
        {

        }

        /// <summary>
        /// Stops the acquisition thread before the base class disposes the module.
        /// </summary>
        public override void Dispose()
        {
            ((LVAcqClient)acqClient).StopThread();
            base.Dispose();
        }

        #region Events Methods
        public override void OnSettingsChanged(object sender, EventArgs e)
        {

        }
        #endregion Events Methods

        public override void GetSettings(ref LVHarmonicEmsSerializable harmonicSerialize)
        {
            // The helper's constructor does the work; the instance itself is discarded.
            new LVHarmonicEmsHelper(ref harmonicSerialize);
        }

        public override void SetSettings(LVHarmonicEmsSerializable harmonicDeserialize)
        {
            // The values may be applied later on the UI thread, after this returns.
            new LVHarmonicEmsHelper(harmonicDeserialize);
        }

        #region New Methods
        #region Virtual Methods
        //Methods Invoke via ModuleController 
        //=================================================================================

        public override void StartInstrument(Type instrument)
        {
        }
        #endregion Virtual Methods
        //=================================================================================

        public void StartThreads()
        {
            // InitializeData and UpdateData are handed to the client as its callbacks;
            // ResumeThread starts delivery.
            acqClient = new LVAcqClient(new InitializeAcq(InitializeData),
                                        new UpdateData(UpdateData));
            ((LVAcqClient)acqClient).ResumeThread();
        }

        public override int Initialize()
        {
            // Main casts ModuleForm to LVHarmonicEmsModuleForm, which relies on this form being
            // added here.
            base.Controls.Add(new LVHarmonicEmsModuleForm(mParentWindow));
            return 0;
        }

        public void SetModule9063Index(int index)
        {
            module9063Index = index;
        }

        #endregion New Methods

        #region IAcqClient Members
        protected override void InitializeAcq()
        {
            //Instrument
        }

        protected IAcqDataProvider InitializeData()
        {
            LVHarmonic harmonic = LVHarmonic.GetApp();
            IFactory acqFactory = harmonic.AcqFactory;
            // Opens a data provider for the module's 9063 index that delivers HarmonicData frames;
            // the last argument passed is 1.
            LVBasicAcqDataProvider data = (LVBasicAcqDataProvider)acqFactory.CreateMultiInstance(typeof(LVBasicAcqDataProvider), module9063Index, null);
            data.InitDataReception(typeof(HarmonicData), module9063Index, 1);
            return data;
        }

        protected void UpdateData(LVAcqData[] aData)
        {
            // Null or empty batches are ignored.
            if (aData == null || aData.Length == 0)
                return;


            // Only the first frame of a batch is shown.
            HarmonicData harmonicData = (HarmonicData)aData[0];
            acqData = harmonicData.GetAllData();

            // A failure while refreshing the form is traced and swallowed, so the acquisition
            // callback keeps running.
            try
            {
                ((LVHarmonicModuleForm)this.ModuleForm).UpdateData(acqData);
            }
            catch (Exception)
            {
                Trace.Write("Erreur dans le refresh des données");
            }
        }
        #endregion IAcqClient Member

    }
}

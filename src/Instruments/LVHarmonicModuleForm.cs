using System;
using System.Drawing;
using System.Windows.Forms;
using RaltaLia.Instruments.LVHarmonic.Resources.Translation;

namespace RaltaLia.Instruments.LVHarmonic
{
    /// <summary>
    /// The harmonic analyzer's window: the settings panel beside the levels panel.
    /// </summary>
    public class LVHarmonicModuleForm : Form
    {
        /// <summary>
        /// Nature of an analog input, as the host's sensor types: 0 voltage, 1 current.
        /// </summary>
        public enum AINATURE
        {
            VAC,
            IAC
        }

        protected LVHarmonicSettingsPanel settingsPanel;

        private readonly LVLevelsPanel levelsPanel = new LVLevelsPanel();

        public LVHarmonicModuleForm(IntPtr hParent)
        {
            Text = Strings.LKEY_1;
            ShowInTaskbar = false;
            ClientSize = new Size(900, 420);
        }

        public LVLevelsPanel LevelsPanel
        {
            get
            {
                return levelsPanel;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            Initialize();
            base.OnLoad(e);
        }

        /// <summary>
        /// Runs when the form loads, once the application exists: builds the panels and follows
        /// the settings.
        /// </summary>
        protected virtual void Initialize()
        {
            InitSettingsPanel();
            settingsPanel.module9063Index = ((LVHarmonicSettings)LVHarmonic.GetApp().Module.Settings).module9063Index;
            settingsPanel.Dock = DockStyle.Left;
            settingsPanel.Width = 320;
            levelsPanel.Dock = DockStyle.Fill;
            Controls.Add(levelsPanel);
            Controls.Add(settingsPanel);
            LVHarmonic.GetApp().Module.Settings.SettingsChanged += new EventHandler(OnSettingChanged);
        }

        protected virtual void InitSettingsPanel()
        {
            settingsPanel = new LVHarmonicSettingsPanel();
        }

        /// <summary>
        /// A scale setting that is set turns auto scale off, so that it gives the full scale.
        /// </summary>
        protected virtual void OnSettingChanged(object sender, EventArgs e)
        {
            if (((LVSetting)sender).Id == (int)LVCommonSettings.Setting.ScaleSetting)
            {
                levelsPanel.AutoFullScale = false;
            }
        }

        /// <summary>
        /// The host's sensor types of the analog inputs; handed on to the settings panel on the
        /// UI thread.
        /// </summary>
        public virtual void AIChanged(int[] types)
        {
            BeginInvoke((MethodInvoker)delegate { settingsPanel.AIChanged(types); });
        }

        public virtual void UnitsChanged(int units)
        {
            BeginInvoke((MethodInvoker)delegate { settingsPanel.UnitsChanged(units); });
        }

        public void SetModule9063Index(int index)
        {
            ((LVHarmonicSettings)LVHarmonic.GetApp().Module.Settings).module9063Index = index;
            if (settingsPanel != null)
            {
                settingsPanel.module9063Index = index;
            }
        }

        /// <summary>
        /// Shows a frame, called from the acquisition thread.
        /// </summary>
        public void UpdateData(float[] data)
        {
            BeginInvoke((MethodInvoker)delegate { levelsPanel.ShowData(data); });
        }

        public void EnableAutoScale()
        {
            levelsPanel.AutoFullScale = true;
        }
    }
}

/*
 * Extends the harmonic module form with an EMS-specific AI nature list, a units value and a units
 * label on the levels panel. AIChanged and UnitsChanged store what they receive. HarmonicData and
 * LVHarmonicEmsHelper read the nature array through AITypes to decide whether AI9 to AI16 are
 * treated as voltage or current. When the scale type setting changes, OnSettingChanged sets the
 * levels panel units text to a localized voltage or current unit or to percent, then asks the
 * panel to rescale. Activation and deactivation change the window's topmost state.
 */
using System;
using RaltaLia.Instruments.LVHarmonic;
using RaltaLia.Windows.Forms;

namespace RaltaLia.LVDacEms.LVHarmonicEms
{
    public class LVHarmonicEmsModuleForm : LVHarmonicModuleForm
    {
        /// <summary>
        /// Last value passed to UnitsChanged; only exposed through UnitsType.
        /// </summary>
        private int unitsType;

        /// <summary>
        /// One nature per input AI9-AI16, indexed from 0 for AI9; Initialize sets each entry to
        /// VAC.
        /// </summary>
        private int[] aiTypes = new int[8];

        public LVHarmonicEmsModuleForm(IntPtr hParent)
            : base(hParent)
        {
            this.Activated += new EventHandler(LVHarmonicEmsModuleForm_Activated);
            this.Deactivate += new EventHandler(LVHarmonicEmsModuleForm_Deactivate);
        }
        #region EventMethods

        public override void AIChanged(int[] types)
        {
            base.AIChanged(types);
            // Keeps the caller's array itself, not a copy, so later changes by the caller show
            // through AITypes.
            aiTypes = types;
        }

        public override void UnitsChanged(int units)
        {
            base.UnitsChanged(units);
            unitsType = units;
        }
        #endregion EventMethods
        #region Properties
        /// <summary>
        /// Returns the live array; callers index it with input minus AI9.
        /// </summary>
        public int[] AITypes
        {
            get
            {
                return aiTypes;
            }
        }

        public int UnitsType
        {
            get
            {
                return unitsType;
            }
        }
        #endregion Properties
        #region Methods

        protected override void Initialize()
        {
            base.Initialize();

            // Runs after base.Initialize; until AIChanged is called, every input AI9-AI16 reads as
            // a voltage.
            for (int i = 0; i < aiTypes.Length; i++)
            {
                aiTypes[i] = (int)AINATURE.VAC;
            }
        }

        protected override void InitSettingsPanel()
        {
            // Makes the base form use the EMS settings panel.
            this.settingsPanel = new LVHarmonicEmsSettingsPanel();
        }

        protected override void OnSettingChanged(object sender, EventArgs e)
        {
            int settingId = ((LVSetting)sender).Id;
            int aiIndex;
            LVHarmonicSettings moduleSettings = (LVHarmonicSettings)LVHarmonic.GetApp().Module.Settings;
            // The current Input decides how the new scale type value is read, since the same
            // setting holds either a ScaleTypeE or a ScaleTypeI.
            LVHarmonicSettings.Input input = (LVHarmonicSettings.Input)moduleSettings[LVHarmonicSettings.Setting.Input].Value;
            Type translationsType = typeof(Instruments.LVHarmonic.Resources.Translation.Strings);

            // The base handler runs before the units label is set.
            base.OnSettingChanged(sender, e);
            // Only a ScaleType change updates the units label; any other setting just rescales the
            // panel.
            switch (settingId)
            {
                case (int)LVHarmonicSettings.Setting.ScaleType:
                    switch (input)
                    {
                        case LVHarmonicSettings.Input.AI1:
                        case LVHarmonicSettings.Input.AI2:
                        case LVHarmonicSettings.Input.AI3:
                        case LVHarmonicSettings.Input.AI4:
                            // Scale type for AI1-AI4 is read as ScaleTypeE, V_AC or percent.
                            LVHarmonicSettings.ScaleTypeE scaleTypeE = (LVHarmonicSettings.ScaleTypeE)((LVSetting)sender).Value;
                            if (scaleTypeE == LVHarmonicSettings.ScaleTypeE.V_AC)
                            {
                                // The units text is built from a localized resource key wrapped in
                                // brackets, set through LVThreadSafe.
                                LVThreadSafe.SetPropertyFromResKey(LevelsPanel, translationsType, new string[] { "LKEY_43" }, new string[] { "[ ", " ]" }, "LevelsUnitsText");
                            }
                            else
                            {
                                LVThreadSafe.SetProperty(LevelsPanel, "LevelsUnitsText", "[ % ]");
                            }
                            break;
                        case LVHarmonicSettings.Input.AI5:
                        case LVHarmonicSettings.Input.AI6:
                        case LVHarmonicSettings.Input.AI7:
                        case LVHarmonicSettings.Input.AI8:
                            // Scale type for AI5-AI8 is read as ScaleTypeI, A_AC or percent.
                            LVHarmonicSettings.ScaleTypeI scaleTypeI = (LVHarmonicSettings.ScaleTypeI)((LVSetting)sender).Value;
                            if (scaleTypeI == LVHarmonicSettings.ScaleTypeI.A_AC)
                            {
                                LVThreadSafe.SetPropertyFromResKey(LevelsPanel, translationsType, new string[] { "LKEY_58" }, new string[] { "[ ", " ]" }, "LevelsUnitsText");
                            }
                            else
                            {
                                LVThreadSafe.SetProperty(LevelsPanel, "LevelsUnitsText", "[ % ]");
                            }
                            break;
                        case LVHarmonicSettings.Input.AI9:
                        case LVHarmonicSettings.Input.AI10:
                        case LVHarmonicSettings.Input.AI11:
                        case LVHarmonicSettings.Input.AI12:
                        case LVHarmonicSettings.Input.AI13:
                        case LVHarmonicSettings.Input.AI14:
                        case LVHarmonicSettings.Input.AI15:
                        case LVHarmonicSettings.Input.AI16:
                            // AI9 maps to entry 0 of aiTypes.
                            aiIndex = (int)input - (int)LVHarmonicSettings.Input.AI9;
                            // An entry that is neither VAC nor IAC leaves the label unchanged.
                            if (aiTypes[aiIndex] == (int)AINATURE.VAC)
                            {
                                scaleTypeE = (LVHarmonicSettings.ScaleTypeE)((LVSetting)sender).Value;
                                if (scaleTypeE == LVHarmonicSettings.ScaleTypeE.V_AC)
                                {
                                    LVThreadSafe.SetPropertyFromResKey(LevelsPanel, translationsType, new string[] { "LKEY_43" }, new string[] { "[ ", " ]" }, "LevelsUnitsText");
                                }
                                else
                                {
                                    LVThreadSafe.SetProperty(LevelsPanel, "LevelsUnitsText", "[ % ]");
                                }
                            }
                            else if (aiTypes[aiIndex] == (int)AINATURE.IAC)
                            {
                                scaleTypeI = (LVHarmonicSettings.ScaleTypeI)((LVSetting)sender).Value;
                                if (scaleTypeI == LVHarmonicSettings.ScaleTypeI.A_AC)
                                {
                                    LVThreadSafe.SetPropertyFromResKey(LevelsPanel, translationsType, new string[] { "LKEY_58" }, new string[] { "[ ", " ]" }, "LevelsUnitsText");
                                }
                                else
                                {
                                    LVThreadSafe.SetProperty(LevelsPanel, "LevelsUnitsText", "[ % ]");
                                }
                            }
                            break;
                    }
                    break;
            }
            try
            {
                // Every change, whatever the setting, ends with a rescale; any exception from it
                // is ignored.
                LevelsPanel.UpdateScale();
            }
            catch (Exception)
            {
            }
        }

        #endregion Methods

        private void LVHarmonicEmsModuleForm_Activated(object sender, EventArgs e)
        {
            // On activation the window is made not topmost; NOSIZE and NOMOVE keep its size and
            // position, so the 50, 50 and 0, 0 arguments have no effect.
            Win32.SetWindowPos((uint)this.Handle, Constants.HWND_NOTOPMOST, 50, 50, 0, 0, Constants.SWP.SHOWWINDOW | Constants.SWP.NOSIZE | Constants.SWP.NOMOVE);
        }

        private void LVHarmonicEmsModuleForm_Deactivate(object sender, EventArgs e)
        {
            // Setting topmost and then not topmost in a row leaves the window not topmost after it
            // loses focus.
            Win32.SetWindowPos((uint)this.Handle, Constants.HWND_TOPMOST, 50, 50, 0, 0, Constants.SWP.SHOWWINDOW | Constants.SWP.NOSIZE | Constants.SWP.NOMOVE);
            Win32.SetWindowPos((uint)this.Handle, Constants.HWND_NOTOPMOST, 50, 50, 0, 0, Constants.SWP.SHOWWINDOW | Constants.SWP.NOSIZE | Constants.SWP.NOMOVE);
        }
    }
}

/*
 * Keeps the harmonic settings grid consistent with the attached sensors and with user edits. It
 * holds the last accepted input and a sensor-type array per analog input (0 voltage, 1 current, -1
 * none), which AIChanged replaces. When the input or scale type changes, the dependent combo is
 * rebuilt in LVHarmonicEmsSettings and then the panel is recreated so the grid shows the new
 * choices. Picking an analog input with no usable sensor reverts to the last accepted input and
 * shows a message. Auto fundamental frequency picks 50 or 60 Hz from the controller's AC network.
 */
using System;
using System.Windows.Forms;

using RaltaLia.Instruments.LVHarmonic;
using RaltaLia.Windows.GuiComponents;

using RaltaLia.Instruments.LVHarmonic.Resources.Translation;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.AcqInterfaces;
namespace RaltaLia.LVDacEms.LVHarmonicEms
{
    /// <summary>
    /// Settings panel of the harmonic analyzer EMS module.
    /// </summary>
    public class LVHarmonicEmsSettingsPanel : LVHarmonicSettingsPanel
    {

        #region variables

        /// <summary>
        /// The last input that passed the sensor check; it is written back when a new analog input
        /// is rejected.
        /// </summary>
        LVHarmonicSettings.Input lastInputType;

        /// <summary>
        /// Sensor type per analog input, indexed by offset from AI0. It starts as eight zeros, so
        /// until AIChanged runs, every input counts as having a voltage sensor.
        /// </summary>
        int[] aiTypes = new int[8];


        #endregion


        #region  methods
        //-----------------------		CTOR		--------------------------------


        /// <summary>
        /// Default CTOR
        /// </summary>
        public LVHarmonicEmsSettingsPanel()
        {

            LVModule appModule = LVHarmonic.GetApp().Module;
            LVCommonSettings appSettings = appModule.Settings;
            
            for (int i = 0; i < aiTypes.Length; i++)
            {
                aiTypes[i] = 0;
            }

            // Seeds the fallback from the stored Input setting, so a rejected selection has a
            // value to revert to.
            lastInputType = (LVHarmonicSettings.Input)appSettings[(int)LVHarmonicSettings.Setting.Input].Value;
      
        }

        /// <summary>
        /// Notifies the settings panel that one or more AI sensors were attached or removed
        /// </summary>
        /// <param name="types">array of integer values where:
        ///                 0 = Voltage
        ///                 1 = Current
        ///                 -1 = No Sensor attached</param>
        public override void AIChanged(int[] types)
        {
            LVHarmonicModule appModule = LVHarmonic.GetApp().Module;
            LVHarmonicSettings appSettings = appModule.Settings as LVHarmonicSettings;

            // The base class is notified before the local array and combos are updated.
            base.AIChanged(types);

            // The caller's array is kept by reference, not copied. If the current input is AI7,
            // index 7 is read below, so the array must have at least eight entries.
            aiTypes = types;
            
            // The range test and the offset below both treat AI0 to AI7 as consecutive values.
            if ((int)appSettings[LVHarmonicSettings.Setting.Input].Value >= (int)LVHarmonicSettings.Input.AI0 &&
                (int)appSettings[LVHarmonicSettings.Setting.Input].Value <= (int)LVHarmonicSettings.Input.AI7)
            {

                int aiIndex = (int)appSettings[LVHarmonicSettings.Setting.Input].Value - (int)LVHarmonicSettings.Input.AI0;
                if ((aiTypes[aiIndex] == 0) || (aiTypes[aiIndex] == 1))
                {
                    this.ResetScaleType((int)appSettings[LVHarmonicSettings.Setting.Input].Value, this.aiTypes);
                }

                else
                {
                    // The selected input lost its sensor (type -1 or any other value), so Input is
                    // set to OFF. The early return skips the scale-type rebuild.
                    appSettings[LVHarmonicSettings.Setting.Input].Value = LVHarmonicSettings.Input.OFF;
                    return;
                    
                }
            }

            else
            {
                // Inputs outside AI0 to AI7 use the ResetScaleType overload that takes no sensor
                // types.
                this.ResetScaleType((int)appSettings[LVHarmonicSettings.Setting.Input].Value);
            }
            
        }

        /// <summary>
        /// Notifies the settings panel that the system units have changed
        /// </summary>
        /// <param name="unitsType"></param>
        public override void UnitsChanged(int unitsType)
        {
        }

        #endregion

        #region Events

        /// <summary>
        /// Dispatches on the id of the setting that raised the event, so sender must be an
        /// LVSetting. The controller, input and settings are fetched for every event, though only
        /// some cases use them.
        /// </summary>
        protected override void OnSettingsChanged(object sender, EventArgs args)
        {
            // Get Active Module data
            LVHarmonicModule appModule = LVHarmonic.GetApp().Module;
            IFactory acqFactory = appModule.AcqFactory;
            // Used only by the automatic fundamental-frequency case below.
            IEmsDaiController daiController = acqFactory.GetMultiInstanceOf(typeof(IEmsDaiController), module9063Index) as IEmsDaiController;
            LVHarmonicSettings.Input input = (LVHarmonicSettings.Input)appModule.Settings[LVHarmonicSettings.Setting.Input].Value;
            LVHarmonicEmsSettings appSettings = appModule.Settings as LVHarmonicEmsSettings;
            switch ((LVHarmonicSettings.Setting)((LVSetting)sender).Id)
            {

                case LVHarmonicSettings.Setting.Input:
                    switch (input)
                    {
                        case (LVHarmonicSettings.Input.AI0):
                        case (LVHarmonicSettings.Input.AI1):
                        case (LVHarmonicSettings.Input.AI2):
                        case (LVHarmonicSettings.Input.AI3):
                        case (LVHarmonicSettings.Input.AI4):
                        case (LVHarmonicSettings.Input.AI5):
                        case (LVHarmonicSettings.Input.AI6):
                        case (LVHarmonicSettings.Input.AI7):

                            int aiIndex = (int)input - (int)LVHarmonicSettings.Input.AI0;
                            // A sensor type of 0 or 1 accepts the input and rebuilds the scale
                            // type; any other value rejects the input.
                            if ((aiTypes[aiIndex] == 0) || (aiTypes[aiIndex] == 1))
                            {
                                this.ResetScaleType((int)appSettings[LVHarmonicSettings.Setting.Input].Value, this.aiTypes);
                                this.lastInputType = (LVHarmonicSettings.Input)appSettings[LVHarmonicSettings.Setting.Input].Value;
                            }

                            else
                            {
                                // The rejected input is replaced by the last accepted one. The
                                // message joins two resource strings on separate lines and uses a
                                // third as the title.
                                appSettings[LVHarmonicSettings.Setting.Input].Value = this.lastInputType;
                                string message = Strings.LKEY_96 + "\n" + Strings.LKEY_97;
                                MessageBox.Show(message, Strings.LKEY_1);
                            }

                            break;
                        default:
                            // Inputs other than AI0 to AI7 are always accepted and become the new
                            // fallback.
                            this.ResetScaleType((int)appSettings[LVHarmonicSettings.Setting.Input].Value);
                            this.lastInputType = (LVHarmonicSettings.Input)appSettings[LVHarmonicSettings.Setting.Input].Value;
                            break;
                            
                    }
                    break;

                case LVHarmonicSettings.Setting.ScaleType:
                    {
                        switch (input)
                        {
                            case (LVHarmonicSettings.Input.AI0):
                            case (LVHarmonicSettings.Input.AI1):
                            case (LVHarmonicSettings.Input.AI2):
                            case (LVHarmonicSettings.Input.AI3):
                            case (LVHarmonicSettings.Input.AI4):
                            case (LVHarmonicSettings.Input.AI5):
                            case (LVHarmonicSettings.Input.AI6):
                            case (LVHarmonicSettings.Input.AI7):
                                // A scale-type change rebuilds ScaleSetting from the current
                                // input, the new scale type and the sensor array.
                                this.ResetScaleSetting((int)appSettings[LVHarmonicSettings.Setting.Input].Value, (int)appSettings[LVHarmonicSettings.Setting.ScaleType].Value, this.aiTypes);
                                break;
                            default:
                                // Non-analog inputs use the ResetScaleSetting overload without
                                // sensor types.
                                this.ResetScaleSetting((int)appSettings[LVHarmonicSettings.Setting.Input].Value, (int)appSettings[LVHarmonicSettings.Setting.ScaleType].Value);

                                break;
                        }
                      
                        // The as-cast yields null if the module form is another type. The rebuild
                        // above comes first, so auto-scale is enabled after the grid is recreated.
                        LVHarmonicModuleForm appModuleForm = appModule.ModuleForm as LVHarmonicModuleForm;
                        appModuleForm.EnableAutoScale();
                    }
                    break;

                case LVHarmonicSettings.Setting.FundamentalFreqType:
                    // The grid's selected object is passed on for either frequency type, before
                    // any automatic frequency is set.
                    this.ActivateSettingsFrequency((PropertyBag)propertyGrid.SelectedObject);

                    // In manual mode FundamentalFreq keeps whatever value the user entered; only
                    // AUTO overwrites it.
                    if ((int)((LVSetting)sender).Value == (int)LVHarmonicSettings.FundamentalFreqType.AUTO)
                    {
                        // In auto mode, the 380 V and 400 V three-phase networks get 50 Hz, and
                        // every other network gets 60 Hz.
                        if ((daiController.GetACNetwork() == LVEmsGlobal.ACNetwork.ThreePhase380) ||
                            (daiController.GetACNetwork() == LVEmsGlobal.ACNetwork.CEThreePhase400))
                        {
                            appSettings[LVHarmonicSettings.Setting.FundamentalFreq].Value = 50.0f;
                        }
                        else
                        {
                            appSettings[LVHarmonicSettings.Setting.FundamentalFreq].Value = 60.0f;
                        }
                    }

                    break;

                // These settings change no combo contents, so redrawing the grid is enough.
                case (LVHarmonicSettings.Setting.FundamentalFreq):
                    this.RefreshGrid();
                    break;
                case LVHarmonicSettings.Setting.ScaleSetting:
                    this.RefreshGrid();
                    break;

                case LVHarmonicSettings.Setting.Units:
                    this.RefreshGrid();
                    break;

            }
        }

        #endregion
        /// <summary>
        /// Rebuilds the ScaleType combo in the settings, recreates the panel, and then writes the
        /// ScaleType value back to itself as the enum that fits the sensor: ScaleTypeE for type 0
        /// and ScaleTypeI for type 1.
        /// </summary>
        private void ResetScaleType(int input, int[] types)
        {

            LVHarmonicModule appModule = LVHarmonic.GetApp().Module;
            LVHarmonicEmsSettings appSettings = appModule.Settings as LVHarmonicEmsSettings;

            appSettings.ResetScaleType(input, types);
            
            // Must follow the settings change, because the old combo object has just been removed
            // from the collection and the grid has to show the new one.
            this.RecreateSettingsModulePanel();

            LVHarmonicSettings.Input currentInput = (LVHarmonicSettings.Input)appSettings[LVHarmonicSettings.Setting.Input].Value;
            // The index is taken from the stored input, not the input argument, and it uses the
            // same offset from AI0 as the settings class.
            int aiIndex = (int)currentInput - (int)LVHarmonicSettings.Input.AI0;
            // Sensor types other than 0 or 1 skip the write-back and leave the value as the
            // rebuild set it.
            if (types[aiIndex] == 0)
            {

                LVHarmonicSettings.ScaleTypeE scaleType = (LVHarmonicSettings.ScaleTypeE)appSettings[LVHarmonicSettings.Setting.ScaleType].Value;
                appSettings[LVHarmonicSettings.Setting.ScaleType].Value = scaleType;

            }
            else if (types[aiIndex] == 1)
            {

                LVHarmonicSettings.ScaleTypeI scaleType = (LVHarmonicSettings.ScaleTypeI)appSettings[LVHarmonicSettings.Setting.ScaleType].Value;
                appSettings[LVHarmonicSettings.Setting.ScaleType].Value = scaleType;
            }

        }

        /// <summary>
        /// Uses the same order as ResetScaleType: change the settings first, then recreate the
        /// panel. No value is written back afterwards.
        /// </summary>
        private void ResetScaleSetting(int input, int scaleType, int[] types)
        {
            LVHarmonicModule appModule = LVHarmonic.GetApp().Module;
            LVHarmonicEmsSettings appSettings = appModule.Settings as LVHarmonicEmsSettings;

            appSettings.ResetScaleSetting(input, scaleType, types);

            this.RecreateSettingsModulePanel();
        }

    }
}

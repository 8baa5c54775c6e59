/*
 * Sends the harmonic input and fundamental-frequency settings to an acquisition controller, and
 * rebuilds the scale-type and scale-setting combos to fit the sensor on the chosen analog input.
 * Both Write overloads get an IEmsDaiController from the active module's factory by
 * module9063Index before sending values. ResetScaleType and ResetScaleSetting follow the same
 * steps. They save the current combo's selected index and remove that combo. They then add a new
 * combo whose enum depends on the sensor type (0 voltage, 1 current) and restore the index. If
 * nothing was added, they put the original back.
 */
using System;
using System.Diagnostics;

using RaltaLia.AcqInterfaces;
using RaltaLia.Instruments.LVHarmonic;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.LVDacEms.Acq;
using RaltaLia.Windows.GuiComponents;
using RaltaLia.Localization;

using RaltaLia.Instruments.LVHarmonic.Resources.Translation;
namespace RaltaLia.LVDacEms.LVHarmonicEms
{
    /// <summary>
    /// Harmonic analyzer EMS specific settings
    /// </summary>
    public class LVHarmonicEmsSettings : LVHarmonicSettings
    {

        #region Methods

        /// <summary>
        /// Writes a given setting to the Acq server
        /// </summary>
        /// <param name="setting"></param>
        public override void Write(LVSetting setting)
        {
            // Get Active Module
            LVModule appModule = LVHarmonic.GetApp().Module;
            IFactory acqFactory = appModule.AcqFactory;
            // A new lookup is made on every call, and the as-cast yields null if the returned
            // object is not an IEmsDaiController.
            IEmsDaiController daiController = acqFactory.GetMultiInstanceOf(typeof(IEmsDaiController), module9063Index) as IEmsDaiController;
            try
            {

                // Only Input, FundamentalFreqType and FundamentalFreq are sent; any other setting
                // id falls through the switch and nothing reaches the controller.
                switch ((Setting)setting.Id)
                {
                    case Setting.Input:
                        daiController.SetHarmonicInput((int)setting.Value);
                        break;
                    case Setting.FundamentalFreqType:
                        daiController.SetFundamentalFreqType((int)setting.Value);
                        break;
                    case Setting.FundamentalFreq:
                        // The float cast is an unboxing, so Value must hold a float; a boxed
                        // double would throw InvalidCastException, which the catch below handles.
                        daiController.SetFundamentalFreq((float)setting.Value);
                        break;
                }
            }
            catch (System.Exception e)
            {
                // Any exception here, including a failed cast or a null controller, is only
                // written to the trace output. The caller gets no signal that the write failed.
                Trace.WriteLine(e.Message);
            }

        }

        /// <summary>
        /// Sends all three values in a fixed order: input, then fundamental frequency type, then
        /// fundamental frequency. They are read from the active module's Settings, not from this
        /// instance. Unlike the single-setting overload, nothing here catches exceptions, so a
        /// failing call skips the later ones and the exception reaches the caller.
        /// </summary>
        public override void Write()
        {
            LVModule appModule = LVHarmonic.GetApp().Module;
            IFactory acqFactory = appModule.AcqFactory;
            IEmsDaiController daiController = acqFactory.GetMultiInstanceOf(typeof(IEmsDaiController), module9063Index) as IEmsDaiController;

            daiController.SetHarmonicInput((int)appModule.Settings[(int)Setting.Input].Value);
            daiController.SetFundamentalFreqType((int)appModule.Settings[(int)Setting.FundamentalFreqType].Value);
            daiController.SetFundamentalFreq((float)appModule.Settings[(int)Setting.FundamentalFreq].Value);

        }

        /// <summary>
        /// Swaps the ScaleType combo for one whose choices fit the sensor on input, with
        /// types[input - AI0] choosing the enum. The selected position carries over, not the value:
        /// if the old combo had its second entry selected, the new combo is set to index 1 of its
        /// own enum. For an input from AI0 to AI7, types must have a slot at that offset, or
        /// indexing it throws.
        /// </summary>
        public void ResetScaleType(int input, int[] types)
        {
            // Remove Wrappeer from the collection
            object orgScaleTypeVal = this.mSettings[(int)Setting.ScaleType].Value;
            // The index must be read while the combo is still in the collection, because the combo
            // is about to be removed and possibly replaced by one built on another enum type.
            int orgIndex = ((LVComboBoxSetting)this.mSettings[(int)Setting.ScaleType]).GetIndexFromValue(orgScaleTypeVal);

            // The setting is removed before the switch. For any input outside AI0 to AI7, or a
            // sensor type other than 0 or 1, the removed setting is added back after it.
            LVComboBoxSetting orgScaleType = this.mSettings[(int)Setting.ScaleType] as LVComboBoxSetting;
            // Removing first means only one entry carries the ScaleType id once a new combo is
            // added.
            this.mSettings.Remove(orgScaleType);
            switch (input)
            {

                case (int)LVHarmonicSettings.Input.AI0:
                case (int)LVHarmonicSettings.Input.AI1:
                case (int)LVHarmonicSettings.Input.AI2:
                case (int)LVHarmonicSettings.Input.AI3:
                case (int)LVHarmonicSettings.Input.AI4:
                case (int)LVHarmonicSettings.Input.AI5:
                case (int)LVHarmonicSettings.Input.AI6:
                case (int)LVHarmonicSettings.Input.AI7:



                    // The slot in types is the input's offset from AI0, so AI0 reads types[0] and
                    // AI7 reads types[7].
                    int index = input - (int)LVHarmonicSettings.Input.AI0;
                    if (types[index] == 0)  // voltage sensor
                    {
                        // The new setting is added at the end of the collection and found again by
                        // its ScaleType id, since the settings are looked up by id.
                        this.mSettings.Add(new LVComboBoxSetting(ScaleTypeE.PEAK, (int)Setting.ScaleType, "LKEY_72", "LKEY_71", "", typeof(ScaleTypeE), new LVSettingCategory[] { new LVSettingCategory("Harmonic") }));
                        (this.mSettings[(int)Setting.ScaleType] as LVComboBoxSetting).SetValueFromIndex(orgIndex);
                    }
                    else if (types[index] == 1)  // current sensor
                    {
                        // Same default of PEAK and same resource keys as the voltage branch; only
                        // the enum type differs, which changes the list of choices offered.
                        this.mSettings.Add(new LVComboBoxSetting(ScaleTypeI.PEAK, (int)Setting.ScaleType, "LKEY_72", "LKEY_71", "", typeof(ScaleTypeI), new LVSettingCategory[] { new LVSettingCategory("Harmonic") }));
                        (this.mSettings[(int)LVHarmonicSettings.Setting.ScaleType] as LVComboBoxSetting).SetValueFromIndex(orgIndex);
                    }
                    break;
             
            }
            // This catches every path that added nothing, such as an input of OFF or a sensor type
            // of -1, so a ScaleType entry exists again when the method returns.
            if (!this.mSettings.Contains((int)Setting.ScaleType))
            {
                this.mSettings.Add(orgScaleType);
            }

        }

        /// <summary>
        /// Rebuilds the ScaleSetting combo from both the sensor and the chosen scale type. With a
        /// voltage sensor, PEAK or RMS gives ScaleSettingPercent and V_AC gives ScaleSettingV_AI.
        /// With a current sensor, PEAK or RMS gives ScaleSettingPercent and A_AC gives
        /// ScaleSettingA_AI. Any other combination keeps the original combo object.
        /// </summary>
        public void ResetScaleSetting(int input, int scaleType, int[] types)
        {
             // Remove Wrappeer from the collection
            object orgScaleSettingVal = this.mSettings[(int)Setting.ScaleSetting].Value;

            // Read before removal, as in ResetScaleType; this position is what the replacement
            // combo tries to keep.
            int orgIndex = ((LVComboBoxSetting)this.mSettings[(int)Setting.ScaleSetting]).GetIndexFromValue(orgScaleSettingVal);

            // This is removed unconditionally. An unknown input, sensor type or scaleType gets the
            // removed setting back after the switch.
            LVComboBoxSetting orgScaleSetting = this.mSettings[(int)Setting.ScaleSetting] as LVComboBoxSetting;
            this.mSettings.Remove(orgScaleSetting);
            switch (input)
            {

                case (int)LVHarmonicSettings.Input.AI0:
                case (int)LVHarmonicSettings.Input.AI1:
                case (int)LVHarmonicSettings.Input.AI2:
                case (int)LVHarmonicSettings.Input.AI3:
                case (int)LVHarmonicSettings.Input.AI4:
                case (int)LVHarmonicSettings.Input.AI5:
                case (int)LVHarmonicSettings.Input.AI6:
                case (int)LVHarmonicSettings.Input.AI7:
                    int index = input - (int)LVHarmonicSettings.Input.AI0;
                    if (types[index] == 0)       // voltage sensor
                    {
                        // scaleType is matched against ScaleTypeE values, the enum that
                        // ResetScaleType uses for a voltage sensor's ScaleType combo.
                        switch (scaleType)
                        {
                            default:
                                break;
                            case (int)ScaleTypeE.PEAK:
                            case (int)ScaleTypeE.RMS:
                                // The selection is restored from the saved orgIndex, kept within
                                // the new combo.
                                this.mSettings.Add(new LVComboBoxSetting(ScaleSettingPercent._10, (int)Setting.ScaleSetting, "LKEY_73", "LKEY_71", "", typeof(ScaleSettingPercent), new LVSettingCategory[] { new LVSettingCategory("Harmonic") }));
                                (this.mSettings[(int)Setting.ScaleSetting] as LVComboBoxSetting).SetValueFromIndex(Math.Min(orgIndex, Enum.GetValues(typeof(ScaleSettingPercent)).Length - 1));
                                break;
                            case (int)ScaleTypeE.V_AC:
                                // Math.Min keeps the carried-over position inside the new enum: if
                                // the old index were 5 and the enum had three values, 5 would
                                // become 2, its last entry.
                                this.mSettings.Add(new LVComboBoxSetting(ScaleSettingV_AI._1, (int)Setting.ScaleSetting, "LKEY_73", "LKEY_71", "", typeof(ScaleSettingV_AI), new LVSettingCategory[] { new LVSettingCategory("Harmonic") }));
                                (this.mSettings[(int)Setting.ScaleSetting] as LVComboBoxSetting).SetValueFromIndex(Math.Min(orgIndex, Enum.GetValues(typeof(ScaleSettingV_AI)).Length - 1));
                                break;

                        }


                    }
                    else if (types[index] == 1)  // current sensor
                    {
                        // Mirrors the voltage branch but tests ScaleTypeI values, with A_AC
                        // choosing the ampere scale enum.
                        switch (scaleType)
                        {
                            default:
                                break;
                            case (int)ScaleTypeI.PEAK:
                            case (int)ScaleTypeI.RMS:
                                this.mSettings.Add(new LVComboBoxSetting(ScaleSettingPercent._10, (int)Setting.ScaleSetting, "LKEY_73", "LKEY_71", "", typeof(ScaleSettingPercent), new LVSettingCategory[] { new LVSettingCategory("Harmonic") }));
                                (this.mSettings[(int)Setting.ScaleSetting] as LVComboBoxSetting).SetValueFromIndex(Math.Min(orgIndex, Enum.GetValues(typeof(ScaleSettingPercent)).Length - 1));
                                break;
                            case (int)ScaleTypeI.A_AC:
                                this.mSettings.Add(new LVComboBoxSetting(ScaleSettingA_AI._1, (int)Setting.ScaleSetting, "LKEY_73", "LKEY_71", "", typeof(ScaleSettingA_AI), new LVSettingCategory[] { new LVSettingCategory("Harmonic") }));
                                (this.mSettings[(int)Setting.ScaleSetting] as LVComboBoxSetting).SetValueFromIndex(Math.Min(orgIndex, Enum.GetValues(typeof(ScaleSettingA_AI)).Length - 1));
                                break;
                        }

                    }
                    break;
             
                
            }
            // Restores the original combo when no case above added one, so the ScaleSetting id
            // still resolves for later lookups.
            if (!this.mSettings.Contains((int)Setting.ScaleSetting))
            {
                this.mSettings.Add(orgScaleSetting);
            }
        }
        #endregion Methods

    }
}

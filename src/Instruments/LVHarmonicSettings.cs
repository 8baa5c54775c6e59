using System;
using RaltaLia.Windows.GuiComponents;

namespace RaltaLia.Instruments.LVHarmonic
{
    /// <summary>
    /// The settings of the harmonic analyzer. The scale type and scale setting combos are rebuilt
    /// with the enums that fit the selected input.
    /// </summary>
    public class LVHarmonicSettings : LVCommonSettings
    {
        /// <summary>
        /// AI0 to AI7 are the sensor slots 0 to 7, AI9 to AI16 the slots 0 to 7 of the form.
        /// </summary>
        public enum Input
        {
            OFF,
            AI0 = 9, AI1, AI2, AI3, AI4, AI5, AI6, AI7, AI8,
            AI9, AI10, AI11, AI12, AI13, AI14, AI15, AI16
        }

        public enum ScaleTypeE { PEAK, RMS, V_AC }

        public enum ScaleTypeI { PEAK, RMS, A_AC }

        // Each scale setting is named '_' followed by its full scale.
        public enum ScaleSettingPercent { _10, _20, _50, _100, _200 }

        public enum ScaleSettingV_AI { _1, _2, _5, _10 }

        public enum ScaleSettingA_AI { _1, _2, _5, _10 }

        public enum ScaleSettingV { _10, _20, _50, _100, _200, _500 }

        public enum ScaleSettingA { _1, _2, _5, _10, _20 }

        /// <summary>
        /// How many harmonics the levels panel shows.
        /// </summary>
        public enum Harmonics { _10 = 10, _20 = 20, _30 = 30, _40 = 40 }

        public enum FundamentalFreqType { AUTO, MANUAL }

        public enum Cursors { OFF, ON }

        private const string GroupKey = "LKEY_71";
        private const string ScaleTypeKey = "LKEY_72";
        private const string ScaleSettingKey = "LKEY_73";

        /// <summary>
        /// Index of the 9063 module whose controller receives the writes.
        /// </summary>
        protected internal int module9063Index;

        public LVHarmonicSettings()
        {
            mSettings.Add(new LVComboBoxSetting(Input.AI1, (int)Setting.Input, "Input", GroupKey, "", typeof(Input), Categories()));
            mSettings.Add(new LVComboBoxSetting(ScaleSettingPercent._10, (int)Setting.ScaleSetting, ScaleSettingKey, GroupKey, "", typeof(ScaleSettingPercent), Categories()));
            mSettings.Add(new LVComboBoxSetting(ScaleTypeE.PEAK, (int)Setting.ScaleType, ScaleTypeKey, GroupKey, "", typeof(ScaleTypeE), Categories()));
            mSettings.Add(new LVComboBoxSetting(Harmonics._40, (int)Setting.Harmonics, "Harmonics", GroupKey, "", typeof(Harmonics), Categories()));
            mSettings.Add(new LVComboBoxSetting(FundamentalFreqType.AUTO, (int)Setting.FundamentalFreqType, "FundamentalFreqType", GroupKey, "", typeof(FundamentalFreqType), Categories()));
            mSettings.Add(new LVSetting(50.0f, (int)Setting.FundamentalFreq, "FundamentalFreq", GroupKey, "", Categories()));
            mSettings.Add(new LVComboBoxSetting(Cursors.OFF, (int)Setting.Cursors, "Cursors", GroupKey, "", typeof(Cursors), Categories()));
        }

        /// <summary>
        /// Rebuilds the scale type combo for an input: current for AI5 to AI8, voltage for any
        /// other. The selection is kept by position.
        /// </summary>
        public void ResetScaleType(int input)
        {
            bool current = input >= (int)Input.AI5 && input <= (int)Input.AI8;
            ReplaceCombo(Setting.ScaleType, ScaleTypeKey, current ? typeof(ScaleTypeI) : typeof(ScaleTypeE));
        }

        /// <summary>
        /// Rebuilds the scale setting combo: percent steps for PEAK and RMS, otherwise volts for
        /// AI1 to AI4, amperes for AI5 to AI8, and the analog input ranges for any other input.
        /// The selection is kept by position where the new combo has it.
        /// </summary>
        public void ResetScaleSetting(int input, int scaleType)
        {
            Type scaleSetting = typeof(ScaleSettingV_AI);
            if (scaleType != (int)ScaleTypeE.V_AC)
            {
                scaleSetting = typeof(ScaleSettingPercent);
            }
            else if (input >= (int)Input.AI1 && input <= (int)Input.AI4)
            {
                scaleSetting = typeof(ScaleSettingV);
            }
            else if (input >= (int)Input.AI5 && input <= (int)Input.AI8)
            {
                scaleSetting = typeof(ScaleSettingA);
            }
            ReplaceCombo(Setting.ScaleSetting, ScaleSettingKey, scaleSetting);
        }

        private void ReplaceCombo(Setting id, string nameKey, Type enumType)
        {
            LVComboBoxSetting old = (LVComboBoxSetting)mSettings[(int)id];
            int orgIndex = old.GetIndexFromValue(old.Value);
            mSettings.Remove(old);
            Array values = Enum.GetValues(enumType);
            LVComboBoxSetting combo = new LVComboBoxSetting(values.GetValue(0), (int)id, nameKey, GroupKey, "", enumType, Categories());
            mSettings.Add(combo);
            combo.SetValueFromIndex(Math.Min(Math.Max(orgIndex, 0), values.Length - 1));
        }

        private static LVSettingCategory[] Categories()
        {
            return new LVSettingCategory[] { new LVSettingCategory("Harmonic") };
        }
    }
}

/*
 * Exercises the harmonic instrument's settings grid through the Instrument harness, checking the
 * stored settings, the levels panel and the lines written to Instrument.ServerOutput; the last
 * test drives LVHarmonicSettings directly. Scale lists are rebuilt per input but keep their
 * position, and the fundamental frequency is editable only in MANUAL mode.
 */
using System.Collections.Generic;
using RaltaLia.Instruments.LVHarmonic;
using RaltaLia.LVDacEms.Acq;
using RaltaLia.LVDacEms.LVEmsCommon;
using Xunit;
using Setting = RaltaLia.Instruments.LVHarmonic.LVCommonSettings.Setting;

namespace LVHarmonicEms.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void GridChangesRebuildTheScaleAndReachTheController()
        {
            using (Instrument instrument = new Instrument(Instrument.AcqUri, "0", "0", "0", "0"))
            {
                // Only index 5 is nonzero, which the later steps rely on for AI5 having a current
                // sensor while AI9 falls back to voltage.
                instrument.Form.AIChanged(new int[] { 0, 0, 0, 0, 0, 1, 0, 0 });
                instrument.SetInGrid(Setting.ScaleType, LVHarmonicSettings.ScaleTypeE.RMS);
                // Choosing RMS replaces the scale setting with the percent list and selects _10.
                Assert.Equal(LVHarmonicSettings.ScaleSettingPercent._10, instrument.Settings[Setting.ScaleSetting].Value);

                // AI5 has a current sensor: the scale type keeps its position in ScaleTypeI.
                instrument.SetInGrid(Setting.Input, LVHarmonicSettings.Input.AI5);
                Assert.Equal(LVHarmonicSettings.ScaleTypeI.RMS, instrument.Settings[Setting.ScaleType].Value);
                instrument.SetInGrid(Setting.ScaleType, LVHarmonicSettings.ScaleTypeI.A_AC);
                // A_AC rebuilds the scale setting as ampere values at _1, and the levels panel
                // follows with its units text and automatic full scale.
                Assert.Equal(LVHarmonicSettings.ScaleSettingA_AI._1, instrument.Settings[Setting.ScaleSetting].Value);
                Assert.Equal("[ LKEY_58 ]", instrument.Form.LevelsPanel.LevelsUnitsText);
                Assert.True(instrument.Form.LevelsPanel.AutoFullScale);
                instrument.SetInGrid(Setting.ScaleSetting, LVHarmonicSettings.ScaleSettingA_AI._2);
                // Picking _2 turns automatic full scale off and sets the full scale to 2.
                Assert.False(instrument.Form.LevelsPanel.AutoFullScale);
                Assert.Equal(2f, instrument.Form.LevelsPanel.FullScale);

                // AI9 is left to the base: voltage, same position.
                instrument.SetInGrid(Setting.Input, LVHarmonicSettings.Input.AI9);
                // Position survives the rebuild: A_AC becomes V_AC and the ampere _2 becomes the
                // voltage _2.
                Assert.Equal(LVHarmonicSettings.ScaleTypeE.V_AC, instrument.Settings[Setting.ScaleType].Value);
                Assert.Equal(LVHarmonicSettings.ScaleSettingV_AI._2, instrument.Settings[Setting.ScaleSetting].Value);

                // The frequency row is read-only in AUTO; MANUAL opens it, and going back to AUTO
                // restores 50 and locks it again.
                Assert.True(instrument.GridRow(Setting.FundamentalFreq).IsReadOnly);
                instrument.SetInGrid(Setting.FundamentalFreqType, LVHarmonicSettings.FundamentalFreqType.MANUAL);
                instrument.SetInGrid(Setting.FundamentalFreq, 55.5f);
                instrument.SetInGrid(Setting.FundamentalFreqType, LVHarmonicSettings.FundamentalFreqType.AUTO);
                Assert.True(instrument.GridRow(Setting.FundamentalFreq).IsReadOnly);
                Assert.Equal(50f, instrument.Settings[Setting.FundamentalFreq].Value);

                // The first three lines come from startup; afterwards only input and frequency
                // changes reach the controller, never the scale changes, and each frequency type
                // write is followed by the frequency value. The empty last element supplies the
                // trailing newline.
                Assert.Equal(string.Join(System.Environment.NewLine, "module 0: SetHarmonicInput(10)", "module 0: SetFundamentalFreqType(0)",
                    "module 0: SetFundamentalFreq(50)", "module 0: SetHarmonicInput(14)", "module 0: SetHarmonicInput(18)",
                    "module 0: SetFundamentalFreqType(1)", "module 0: SetFundamentalFreq(55.5)", "module 0: SetFundamentalFreqType(0)",
                    "module 0: SetFundamentalFreq(50)", ""), Instrument.ServerOutput.ToString());
            }
        }

        [Theory]
        [InlineData(LVEmsGlobal.ACNetwork.ThreePhase380, 50f)]
        [InlineData(LVEmsGlobal.ACNetwork.ThreePhase208, 60f)]
        public void AutoFrequencyFollowsTheNetwork(LVEmsGlobal.ACNetwork network, float frequency)
        {
            // This overload picks the AC network, which sets the frequency AUTO returns to,
            // overwriting the manual 42: 50 for ThreePhase380, 60 for ThreePhase208.
            using (Instrument instrument = new Instrument(new string[0], network, ModuleConnectionMode.DAC, Instrument.AcqUri, "0", "0", "0", "0"))
            {
                instrument.SetInGrid(Setting.FundamentalFreqType, LVHarmonicSettings.FundamentalFreqType.MANUAL);
                instrument.SetInGrid(Setting.FundamentalFreq, 42f);
                instrument.SetInGrid(Setting.FundamentalFreqType, LVHarmonicSettings.FundamentalFreqType.AUTO);
                Assert.Equal(frequency, instrument.Settings[Setting.FundamentalFreq].Value);
            }
        }

        [Fact]
        public void RebuiltComboIsFoundByIdKeepsThePositionAndReportsChanges()
        {
            LVHarmonicSettings settings = new LVHarmonicSettings();
            settings[Setting.ScaleType].Value = LVHarmonicSettings.ScaleTypeE.RMS;
            List<object> changed = new List<object>();
            settings.SettingsChanged += (sender, e) => changed.Add(sender);

            // Rebuilding for AI6 swaps the list to ScaleTypeI, keeps RMS's position and raises
            // SettingsChanged once.
            settings.ResetScaleType((int)LVHarmonicSettings.Input.AI6);
            LVSetting scaleType = settings[Setting.ScaleType];
            Assert.Equal(LVHarmonicSettings.ScaleTypeI.RMS, scaleType.Value);
            scaleType.Value = LVHarmonicSettings.ScaleTypeI.A_AC;
            // Both events carry the setting fetched after the reset as sender: one from the reset,
            // one from the value change.
            Assert.Equal(new object[] { scaleType, scaleType }, changed);
        }
    }
}

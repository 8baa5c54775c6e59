/*
 * Checks acquired frames end to end. The first test serves frame lines through the in-process
 * server and waits for the levels panel to show value 3 converted by the chosen scale type. The
 * second decodes frames directly through LVBasicAcqDataProvider and checks which relative blocks
 * are filled for each input and sensor nature.
 */
using System;
using RaltaLia.Acq;
using RaltaLia.Instruments.LVHarmonic;
using RaltaLia.LVDacEms.Acq;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.LVDacEms.LVHarmonicEms;
using Xunit;

namespace LVHarmonicEms.Tests
{
    public class FrameTests
    {
        [Fact]
        public void FramesFromTheServerReachTheLevelsPanel()
        {
            string[] frames = { Instrument.Frame(230, 10, 11.5f), Instrument.Frame(100, 20, 30) };
            using (Instrument instrument = new Instrument(frames, LVEmsGlobal.ACNetwork.ThreePhase208, ModuleConnectionMode.DAC, Instrument.AcqUri, "0", "0", "0", "0"))
            {
                // AI1, PEAK: percent of value 0; the second line follows the first.
                WaitForLevel3(instrument, 5);
                // 30 comes from the second frame line (30 as a percent of 100), so the provider's
                // cycling has reached that line.
                WaitForLevel3(instrument, 30);
                instrument.OnUI(() => instrument.Settings[LVCommonSettings.Setting.ScaleType].Value = LVHarmonicSettings.ScaleTypeE.RMS);
                // 115 fits 11.5 as a percent of value 1, which is 10, in the first line.
                WaitForLevel3(instrument, 115);
                instrument.OnUI(() => instrument.Settings[LVCommonSettings.Setting.ScaleType].Value = LVHarmonicSettings.ScaleTypeE.V_AC);
                // V_AC shows value 3 itself.
                WaitForLevel3(instrument, 11.5f);
            }
        }

        private static void WaitForLevel3(Instrument instrument, float expected)
        {
            Instrument.WaitFor(() => instrument.OnUI(() =>
            {
                float[] levels = instrument.Form.LevelsPanel.Levels;
                // Levels stay null until a frame has arrived, and the tolerance absorbs float
                // rounding.
                return levels != null && Math.Abs(levels[3] - expected) < 1e-4;
            }));
        }

        [Theory]
        [InlineData(LVHarmonicSettings.Input.AI1, 0, true)]
        [InlineData(LVHarmonicSettings.Input.AI5, 0, true)]
        [InlineData(LVHarmonicSettings.Input.AI10, 0, true)]
        [InlineData(LVHarmonicSettings.Input.AI10, 1, true)]
        [InlineData(LVHarmonicSettings.Input.AI10, 2, false)]
        [InlineData(LVHarmonicSettings.Input.OFF, 0, false)]
        public void ConvertsToTheRelativeBlocksForTheSelectedInput(LVHarmonicSettings.Input input, int nature, bool converted)
        {
            using (Instrument instrument = new Instrument(Instrument.AcqUri, "0", "0", "0", "0"))
            {
                // Only the second nature varies, so the three AI10 cases differ by it alone:
                // natures 0 and 1 convert, and 2 does not.
                instrument.Form.AIChanged(new int[] { 0, nature, 0, 0, 0, 0, 0, 0 });
                instrument.OnUI(() => instrument.Settings[LVCommonSettings.Setting.Input].Value = input);

                float[] data = Decode(Instrument.Frame(230, 10, 11.5f));
                // Value 3 passes through unchanged. Place 46 holds 11.5 as a percent of 230, which
                // is 5, and place 89 holds it as a percent of 10, which is 115.
                Assert.Equal(11.5f, data[3]);
                Assert.Equal(converted ? 5f : 0f, data[46], 4);
                Assert.Equal(converted ? 115f : 0f, data[89], 4);

                // A zero reference gives zeros, not Infinity.
                data = Decode(Instrument.Frame(0, 0, 11.5f));
                Assert.Equal(0f, data[46]);
                Assert.Equal(0f, data[89]);
            }
        }

        private static float[] Decode(string frame)
        {
            LVBasicAcqDataProvider provider = new LVBasicAcqDataProvider(new string[] { frame });
            provider.InitDataReception(typeof(HarmonicData), 0, 1);
            return ((HarmonicData)provider.GetData()[0]).GetAllData();
        }
    }
}

/*
 * Checks how the instrument saves and restores its settings through its module. The first test
 * goes through the module published over .NET Remoting, and the other two use the in-process
 * module. Together they cover an input read by sensor nature, the automatic fundamental frequency,
 * and a sensor removed from the selected input.
 */
using System;
using System.Drawing;
using RaltaLia.Instruments.LVHarmonic;
using RaltaLia.LVDacEms.LVEmsCommon;
using Xunit;
using Setting = RaltaLia.Instruments.LVHarmonic.LVCommonSettings.Setting;

namespace LVHarmonicEms.Tests
{
    public class HostTests
    {
        [Fact]
        public void HostRestoresAndSavesThroughThePublishedModule()
        {
            // The third argument, 9302, is the port that the module URI below uses.
            using (Instrument instrument = new Instrument(Instrument.AcqUri, "0", "9302", "0", "0"))
            {
                LVHarmonicModule module = (LVHarmonicModule)Activator.GetObject(typeof(LVHarmonicModule), "tcp://localhost:9302/" + LVHarmonic.ModuleUri);
                LVHarmonicEmsSerializable saved = new LVHarmonicEmsSerializable();
                saved.Input = (int)LVHarmonicSettings.Input.AI2;
                saved.ScaleType = 2;
                saved.ScaleSetting = 3;
                saved.Harmonics = 20;
                saved.FundFreqType = 1;
                saved.FundFreqValue = 55f;
                saved.Cursors = 1;
                saved.WindowLocation = new Point(40, 30);
                saved.WindowSize = new Size(700, 400);
                module.SetSettings(saved);
                // An empty call posted to the UI thread returns only after the calls posted before
                // it have run, so any work left queued there is done before the settings are read.
                instrument.OnUI(() => { });

                LVHarmonicEmsSerializable read = new LVHarmonicEmsSerializable();
                module.GetSettings(ref read);
                Assert.Equal(new object[] { 11, 2, 3, 20, 1, 55f, 1, new Point(40, 30), new Size(700, 400) },
                    new object[] { read.Input, read.ScaleType, read.ScaleSetting, read.Harmonics, read.FundFreqType, read.FundFreqValue, read.Cursors, read.WindowLocation, read.WindowSize });
                // The saved scale setting 3 comes back in the live settings as ScaleSettingV._100.
                Assert.Equal(LVHarmonicSettings.ScaleSettingV._100, instrument.Settings[Setting.ScaleSetting].Value);
            }
        }

        [Fact]
        public void RestoreReadsAI9ToAI16ByNatureAndKeepsTheAutoFrequency()
        {
            using (Instrument instrument = new Instrument(Instrument.AcqUri, "0", "0", "0", "0"))
            {
                // Only the third nature is 1, and the test expects AI11 to be restored with scale
                // type A_AC and the matching scale list.
                instrument.Form.AIChanged(new int[] { 0, 0, 1, 0, 0, 0, 0, 0 });
                LVHarmonicEmsSerializable saved = new LVHarmonicEmsSerializable();
                saved.Input = (int)LVHarmonicSettings.Input.AI11;
                saved.ScaleType = 2;
                saved.ScaleSetting = 1;
                saved.Harmonics = 10;
                // FundFreqType stays 0. The network here is CEThreePhase400, which comes from the
                // one-frame constructor, and 50 Hz is expected.
                saved.FundFreqValue = 42f;
                saved.WindowSize = new Size(700, 400);
                instrument.Module.SetSettings(saved);
                instrument.OnUI(() => { });

                Assert.Equal(LVHarmonicSettings.ScaleTypeI.A_AC, instrument.Settings[Setting.ScaleType].Value);
                Assert.Equal(LVHarmonicSettings.ScaleSettingA_AI._2, instrument.Settings[Setting.ScaleSetting].Value);
                // In AUTO the saved 42 Hz is not applied: the network gives the frequency.
                Assert.Equal(50f, instrument.Settings[Setting.FundamentalFreq].Value);
            }
        }

        [Fact]
        public void SensorRemovedFromTheSelectedInputTurnsItOff()
        {
            using (Instrument instrument = new Instrument(Instrument.AcqUri, "0", "0", "0", "0"))
            {
                instrument.OnUI(() => instrument.Settings[Setting.Input].Value = LVHarmonicSettings.Input.AI3);
                // The fourth place, -1, is the entry the test treats as AI3 losing its sensor.
                instrument.Form.AIChanged(new int[] { 0, 0, 0, -1, 0, 0, 0, 0 });
                instrument.Form.UnitsChanged(1);
                instrument.OnUI(() => { });

                Assert.Equal(LVHarmonicSettings.Input.OFF, instrument.Settings[Setting.Input].Value);
                Assert.Equal(1, instrument.Form.UnitsType);
            }
        }
    }
}

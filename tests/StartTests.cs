/*
 * Starts the instrument in each connection mode with full, blank or no arguments and checks that
 * the form is visible and that exactly the three default settings reach the controller.
 */
using RaltaLia.LVDacEms.Acq;
using RaltaLia.LVDacEms.LVEmsCommon;
using Xunit;

namespace LVHarmonicEms.Tests
{
    public class StartTests
    {
        [Theory]
        [InlineData(ModuleConnectionMode.DAC, true, new string[] { Instrument.AcqUri, "0", "0", "0", "7" })]
        [InlineData(ModuleConnectionMode.Mixed, false, new string[] { "", "", "", "0" })]
        [InlineData(ModuleConnectionMode.Mixed, false, new string[0])]
        public void StartsAndWritesTheDefaultSettings(ModuleConnectionMode mode, bool inTaskbar, string[] args)
        {
            using (Instrument instrument = new Instrument(new string[0], LVEmsGlobal.ACNetwork.ThreePhase208, mode, args))
            {
                Assert.True(instrument.OnUI(() => instrument.Form.Visible));
                // Only the DAC run with the full argument list shows in the taskbar; both Mixed
                // runs do not.
                Assert.Equal(inTaskbar, instrument.Form.ShowInTaskbar);
                Assert.Equal(string.Format("module 0: SetHarmonicInput(10){0}module 0: SetFundamentalFreqType(0){0}module 0: SetFundamentalFreq(50){0}", System.Environment.NewLine),
                    Instrument.ServerOutput.ToString());
            }
        }
    }
}

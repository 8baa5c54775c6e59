// Stand-in for the acquisition server's 9063 data acquisition interface controller (another
// product, which drives the hardware): it prints each setting it receives instead.
using System;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.LVDacEms.LVEmsCommon
{
    public class LVEmsGlobal
    {
        public enum ACNetwork
        {
            ThreePhase208,
            ThreePhase380,
            CEThreePhase400
        }
    }

    public interface IEmsDaiController
    {
        void SetHarmonicInput(int input);
        void SetFundamentalFreqType(int type);
        void SetFundamentalFreq(float frequency);
        LVEmsGlobal.ACNetwork GetACNetwork();
    }
}

namespace RaltaLia.LVDacEms.Acq
{
    public enum ModuleConnectionMode
    {
        DAC,
        Mixed
    }

    /// <summary>
    /// The controller of one 9063 module, living in the server.
    /// </summary>
    public class LVEmsDaiController : MarshalByRefObject, IEmsDaiController
    {
        private readonly int moduleIndex;
        private readonly LVEmsGlobal.ACNetwork network;
        private readonly ModuleConnectionMode connectionMode;

        public LVEmsDaiController(int moduleIndex, LVEmsGlobal.ACNetwork network, ModuleConnectionMode connectionMode)
        {
            this.moduleIndex = moduleIndex;
            this.network = network;
            this.connectionMode = connectionMode;
        }

        public void SetHarmonicInput(int input)
        {
            Console.WriteLine("module {0}: SetHarmonicInput({1})", moduleIndex, input);
        }

        public void SetFundamentalFreqType(int type)
        {
            Console.WriteLine("module {0}: SetFundamentalFreqType({1})", moduleIndex, type);
        }

        public void SetFundamentalFreq(float frequency)
        {
            Console.WriteLine("module {0}: SetFundamentalFreq({1})", moduleIndex, frequency);
        }

        public LVEmsGlobal.ACNetwork GetACNetwork()
        {
            return network;
        }

        public ModuleConnectionMode GetConnectionMode()
        {
            return connectionMode;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

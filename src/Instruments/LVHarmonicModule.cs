using System;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.Instruments.LVHarmonic
{
    /// <summary>
    /// The harmonic analyzer module: its last frame and the saving and restoring of its settings.
    /// </summary>
    public abstract class LVHarmonicModule : LVModule
    {
        /// <summary>
        /// The last frame decoded: three blocks of 43 values (raw, relative to value 0, relative to
        /// value 1).
        /// </summary>
        protected float[] acqData;

        protected LVHarmonicModule(IntPtr hParent, LVHarmonicSettings settings)
            : base(hParent, settings)
        {
            InitializeAcq();
        }

        public abstract void GetSettings(ref LVHarmonicEmsSerializable harmonicSerialize);

        public abstract void SetSettings(LVHarmonicEmsSerializable harmonicDeserialize);

        protected virtual void InitializeAcq()
        {
        }
    }
}

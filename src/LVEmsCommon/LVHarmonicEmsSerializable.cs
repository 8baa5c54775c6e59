using System;
using System.Drawing;

namespace RaltaLia.LVDacEms.LVEmsCommon
{
    /// <summary>
    /// The harmonic analyzer's settings and window as the host saves them.
    /// </summary>
    [Serializable]
    public class LVHarmonicEmsSerializable
    {
        public int Input;
        public int ScaleType;
        public int ScaleSetting;
        public int FundFreqType;
        public float FundFreqValue;
        public int Harmonics;
        public int Cursors;
        public Point WindowLocation;
        public Size WindowSize;
    }
}

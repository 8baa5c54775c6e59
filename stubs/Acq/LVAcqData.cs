// Stand-in for the acquisition system's data types (another product): only what the instrument calls.
using System;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.Acq
{
    public enum LVAcqDataType
    {
        LVAcqData_Harmonic
    }

    /// <summary>Called once by the acquisition thread; returns the provider it then polls.</summary>
    public delegate IAcqDataProvider InitializeAcq();

    /// <summary>Called by the acquisition thread with each non-empty batch of frames.</summary>
    public delegate void UpdateData(LVAcqData[] data);

    /// <summary>
    /// One frame of raw bytes, sent by value from the server to the instrument.
    /// </summary>
    [Serializable]
    public class LVAcqData : ICloneable
    {
        public LVAcqDataType mType;
        public byte[] mData;

        public LVAcqData(LVAcqDataType type, int nbBytes)
        {
            mType = type;
            mData = new byte[nbBytes];
        }

        public virtual object Clone()
        {
            LVAcqData copy = new LVAcqData(mType, mData.Length);
            mData.CopyTo(copy.mData, 0);
            return copy;
        }
    }
}

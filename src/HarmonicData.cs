/*
 * Wraps one 172-byte acquisition frame of harmonic data and turns it into a 129-float array for
 * display. GetAllData reads the frame as 43 floats into the first third of the array.
 * ConvertToScaleType then fills the other two thirds. It reads the running module's Input setting
 * and, for AI9 to AI16, the AI nature kept by the module form, and expresses the first 41 values
 * as percentages of data[0] and of data[1]. Clone copies the raw bytes, so a copy converts the
 * same way while the settings are unchanged.
 */
using System;
using System.Collections.Generic;
using RaltaLia.Acq;
using RaltaLia.Instruments.LVHarmonic;

namespace RaltaLia.LVDacEms.LVHarmonicEms
{
    [Serializable]
    public class HarmonicData : LVAcqData
    {
        /// <summary>
        /// Frame size: 43 single-precision values of 4 bytes each, which is exactly what GetAllData
        /// reads.
        /// </summary>
        private const int NB_BYTES = 172;

        /// <summary>
        /// Tags the frame as harmonic data and passes the frame size to the base class; mData, used
        /// below, is inherited from it.
        /// </summary>
        public HarmonicData()
            : base(LVAcqDataType.LVAcqData_Harmonic, NB_BYTES)
        {
        }


        public override object Clone()
        {
            HarmonicData copy = new HarmonicData();

            // CopyTo copies the bytes into the copy's own buffer, which must be at least as long
            // as mData; both frames come from the same parameterless constructor.
            mData.CopyTo(copy.mData, 0);

            return copy;
        }

        /// <summary>
        /// Returns 129 floats: indices 0-42 are the raw frame values, 43-85 the values as a
        /// percentage of data[0], and 86-128 the values as a percentage of data[1], as filled in by
        /// ConvertToScaleType.
        /// </summary>
        public unsafe Single[] GetAllData()
        {
            int index;
            float outvalue = 0;
            // Three blocks of 43; slots 43 to 128 start at zero and stay zero when
            // ConvertToScaleType matches no case.
            float[] retvalue = new float[43 * 3];
            //Récupérer les 172 premiers valeurs de la trame
            for (int i = 0; i < 43; i++)
            {
                // Value i occupies bytes 4i to 4i+3, e.g. value 10 comes from bytes 40-43.
                index = i * 4;
                // The four bytes are written straight into the float's memory, so they are read in
                // the host's byte order, little-endian on x86 and x64.
                byte* ptr = (byte*)&outvalue;
                *ptr = mData[index];
                *(ptr + 1) = mData[index + 1];
                *(ptr + 2) = mData[index + 2];
                *(ptr + 3) = mData[index + 3];
                // Only the first 43 slots are filled here.
                retvalue.SetValue(outvalue, i);
            }

            ConvertToScaleType(ref retvalue);

            return retvalue;
        }

        /// <summary>
        /// Takes the array by ref but works in place; the array is never replaced. The branch is
        /// picked from the Input setting of the running LVHarmonic module, and an input outside
        /// AI1-AI16 leaves slots 43-128 untouched.
        /// </summary>
        private void ConvertToScaleType(ref float[] data)
        {
            LVModule module = LVHarmonic.GetApp().Module;
            LVHarmonicSettings moduleSettings = (LVHarmonicSettings)module.Settings;
            LVHarmonicSettings.Input input = (LVHarmonicSettings.Input)moduleSettings[LVHarmonicSettings.Setting.Input].Value;
            switch (input)
            {
                case LVHarmonicSettings.Input.AI1:
                case LVHarmonicSettings.Input.AI2:
                case LVHarmonicSettings.Input.AI3:
                case LVHarmonicSettings.Input.AI4:
                    // Every branch computes the same percentages, whatever the scale type.
                    {
                        //=> Les harmoniques
                        float dcValue = data[0];
                        // data.Length / 3 - 2 is 129 / 3 - 2 = 41, so values 0-40 go to slots
                        // 43-83. Example: data[0] = 2 and data[5] = 0.5 give data[48] = 25. A zero
                        // data[0] writes zeros instead of dividing.
                        for (int i = 0; i < (data.Length / 3) - 2; i++)
                        {
                            if (dcValue != 0)
                            {
                                data[i + 43] = (data[i] / dcValue) * 100;
                            }
                            else
                            {
                                data[i + 43] = 0;
                            }
                        }
                        // Values 41 and 42 are carried over unscaled into the last two slots of
                        // the second block.
                        data[84] = data[41];
                        data[85] = data[42];//la frequence et cursor
                        //=> Phase (angle)
                        dcValue = data[1];
                        // The same 41 values are divided by data[1] this time, filling slots
                        // 86-126; data[1] = 4 and data[7] = 1 give data[93] = 25.
                        for (int i = 0; i < (data.Length / 3) - 2; i++)
                        {
                            if (dcValue != 0)
                            {
                                data[i + 86] = (data[i] / dcValue) * 100;
                            }
                            else
                            {
                                data[i + 86] = 0;
                            }
                        }
                        // As above, values 41 and 42 close the third block unscaled.
                        data[127] = data[41];
                        data[128] = data[42];//la frequence et cursor
                    }
                    break;
                case LVHarmonicSettings.Input.AI5:
                case LVHarmonicSettings.Input.AI6:
                case LVHarmonicSettings.Input.AI7:
                case LVHarmonicSettings.Input.AI8:
                    {
                        //=> Les harmoniques
                        float dcValue = data[0];
                        for (int i = 0; i < (data.Length / 3) - 2; i++)
                        {
                            if (dcValue != 0)
                            {
                                data[i + 43] = data[i] / dcValue * 100;
                            }
                            else
                            {
                                data[i + 43] = 0;
                            }
                        }
                        data[84] = data[41];
                        data[85] = data[42];//la frequence et cursor
                        //=> Phase (angle)
                        dcValue = data[1];
                        for (int i = 0; i < (data.Length / 3) - 2; i++)
                        {
                            if (dcValue != 0)
                            {
                                data[i + 86] = data[i] / dcValue * 100;
                            }
                            else
                            {
                                data[i + 86] = 0;
                            }
                        }
                        data[127] = data[41];
                        data[128] = data[42];//la frequence et cursor
                    }
                    break;
                case LVHarmonicSettings.Input.AI9:
                case LVHarmonicSettings.Input.AI10:
                case LVHarmonicSettings.Input.AI11:
                case LVHarmonicSettings.Input.AI12:
                case LVHarmonicSettings.Input.AI13:
                case LVHarmonicSettings.Input.AI14:
                case LVHarmonicSettings.Input.AI15:
                case LVHarmonicSettings.Input.AI16:
                    // Offset into the form's AI nature array: AI9 maps to 0.
                    int aiIndex = (int)input - (int)LVHarmonicSettings.Input.AI9;
                    // The nature array is read from the module's form, which stores it through
                    // AIChanged.
                    int[] aiTypes = ((LVHarmonicEmsModuleForm)module.ModuleForm).AITypes;
                    // When the nature is neither VAC nor IAC, neither branch runs and slots 43-128
                    // stay zero.
                    if (aiTypes[aiIndex] == (int)LVHarmonicEmsModuleForm.AINATURE.VAC)
                    {
                        {
                            //=> Les harmoniques
                            float dcValue = data[0];
                            for (int i = 0; i < (data.Length / 3) - 2; i++)
                            {
                                if (dcValue != 0)
                                {
                                    data[i + 43] = data[i] / dcValue * 100;
                                }
                                else
                                {
                                    data[i + 43] = 0;
                                }
                            }
                            data[84] = data[41];
                            data[85] = data[42];//la frequence et cursor
                            //=> Phase (angle)
                            dcValue = data[1];
                            for (int i = 0; i < (data.Length / 3) - 2; i++)
                            {
                                if (dcValue != 0)
                                {
                                    data[i + 86] = data[i] / dcValue * 100;
                                }
                                else
                                {
                                    data[i + 86] = 0;
                                }
                            }
                            data[127] = data[41];
                            data[128] = data[42];//la frequence et cursor
                        }
                    }
                    else if (aiTypes[aiIndex] == (int)LVHarmonicEmsModuleForm.AINATURE.IAC)
                    {
                        {
                            //=> Les harmoniques
                            float dcValue = data[0];
                            for (int i = 0; i < (data.Length / 3) - 2; i++)
                            {
                                if (dcValue != 0)
                                {
                                    data[i + 43] = data[i] / dcValue * 100;
                                }
                                else
                                {
                                    data[i + 43] = 0;
                                }
                            }
                            data[84] = data[41];
                            data[85] = data[42];//la frequence et cursor
                            //=> Phase (angle)
                            dcValue = data[1];
                            for (int i = 0; i < (data.Length / 3) - 2; i++)
                            {
                                if (dcValue != 0)
                                {
                                    data[i + 86] = data[i] / dcValue * 100;
                                }
                                else
                                {
                                    data[i + 86] = 0;
                                }
                            }
                            data[127] = data[41];
                            data[128] = data[42];//la frequence et cursor
                        }
                    }
                    break;
            }
        }
    }
}

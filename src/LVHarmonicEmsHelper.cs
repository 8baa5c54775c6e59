/*
 * Copies the harmonic module's settings and window placement between the running application and
 * an LVHarmonicEmsSerializable object, in either direction. Constructing the helper does the work:
 * the ref constructor fills the object from the current settings, and the other constructor
 * applies the object's values to them. Applying runs on the main form's UI thread and re-posts
 * itself there with BeginInvoke when called from another thread. It casts the saved integers back
 * to the enum type that matches the input and, for AI9 to AI16, the AI nature held by the module
 * form.
 */
using RaltaLia.LVDacEms.LVEmsCommon;
using System.Drawing;
using RaltaLia.Instruments.LVHarmonic;
using System.Windows.Forms;

namespace RaltaLia.LVDacEms.LVHarmonicEms
{
    public class LVHarmonicEmsHelper
    {
        /// <summary>
        /// Signature matches AssignValuesToSettings so the method can be posted to the UI thread
        /// together with its argument.
        /// </summary>
        delegate void MethodInvoker_AssignValuesToSettings(LVHarmonicEmsSerializable harmonicDeserialize);
        /// <summary>
        /// Fills harmonicSerialize from the current settings; the helper keeps no state afterwards.
        /// </summary>
        public LVHarmonicEmsHelper(ref LVHarmonicEmsSerializable harmonicSerialize)
        {
            AssignSettingsToValues(ref harmonicSerialize);
        }

        /// <summary>
        /// Applies the saved values; when called off the UI thread this returns before they are
        /// applied.
        /// </summary>
        public LVHarmonicEmsHelper(LVHarmonicEmsSerializable harmonicDeserialize)
        {
            AssignValuesToSettings(harmonicDeserialize);
        }

        public void AssignValuesToSettings(LVHarmonicEmsSerializable harmonicDeserialize)
        {
            if (LVHarmonic.GetApp().MainForm.InvokeRequired)
            {
                // BeginInvoke posts the call and returns at once, so the settings are applied
                // later on the UI thread and the caller does not wait for them.
                LVHarmonic.GetApp().MainForm.BeginInvoke(
                    (MethodInvoker_AssignValuesToSettings)AssignValuesToSettings, harmonicDeserialize);
                return;
            }
            // The main form is cast to the EMS form to read its AI natures.
            LVHarmonicEmsModuleForm moduleForm = (LVHarmonicEmsModuleForm)LVHarmonic.GetApp().MainForm;
            LVHarmonicSettings moduleSettings = (LVHarmonicSettings)LVHarmonic.GetApp().Module.Settings;
            // Nature of AI9-AI16 comes from the module form and decides which enums the saved
            // values are read as.
            int[] aiTypes = moduleForm.AITypes;
            // Inputs AI9-AI16 index aiTypes relative to this value, e.g. AI9 gives index 0.
            int AI9_16Start = (int)LVHarmonicSettings.Input.AI9;
            // Window placement is set outside the lock.
            moduleForm.Location = harmonicDeserialize.WindowLocation;
            moduleForm.Size = harmonicDeserialize.WindowSize;
            // Every settings write below is done while holding a lock on the settings object.
            lock (moduleSettings)
            {
                // Input is written first; the branches below use the saved Input to choose how
                // ScaleType and ScaleSetting are cast.
                moduleSettings[LVHarmonicSettings.Setting.Input].Value = (LVHarmonicSettings.Input)harmonicDeserialize.Input;
                if (harmonicDeserialize.Input >= (int)LVHarmonicSettings.Input.AI1 && harmonicDeserialize.Input <= (int)LVHarmonicSettings.Input.AI4)
                {
                    // AI1-AI4 use ScaleTypeE; the scale setting is read as a voltage range for
                    // V_AC and as a percent range otherwise.
                    moduleSettings[LVHarmonicSettings.Setting.ScaleType].Value = (LVHarmonicSettings.ScaleTypeE)harmonicDeserialize.ScaleType;
                    if (harmonicDeserialize.ScaleType == (int)LVHarmonicSettings.ScaleTypeE.V_AC)
                    {
                        moduleSettings[LVHarmonicSettings.Setting.ScaleSetting].Value = (LVHarmonicSettings.ScaleSettingV)harmonicDeserialize.ScaleSetting;
                    }
                    else
                    {
                        moduleSettings[LVHarmonicSettings.Setting.ScaleSetting].Value = (LVHarmonicSettings.ScaleSettingPercent)harmonicDeserialize.ScaleSetting;
                    }
                }
                else if (harmonicDeserialize.Input >= (int)LVHarmonicSettings.Input.AI5 && harmonicDeserialize.Input <= (int)LVHarmonicSettings.Input.AI8)
                {
                    // AI5-AI8 use ScaleTypeI, with A_AC selecting a current range.
                    moduleSettings[LVHarmonicSettings.Setting.ScaleType].Value = (LVHarmonicSettings.ScaleTypeI)harmonicDeserialize.ScaleType;
                    if (harmonicDeserialize.ScaleType == (int)LVHarmonicSettings.ScaleTypeI.A_AC)
                    {
                        moduleSettings[LVHarmonicSettings.Setting.ScaleSetting].Value = (LVHarmonicSettings.ScaleSettingA)harmonicDeserialize.ScaleSetting;
                    }
                    else
                    {
                        moduleSettings[LVHarmonicSettings.Setting.ScaleSetting].Value = (LVHarmonicSettings.ScaleSettingPercent)harmonicDeserialize.ScaleSetting;
                    }
                }
                else if (harmonicDeserialize.Input >= (int)LVHarmonicSettings.Input.AI9 && harmonicDeserialize.Input <= (int)LVHarmonicSettings.Input.AI16)
                {
                    // AI9-AI16 use the _AI range enums; a nature other than VAC or IAC leaves
                    // ScaleType and ScaleSetting as they were.
                    if (aiTypes[harmonicDeserialize.Input - AI9_16Start] == (int)LVHarmonicEmsModuleForm.AINATURE.VAC)
                    {
                        moduleSettings[LVHarmonicSettings.Setting.ScaleType].Value = (LVHarmonicSettings.ScaleTypeE)harmonicDeserialize.ScaleType;
                        if (harmonicDeserialize.ScaleType == (int)LVHarmonicSettings.ScaleTypeE.V_AC)
                        {
                            moduleSettings[LVHarmonicSettings.Setting.ScaleSetting].Value = (LVHarmonicSettings.ScaleSettingV_AI)harmonicDeserialize.ScaleSetting;
                        }
                        else
                        {
                            moduleSettings[LVHarmonicSettings.Setting.ScaleSetting].Value = (LVHarmonicSettings.ScaleSettingPercent)harmonicDeserialize.ScaleSetting;
                        }
                    }
                    else if (aiTypes[harmonicDeserialize.Input - AI9_16Start] == (int)LVHarmonicEmsModuleForm.AINATURE.IAC)
                    {
                        moduleSettings[LVHarmonicSettings.Setting.ScaleType].Value = (LVHarmonicSettings.ScaleTypeI)harmonicDeserialize.ScaleType;
                        if (harmonicDeserialize.ScaleType == (int)LVHarmonicSettings.ScaleTypeI.A_AC)
                        {
                            moduleSettings[LVHarmonicSettings.Setting.ScaleSetting].Value = (LVHarmonicSettings.ScaleSettingA_AI)harmonicDeserialize.ScaleSetting;
                        }
                        else
                        {
                            moduleSettings[LVHarmonicSettings.Setting.ScaleSetting].Value = (LVHarmonicSettings.ScaleSettingPercent)harmonicDeserialize.ScaleSetting;
                        }
                    }
                }

                // For any Input outside AI1-AI16, only Input and the settings from here on are
                // written.
                moduleSettings[LVHarmonicSettings.Setting.Harmonics].Value = (LVHarmonicSettings.Harmonics)harmonicDeserialize.Harmonics;
                moduleSettings[LVHarmonicSettings.Setting.FundamentalFreqType].Value = (LVHarmonicSettings.FundamentalFreqType)harmonicDeserialize.FundFreqType;
                // The saved frequency value is applied only when the type just written is not
                // AUTO.
                if ((LVHarmonicSettings.FundamentalFreqType)moduleSettings[LVHarmonicSettings.Setting.FundamentalFreqType].Value != LVHarmonicSettings.FundamentalFreqType.AUTO)
                {
                    moduleSettings[LVHarmonicSettings.Setting.FundamentalFreq].Value = harmonicDeserialize.FundFreqValue;
                }
                moduleSettings[LVHarmonicSettings.Setting.Cursors].Value = (LVHarmonicSettings.Cursors)harmonicDeserialize.Cursors;
            }
        }

        /// <summary>
        /// Writes every setting as an integer except the fundamental frequency, which is stored
        /// whatever the frequency type.
        /// </summary>
        public void AssignSettingsToValues(ref LVHarmonicEmsSerializable harmonicSerialize)
        {
            LVHarmonicSettings moduleSettings = (LVHarmonicSettings)LVHarmonic.GetApp().Module.Settings;
            LVHarmonicEmsModuleForm moduleForm = (LVHarmonicEmsModuleForm)LVHarmonic.GetApp().MainForm;

            harmonicSerialize.Input = (int)moduleSettings[LVHarmonicSettings.Setting.Input].Value;

            harmonicSerialize.ScaleType = (int)moduleSettings[LVHarmonicSettings.Setting.ScaleType].Value;
            harmonicSerialize.ScaleSetting = (int)moduleSettings[LVHarmonicSettings.Setting.ScaleSetting].Value;

            harmonicSerialize.FundFreqType = (int)moduleSettings[LVHarmonicSettings.Setting.FundamentalFreqType].Value;
            // The setting must hold a boxed float; unboxing to float throws InvalidCastException
            // for any other boxed type.
            harmonicSerialize.FundFreqValue = (float)moduleSettings[LVHarmonicSettings.Setting.FundamentalFreq].Value;

            harmonicSerialize.Harmonics = (int)moduleSettings[LVHarmonicSettings.Setting.Harmonics].Value;

            harmonicSerialize.Cursors = (int)moduleSettings[LVHarmonicSettings.Setting.Cursors].Value;

            // Window placement comes from the main form, matching what AssignValuesToSettings
            // restores.
            harmonicSerialize.WindowLocation = moduleForm.Location;
            harmonicSerialize.WindowSize = moduleForm.Size;
        }
    }
}

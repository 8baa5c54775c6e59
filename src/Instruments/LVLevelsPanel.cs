/*
 * Keeps the last frame from ShowData and draws one bar per harmonic from the 43-value block that
 * the current scale type selects. ShowData stores the frame and calls UpdateScale, which sets the
 * full scale and invalidates. OnPaint reads Levels again, so a change of scale type shows at the
 * next paint. Settings are read through the running LVHarmonic application, so its module must
 * exist before a frame is shown or painted.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace RaltaLia.Instruments.LVHarmonic
{
    /// <summary>
    /// Draws one bar per harmonic from the block of the frame that the scale type selects.
    /// </summary>
    public class LVLevelsPanel : Control
    {
        /// <summary>
        /// Values in a block: 41 levels, then the frequency and the cursor.
        /// </summary>
        public const int BlockLength = 43;
        /// <summary>
        /// Slots 41 and 42 follow levels 0 to 40. Bars start at index 1, so there are at most 40
        /// bars.
        /// </summary>
        private const int FrequencySlot = 41;
        private const int CursorSlot = 42;

        private float[] data;
        private string levelsUnitsText = "[ % ]";
        private bool autoFullScale = true;
        /// <summary>
        /// Set only by UpdateScale. It starts at 0, which draws every bar empty.
        /// </summary>
        private float fullScale;

        public LVLevelsPanel()
        {
            // Double buffering keeps the frequent repaints from flickering. ResizeRedraw repaints
            // on resize, since the bar widths depend on the size.
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = Color.Black;
            ForeColor = Color.LightGreen;
        }

        public string LevelsUnitsText
        {
            get
            {
                return levelsUnitsText;
            }
            set
            {
                levelsUnitsText = value;
                Invalidate();
            }
        }

        /// <summary>
        /// When on, the full scale is the largest bar shown; when off, the scale setting's.
        /// </summary>
        public bool AutoFullScale
        {
            get
            {
                return autoFullScale;
            }
            set
            {
                // The value is only stored, so the scale changes at the next UpdateScale, normally
                // on the next frame.
                autoFullScale = value;
            }
        }

        public float FullScale
        {
            get
            {
                return fullScale;
            }
        }

        /// <summary>
        /// The block shown: raw values for the absolute scale type, values relative to value 0 for
        /// PEAK and to value 1 for RMS; null before the first frame.
        /// </summary>
        public float[] Levels
        {
            get
            {
                if (data == null)
                {
                    return null;
                }
                int scaleType = (int)Settings[LVCommonSettings.Setting.ScaleType].Value;
                // For example, RMS (1) starts at 86, PEAK (0) at 43 and the absolute type (2) at
                // 0. The voltage and current enums both put PEAK, RMS and the absolute type at 0,
                // 1 and 2, so one cast serves both.
                int start = scaleType == (int)LVHarmonicSettings.ScaleTypeE.PEAK ? BlockLength
                    : scaleType == (int)LVHarmonicSettings.ScaleTypeE.RMS ? 2 * BlockLength : 0;
                float[] levels = new float[BlockLength];
                Array.Copy(data, start, levels, 0, BlockLength);
                return levels;
            }
        }

        public void ShowData(float[] data)
        {
            this.data = data;
            UpdateScale();
        }

        public void UpdateScale()
        {
            float[] levels = Levels;
            if (autoFullScale)
            {
                fullScale = 0;
                // Takes the largest of levels 1 to HarmonicCount, starting from 0. Negative
                // levels, or no frame, leave it at 0.
                for (int harmonic = 1; levels != null && harmonic <= HarmonicCount; harmonic++)
                {
                    fullScale = Math.Max(fullScale, levels[harmonic]);
                }
            }
            else
            {
                // Each scale setting is named '_' followed by its full scale.
                string name = Settings[LVCommonSettings.Setting.ScaleSetting].Value.ToString();
                // For example, "_200" gives 200 and "_1" gives 1.
                fullScale = float.Parse(name.Substring(1), CultureInfo.InvariantCulture);
            }
            Invalidate();
        }

        private static LVHarmonicSettings Settings
        {
            get
            {
                return (LVHarmonicSettings)LVHarmonic.GetApp().Module.Settings;
            }
        }

        private static int HarmonicCount
        {
            get
            {
                // Capped at 40 so that the bar index never reaches the frequency slot. All four
                // choices, 10 to 40, fit.
                return Math.Min((int)Settings[LVCommonSettings.Setting.Harmonics].Value, FrequencySlot - 1);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // The margins leave room for the labels. At 580 by 420 the plot is 516 by 364,
            // starting at (48, 28).
            Rectangle plot = new Rectangle(48, 28, Math.Max(Width - 64, 1), Math.Max(Height - 56, 1));
            using (Brush text = new SolidBrush(ForeColor))
            using (Brush bar = new SolidBrush(Color.DodgerBlue))
            using (Pen axis = new Pen(ForeColor))
            {
                g.DrawString(levelsUnitsText, Font, text, 4, 4);
                g.DrawString(fullScale.ToString("0.##"), Font, text, 4, plot.Top);
                g.DrawString("0", Font, text, 4, plot.Bottom - Font.Height);
                g.DrawLine(axis, plot.Left, plot.Top, plot.Left, plot.Bottom);
                g.DrawLine(axis, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
                float[] levels = Levels;
                if (levels == null)
                {
                    return;
                }
                int count = HarmonicCount;
                // The bars share the width equally. For example, 516 px over 40 harmonics gives
                // steps of 12.9 px, and each bar is 10.9 px wide with 1 px gaps.
                float step = (float)plot.Width / count;
                for (int harmonic = 1; harmonic <= count; harmonic++)
                {
                    float x = plot.Left + (harmonic - 1) * step;
                    // The level over the full scale, clamped to 0 to 1. For example, 30 on a full
                    // scale of 60 fills half the height.
                    float ratio = fullScale > 0 ? Math.Max(0, Math.Min(levels[harmonic] / fullScale, 1)) : 0;
                    g.FillRectangle(bar, x + 1, plot.Bottom - ratio * plot.Height, Math.Max(step - 2, 1), ratio * plot.Height);
                    if (harmonic == 1 || harmonic % 5 == 0)
                    {
                        g.DrawString(harmonic.ToString(), Font, text, x, plot.Bottom + 2);
                    }
                }
                if ((LVHarmonicSettings.Cursors)Settings[LVCommonSettings.Setting.Cursors].Value == LVHarmonicSettings.Cursors.ON)
                {
                    // Drawn right-aligned at the top: the frequency with two decimals, then the
                    // cursor value.
                    string values = string.Format("{0:0.00} Hz   {1:0.##}", levels[FrequencySlot], levels[CursorSlot]);
                    g.DrawString(values, Font, text, plot.Right - g.MeasureString(values, Font).Width, 4);
                }
            }
        }
    }
}

using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
    /// <summary>
    /// Sets a control's property on the thread that owns the control.
    /// </summary>
    public static class LVThreadSafe
    {
        private delegate void SetPropertyCall(Control control, string name, object value);

        public static void SetProperty(Control control, string name, object value)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(new SetPropertyCall(SetProperty), control, name, value);
                return;
            }
            control.GetType().GetProperty(name).SetValue(control, value, null);
        }

        /// <summary>
        /// Sets a text property to the separators interleaved with the resource values of the
        /// keys: separators[0] + keys[0] + separators[1] + keys[1] + ...
        /// </summary>
        public static void SetPropertyFromResKey(Control control, Type resourceType, string[] keys, string[] separators, string name)
        {
            ResourceManager resources = new ResourceManager(resourceType);
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < Math.Max(keys.Length, separators.Length); i++)
            {
                if (i < separators.Length)
                {
                    text.Append(separators[i]);
                }
                if (i < keys.Length)
                {
                    text.Append(resources.GetString(keys[i]));
                }
            }
            SetProperty(control, name, text.ToString());
        }
    }

    public static class Constants
    {
        public const int HWND_TOPMOST = -1;
        public const int HWND_NOTOPMOST = -2;

        [Flags]
        public enum SWP : uint
        {
            NOSIZE = 0x0001,
            NOMOVE = 0x0002,
            SHOWWINDOW = 0x0040
        }
    }

    /// <summary>
    /// The window calls the instrument makes, done through Windows Forms on the form of the
    /// handle, since there is no user32 under Mono.
    /// </summary>
    public static class Win32
    {
        public static bool SetWindowPos(uint hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, Constants.SWP flags)
        {
            Form form = Control.FromHandle(new IntPtr(hWnd)) as Form;
            if (form == null)
            {
                return false;
            }
            if (hWndInsertAfter == Constants.HWND_TOPMOST || hWndInsertAfter == Constants.HWND_NOTOPMOST)
            {
                form.TopMost = hWndInsertAfter == Constants.HWND_TOPMOST;
            }
            if ((flags & Constants.SWP.NOMOVE) == 0)
            {
                form.Location = new Point(x, y);
            }
            if ((flags & Constants.SWP.NOSIZE) == 0)
            {
                form.Size = new Size(cx, cy);
            }
            if ((flags & Constants.SWP.SHOWWINDOW) != 0)
            {
                form.Visible = true;
            }
            return true;
        }
    }
}

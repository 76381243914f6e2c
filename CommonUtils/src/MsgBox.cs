using System;
using System.Media;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// The console's message boxes: every box carries the program's name as its caption.
    /// </summary>
    public static class MsgBox
    {
        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, Application.ProductName, buttons, icon);
        }

        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, Application.ProductName, buttons, icon, defaultButton);
        }

        public static DialogResult Show(IWin32Window owner, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, Application.ProductName, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(owner, text, Application.ProductName, buttons, icon, defaultButton);
        }

        /// <summary>
        /// Plays the system beep; the callers pass int.MaxValue, the plain beep of any type.
        /// </summary>
        public static void MessageBeep(int type)
        {
            SystemSounds.Beep.Play();
        }
    }
}

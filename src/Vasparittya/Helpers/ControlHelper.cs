using System.Windows.Forms;

namespace Vasparittya.Helpers
{
    public static class ControlHelper
    {
        /// <summary>
        /// Makes no control under the given one a Tab stop, at any depth, also those added later.
        /// </summary>
        public static void DisableTabStop(Control control)
        {
            control.TabStop = false;
            control.ControlAdded += (sender, e) => DisableTabStop(e.Control);
            foreach (Control child in control.Controls)
                DisableTabStop(child);
        }

        /// <summary>
        /// The control ignores key presses, so a key pressed for a binding does not act on it.
        /// </summary>
        public static void DisableKeyboardInputs(Control control)
        {
            control.PreviewKeyDown += (sender, e) => e.IsInputKey = true;
            control.KeyDown += SuppressKey;
            control.KeyUp += SuppressKey;
            control.KeyPress += (sender, e) => e.Handled = true;
        }

        private static void SuppressKey(object sender, KeyEventArgs e)
        {
            e.Handled = true;
            e.SuppressKeyPress = true;
        }
    }
}

using System.Reflection;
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
        /// The control ignores key presses, so a key pressed for a binding does not act on it:
        /// a control that can't be selected never gets the keyboard focus.
        /// </summary>
        public static void DisableKeyboardInputs(Control control)
        {
            typeof(Control).GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { ControlStyles.Selectable, false });
        }
    }
}

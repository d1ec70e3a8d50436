using System;
using SharpDX.DirectInput;

namespace Vasparittya.Input.Devices
{
    /// <summary>
    /// DirectInput keyboard codes; the keyboard itself is read through WindowsHookKeyboard.
    /// </summary>
    public static class DirectInputKeyboard
    {
        public static bool IsValidButton(int button) => button != (int)Key.Unknown && Enum.IsDefined(typeof(Key), button);

        public static string GetButtonName(int button) => ((Key)button).ToString();
    }
}

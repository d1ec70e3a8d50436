using System;
using System.Collections.Generic;
using SharpDX.DirectInput;
using TorroLor.Common.Localization;

namespace Vasparittya.Input.Devices
{
    /// <summary>
    /// The system mouse through DirectInput.
    /// </summary>
    public class DirectInputMouse : InputDevice, IDisposable
    {
        private readonly Mouse _mouse;
        private bool[] _buttons = new bool[8];

        public DirectInputMouse(DirectInput directInput) : base(0)
        {
            _mouse = new Mouse(directInput);
            _mouse.Acquire();
        }

        public override DeviceType DeviceType => DeviceType.DirectInputMouse;

        public override IEnumerable<ButtonEventDetails> Update() => UpdateButtons(ref _buttons, _mouse.GetCurrentState().Buttons);

        /// <summary>
        /// Buttons 1-7; the left button (0) works the window and can't be bound.
        /// </summary>
        public static bool IsValidButton(int button) => 1 <= button && button <= 7;

        public static string GetButtonName(StringDictionary strings, int button)
        {
            switch (button)
            {
                case 1:
                    return strings["kbMouseRight"];
                case 2:
                    return strings["kbMouseMiddle"];
            }
            return strings.Get("kbMouseButton", button + 1);
        }

        public void Dispose() => _mouse.Dispose();
    }
}

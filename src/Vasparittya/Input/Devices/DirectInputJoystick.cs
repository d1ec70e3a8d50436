using System;
using System.Collections.Generic;
using SharpDX.DirectInput;
using TorroLor.Common.Localization;

namespace Vasparittya.Input.Devices
{
    /// <summary>
    /// A game controller that DirectInput lists as attached.
    /// </summary>
    public class DirectInputJoystick : InputDevice, IDisposable
    {
        private readonly Joystick _joystick;
        private bool[] _buttons = new bool[128];

        public DirectInputJoystick(DirectInput directInput, Guid instanceGuid, int deviceIndex) : base(deviceIndex)
        {
            _joystick = new Joystick(directInput, instanceGuid);
            _joystick.Acquire();
        }

        public override DeviceType DeviceType => DeviceType.DirectInputJoystick;

        public override IEnumerable<ButtonEventDetails> Update() => UpdateButtons(ref _buttons, _joystick.GetCurrentState().Buttons);

        public static bool IsValidButton(int button) => 0 <= button && button <= 127;

        public static string GetButtonName(StringDictionary strings, int button) => strings.Get("kbJoystickButton", button + 1);

        public void Dispose() => _joystick.Dispose();
    }
}

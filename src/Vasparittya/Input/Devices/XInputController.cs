using System.Collections.Generic;
using System.Runtime.InteropServices;
using TorroLor.Common.Localization;
using Vasparittya.Helpers;

namespace Vasparittya.Input.Devices
{
    /// <summary>
    /// An XInput game pad; a button is an XINPUT_GAMEPAD_* flag of wButtons.
    /// </summary>
    public class XInputController : InputDevice
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct XINPUT_GAMEPAD
        {
            public ushort wButtons;
            public byte bLeftTrigger;
            public byte bRightTrigger;
            public short sThumbLX;
            public short sThumbLY;
            public short sThumbRX;
            public short sThumbRY;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct XINPUT_STATE
        {
            public uint dwPacketNumber;
            public XINPUT_GAMEPAD Gamepad;
        }

        private const uint ERROR_SUCCESS = 0;

        private static readonly Dictionary<int, string> ButtonNames = new Dictionary<int, string>
        {
            { 0x0001, "kbDpadUp" }, { 0x0002, "kbDpadDown" }, { 0x0004, "kbDpadLeft" }, { 0x0008, "kbDpadRight" },
            { 0x0010, "Start" }, { 0x0020, "Back" }, { 0x0040, "LS" }, { 0x0080, "RS" },
            { 0x0100, "LB" }, { 0x0200, "RB" }, { 0x1000, "A" }, { 0x2000, "B" }, { 0x4000, "X" }, { 0x8000, "Y" }
        };

        private int _buttons;

        public XInputController(int userIndex) : base(userIndex)
        {
        }

        public override DeviceType DeviceType => DeviceType.XInputController;

        public override IEnumerable<ButtonEventDetails> Update()
        {
            // A controller that isn't connected reports nothing.
            if (NativeMethods.XInputGetState(DeviceIndex, out XINPUT_STATE state) != ERROR_SUCCESS)
                return new ButtonEventDetails[0];
            var events = new List<ButtonEventDetails>();
            int buttons = state.Gamepad.wButtons;
            foreach (int button in ButtonNames.Keys)
            {
                if (((_buttons ^ buttons) & button) != 0)
                    events.Add(new ButtonEventDetails(this, button, (buttons & button) != 0));
            }
            _buttons = buttons;
            return events;
        }

        public static bool IsValidButton(int button) => ButtonNames.ContainsKey(button);

        public static string GetButtonName(StringDictionary strings, int button)
        {
            if (!ButtonNames.TryGetValue(button, out string name))
                return button.ToString();
            return name.StartsWith("kb") ? strings[name] : name;
        }
    }
}

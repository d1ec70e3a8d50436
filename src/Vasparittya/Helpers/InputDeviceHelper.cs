/*
 * Maps device types to per-device button checks and builds readable labels for a program's bound
 * input, using localized strings from the passed dictionary. GetInputName chooses the label by
 * device type, and in big-red-button mode it first tries GetBigRedButtonKey for hook-keyboard
 * bindings.
 */
using System;
using System.Windows.Forms;
using Vasparittya.Input;
using Vasparittya.Input.Devices;
using TorroLor.Common.Localization;


namespace Vasparittya.Helpers {
	public static class InputDeviceHelper {
		/// <summary>
		/// Returns true for four device types; DirectInputKeyboard and any other value return
		/// false, although IsValidButton and GetInputName still handle DirectInputKeyboard.
		/// </summary>
		public static bool IsSupportedDevice(DeviceType deviceType) {
			switch (deviceType) {
				case DeviceType.XInputController:
				case DeviceType.DirectInputJoystick:
				case DeviceType.DirectInputMouse:
				case DeviceType.WindowsHookKeyboard:
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Hands the check to the device class for the type; unknown types give false.
		/// </summary>
		public static bool IsValidButton(DeviceType deviceType, Int32 button) {
			switch (deviceType) {
				case DeviceType.XInputController:
					return XInputController.IsValidButton(button);
				case DeviceType.DirectInputJoystick:
					return DirectInputJoystick.IsValidButton(button);
				case DeviceType.DirectInputMouse:
					return DirectInputMouse.IsValidButton(button);
				case DeviceType.DirectInputKeyboard:
					return DirectInputKeyboard.IsValidButton(button);
				case DeviceType.WindowsHookKeyboard:
					return WindowsHookKeyboard.IsValidButton(button);
			}
			return false;
		}
		
		public static String GetInputName(StringDictionary strings, RunningProgram program, Boolean isBigRedButtonMode) {
			if (program == null)
				return "null";
			switch (program.DeviceType) {
				case DeviceType.XInputController:
					// DeviceIndex is shown one-based, so index 0 prints as "Xbox #1".
					return String.Format("Xbox #{0}: {1}", program.DeviceIndex + 1, XInputController.GetButtonName(strings, program.Button));
				case DeviceType.DirectInputJoystick:
					return String.Format("Joystick #{0}: {1}", program.DeviceIndex + 1, DirectInputJoystick.GetButtonName(strings, program.Button));
				case DeviceType.DirectInputMouse:
					return DirectInputMouse.GetButtonName(strings, program.Button);
				case DeviceType.DirectInputKeyboard:
					return strings["kbKeyboard"] + ": " + (DirectInputKeyboard.GetButtonName(program.Button));
				case DeviceType.WindowsHookKeyboard:
					// F13 to F16 get big-red-button labels; any other key falls through to the
					// normal keyboard name.
					if (isBigRedButtonMode) {
						var bigRedButton = GetBigRedButtonKey(strings, program.Button);
						if (bigRedButton != null)
							return strings["kbBigRedButton"] + ": " + bigRedButton;
					}
					return strings["kbKeyboard"] + ": " + (WindowsHookKeyboard.GetButtonName(strings, program.Button));
			}
			// Unknown types get a generic label whose device index is printed as stored, without
			// the +1 used above.
			return String.Format("{0} #{1}: Button #{2}", program.DeviceType, program.DeviceIndex, program.Button);
		}
		
		/// <summary>
		/// Returns null for any key outside F13 to F16, which tells the caller to use the keyboard
		/// label.
		/// </summary>
		private static String GetBigRedButtonKey(StringDictionary strings, Int32 button) {
			switch ((Keys)button) {
				case Keys.F13:
					return strings["kbBrbSingle"];
				case Keys.F14:
					return strings["kbBrbDouble"];
				case Keys.F15:
					return strings["kbBrbLong"];
				case Keys.F16:
					return strings["kbBrbDoubleLong"];
			}
			return null;
		}
	}
}

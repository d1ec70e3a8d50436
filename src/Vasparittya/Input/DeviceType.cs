namespace Vasparittya.Input
{
    /// <summary>
    /// Defines all available input devices.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Zero marks no device selected, which is also the default value of the enum.
        /// </summary>
        Undefined = 0,
        DirectInputKeyboard = 1,
        DirectInputMouse = 2,
        DirectInputJoystick = 3,
        XInputController = 4,
        WindowsHookKeyboard = 5
    }
}

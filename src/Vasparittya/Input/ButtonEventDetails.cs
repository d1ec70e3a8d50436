namespace Vasparittya.Input
{
    /// <summary>
    /// A press or a release of one button of a device.
    /// </summary>
    public class ButtonEventDetails
    {
        public ButtonEventDetails(InputDevice device, int button, bool pressed)
        {
            Device = device;
            Button = button;
            Pressed = pressed;
        }

        public InputDevice Device { get; }
        public int Button { get; }
        public bool Pressed { get; }
    }
}

using System.Collections.Generic;

namespace Vasparittya.Input
{
    /// <summary>
    /// An input device that FormMain polls once a tick.
    /// </summary>
    public abstract class InputDevice
    {
        protected InputDevice(int deviceIndex)
        {
            DeviceIndex = deviceIndex;
        }

        public abstract DeviceType DeviceType { get; }

        /// <summary>
        /// Zero-based among the devices of the same type.
        /// </summary>
        public int DeviceIndex { get; }

        /// <summary>
        /// Returns the presses and releases since the last call.
        /// </summary>
        public abstract IEnumerable<ButtonEventDetails> Update();

        /// <summary>
        /// Reports each button whose state differs between the last reading and the current one,
        /// which then becomes the last.
        /// </summary>
        protected List<ButtonEventDetails> UpdateButtons(ref bool[] buttons, bool[] current)
        {
            var events = new List<ButtonEventDetails>();
            for (int button = 0; button < current.Length; button++)
            {
                if (buttons[button] != current[button])
                    events.Add(new ButtonEventDetails(this, button, current[button]));
            }
            buttons = current;
            return events;
        }
    }
}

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
        /// Reports each button whose state differs between the two readings.
        /// </summary>
        protected IEnumerable<ButtonEventDetails> GetChangedButtons(bool[] previous, bool[] current)
        {
            for (int button = 0; button < current.Length; button++)
            {
                if (previous[button] != current[button])
                    yield return new ButtonEventDetails(this, button, current[button]);
            }
        }
    }
}

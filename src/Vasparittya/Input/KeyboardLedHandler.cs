using System;
using System.Windows.Forms;
using Vasparittya.Helpers;

namespace Vasparittya.Input
{
    /// <summary>
    /// Lights the Scroll Lock LED as feedback: a flash on each press that starts or stops a
    /// program, and a blink while a row waits for an input to bind.
    /// </summary>
    public class KeyboardLedHandler
    {
        /// <summary>
        /// Each light by the virtual-key code of its lock key.
        /// </summary>
        public enum LEDType
        {
            ScrollLock = (int)Keys.Scroll
        }

        private const uint KEYEVENTF_EXTENDEDKEY = 0x0001;
        private const uint KEYEVENTF_KEYUP = 0x0002;

        private double _flashLeft;
        private double _blinkTime;
        private bool _ledOn;

        public bool Enabled { get; set; } = true;

        /// <summary>
        /// In milliseconds.
        /// </summary>
        public int FlashDuration { get; set; } = 100;

        /// <summary>
        /// While set, the LED blinks, FlashDuration on and FlashDuration off.
        /// </summary>
        public bool IsBinding { get; set; }

        public void Flash()
        {
            if (Enabled)
                _flashLeft = FlashDuration / 1000.0;
        }

        public void Update(double seconds)
        {
            if (!Enabled)
                return;
            bool wanted;
            if (IsBinding)
            {
                _blinkTime += seconds;
                wanted = (int)(_blinkTime * 1000 / FlashDuration) % 2 == 0;
            }
            else
            {
                _blinkTime = 0;
                _flashLeft = Math.Max(0, _flashLeft - seconds);
                wanted = _flashLeft > 0;
            }
            if (wanted != _ledOn)
            {
                _ledOn = wanted;
                SetState(LEDType.ScrollLock, wanted);
            }
        }

        /// <summary>
        /// Presses and releases the lock key when its toggle state differs from the wanted one.
        /// </summary>
        public static void SetState(LEDType type, bool on)
        {
            if (((NativeMethods.GetKeyState((int)type) & 1) != 0) == on)
                return;
            NativeMethods.keybd_event((byte)type, 0, KEYEVENTF_EXTENDEDKEY, UIntPtr.Zero);
            NativeMethods.keybd_event((byte)type, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, UIntPtr.Zero);
        }
    }
}

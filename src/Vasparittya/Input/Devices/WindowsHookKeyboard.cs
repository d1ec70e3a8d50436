using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TorroLor.Common.Localization;
using Vasparittya.Helpers;

namespace Vasparittya.Input.Devices
{
    /// <summary>
    /// The keyboard through a low-level keyboard hook; a button is a virtual-key code.
    /// </summary>
    public class WindowsHookKeyboard : InputDevice, IDisposable
    {
        public delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        public struct KBDLLHOOKSTRUCT
        {
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public IntPtr dwExtraInfo;
        }

        private const int WH_KEYBOARD_LL = 13;
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        // Kept in a field so the delegate handed to Windows is not collected.
        private readonly LowLevelKeyboardProc _hookProc;
        private readonly IntPtr _hookHandle;
        private readonly ConcurrentQueue<ButtonEventDetails> _events = new ConcurrentQueue<ButtonEventDetails>();
        private readonly HashSet<int> _pressedKeys = new HashSet<int>();

        public WindowsHookKeyboard() : base(0)
        {
            _hookProc = HookCallback;
            using (ProcessModule module = Process.GetCurrentProcess().MainModule)
                _hookHandle = NativeMethods.SetWindowsHookEx(WH_KEYBOARD_LL, _hookProc, NativeMethods.GetModuleHandle(module.ModuleName), 0);
        }

        public override DeviceType DeviceType => DeviceType.WindowsHookKeyboard;

        public override IEnumerable<ButtonEventDetails> Update()
        {
            var events = new List<ButtonEventDetails>();
            while (_events.TryDequeue(out ButtonEventDetails buttonEvent))
                events.Add(buttonEvent);
            return events;
        }

        private IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                int vkCode = Marshal.PtrToStructure<KBDLLHOOKSTRUCT>(lParam).vkCode;
                bool pressed = wParam == (IntPtr)WM_KEYDOWN || wParam == (IntPtr)WM_SYSKEYDOWN;
                // A held key's repeats are no new presses.
                if (pressed ? _pressedKeys.Add(vkCode) : _pressedKeys.Remove(vkCode))
                    _events.Enqueue(new ButtonEventDetails(this, vkCode, pressed));
            }
            return NativeMethods.CallNextHookEx(_hookHandle, nCode, wParam, lParam);
        }

        public static bool IsValidButton(int button) => 1 <= button && button <= 254;

        /// <summary>
        /// The language's name for the key where it has one, else the name of the Keys value.
        /// </summary>
        public static string GetButtonName(StringDictionary strings, int button)
        {
            return strings.TryGet("kbKey" + button, out string name) ? name : ((Keys)button).ToString();
        }

        public void Dispose() => NativeMethods.UnhookWindowsHookEx(_hookHandle);
    }
}

// Stand-in for SharpDX.DirectInput 4, which no package registry here serves and which needs
// Windows' DirectInput. Only the members that the program calls are here, named as in SharpDX.
// Its Mouse reads Control.MouseButtons, so the mouse over the program's windows drives it.
// Game controllers come from files: each file in the folder named by the environment variable
// DIRECTINPUT_JOYSTICKS is one attached joystick (in name order; none when the variable is unset or
// the folder is missing), and its state is read from the file at each call: the 0-based numbers of
// its pressed buttons, separated by white space. To attach one, create an empty file there before
// the start; `echo 3 > FILE` then holds its fourth button, and `: > FILE` releases it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace SharpDX.DirectInput
{
    public enum DeviceClass
    {
        GameControl = 4
    }

    public enum DeviceEnumerationFlags
    {
        AttachedOnly = 1
    }

    public class DeviceInstance
    {
        public Guid InstanceGuid { get; set; }
    }

    public class DirectInput
    {
        // The file of each joystick that GetDevices listed.
        internal Dictionary<Guid, string> JoystickFiles { get; } = new Dictionary<Guid, string>();

        /// <summary>
        /// Lists the files in the DIRECTINPUT_JOYSTICKS folder as game controllers.
        /// </summary>
        public IList<DeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags enumerationFlags)
        {
            string folder = Environment.GetEnvironmentVariable("DIRECTINPUT_JOYSTICKS");
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return new List<DeviceInstance>();
            var devices = new List<DeviceInstance>();
            foreach (string file in Directory.GetFiles(folder).OrderBy(x => x, StringComparer.Ordinal))
            {
                var device = new DeviceInstance { InstanceGuid = Guid.NewGuid() };
                JoystickFiles.Add(device.InstanceGuid, file);
                devices.Add(device);
            }
            return devices;
        }
    }

    public class JoystickState
    {
        public bool[] Buttons { get; } = new bool[128];
    }

    public class MouseState
    {
        public bool[] Buttons { get; } = new bool[8];
    }

    /// <summary>
    /// A joystick whose pressed buttons are the numbers in its file.
    /// </summary>
    public class Joystick : IDisposable
    {
        private readonly string _file;

        public Joystick(DirectInput directInput, Guid deviceGuid)
        {
            _file = directInput.JoystickFiles[deviceGuid];
        }

        public void Acquire()
        {
        }

        public JoystickState GetCurrentState()
        {
            var state = new JoystickState();
            foreach (string button in File.ReadAllText(_file).Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                state.Buttons[int.Parse(button)] = true;
            return state;
        }

        public void Dispose()
        {
        }
    }

    public class Mouse : IDisposable
    {
        private static readonly MouseButtons[] ButtonOrder =
            { MouseButtons.Left, MouseButtons.Right, MouseButtons.Middle, MouseButtons.XButton1, MouseButtons.XButton2 };

        public Mouse(DirectInput directInput)
        {
        }

        public void Acquire()
        {
        }

        public MouseState GetCurrentState()
        {
            var state = new MouseState();
            MouseButtons pressed = Control.MouseButtons;
            for (int i = 0; i < ButtonOrder.Length; i++)
                state.Buttons[i] = (pressed & ButtonOrder[i]) != 0;
            return state;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// DirectInput keyboard scan codes.
    /// </summary>
    public enum Key
    {
        Unknown = 0, Escape = 1, D1 = 2, D2 = 3, D3 = 4, D4 = 5, D5 = 6, D6 = 7, D7 = 8, D8 = 9, D9 = 10, D0 = 11,
        Minus = 12, Equals = 13, Back = 14, Tab = 15, Q = 16, W = 17, E = 18, R = 19, T = 20, Y = 21, U = 22,
        I = 23, O = 24, P = 25, LeftBracket = 26, RightBracket = 27, Return = 28, LeftControl = 29, A = 30,
        S = 31, D = 32, F = 33, G = 34, H = 35, J = 36, K = 37, L = 38, Semicolon = 39, Apostrophe = 40,
        Grave = 41, LeftShift = 42, Backslash = 43, Z = 44, X = 45, C = 46, V = 47, B = 48, N = 49, M = 50,
        Comma = 51, Period = 52, Slash = 53, RightShift = 54, Multiply = 55, LeftAlt = 56, Space = 57,
        Capital = 58, F1 = 59, F2 = 60, F3 = 61, F4 = 62, F5 = 63, F6 = 64, F7 = 65, F8 = 66, F9 = 67, F10 = 68,
        NumberLock = 69, ScrollLock = 70, NumberPad7 = 71, NumberPad8 = 72, NumberPad9 = 73, Subtract = 74,
        NumberPad4 = 75, NumberPad5 = 76, NumberPad6 = 77, Add = 78, NumberPad1 = 79, NumberPad2 = 80,
        NumberPad3 = 81, NumberPad0 = 82, Decimal = 83, Oem102 = 86, F11 = 87, F12 = 88, F13 = 100, F14 = 101,
        F15 = 102, NumberPadEnter = 156, RightControl = 157, Divide = 181, PrintScreen = 183, RightAlt = 184,
        Pause = 197, Home = 199, Up = 200, PageUp = 201, Left = 203, Right = 205, End = 207, Down = 208,
        PageDown = 209, Insert = 210, Delete = 211, LeftWindowsKey = 219, RightWindowsKey = 220, Applications = 221
    }
}

/*
 * Exercises the input layer against the real Windows keyboard state. Synthetic key events are
 * injected with keybd_event and read back through WindowsHookKeyboard.Update. Button ranges and
 * display names are checked per device type, with names built from an English StringDictionary.
 * KeyboardLedHandler timing is observed only through the Scroll Lock toggle bit, so every LED test
 * depends on the machine-wide Scroll Lock light being off when it starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IrrKlang;
using TorroLor.Common.Localization;
using Vasparittya.Helpers;
using Vasparittya.Input;
using Vasparittya.Input.Devices;
using Vasparittya.Models;
using Xunit;

namespace Vasparittya.Tests
{
    public class InputTests
    {
        /// <summary>
        /// The low bit of GetKeyState is a lock key's toggle state, so this reads whether the
        /// Scroll Lock light is lit, not whether the key is held down.
        /// </summary>
        private static bool ScrollLockOn => (NativeMethods.GetKeyState((int)Keys.Scroll) & 1) != 0;

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test; without it, a
        /// light left on by one test would change another's ScrollLockOn results.
        /// </summary>
        public InputTests()
        {
            KeyboardLedHandler.SetState(KeyboardLedHandler.LEDType.ScrollLock, false);
        }

        [Fact]
        public void HookKeyboardReportsAHeldKeyOnceAndItsRelease()
        {
            using (var keyboard = new WindowsHookKeyboard())
            {
                // Two key-down events for A (virtual key 65) stand in for auto-repeat, and the
                // third event, with flag 2 (key up), releases it.
                NativeMethods.keybd_event((byte)Keys.A, 0, 0, UIntPtr.Zero);
                NativeMethods.keybd_event((byte)Keys.A, 0, 0, UIntPtr.Zero);
                NativeMethods.keybd_event((byte)Keys.A, 0, 2, UIntPtr.Zero);
                // Expecting exactly "65 True" then "65 False" shows that the repeated key-down is
                // reported as a single press.
                Assert.Equal(new[] { "65 True", "65 False" }, keyboard.Update().Select(x => x.Button + " " + x.Pressed));
                // Events are handed out once, so a second Update with no new input returns
                // nothing.
                Assert.Empty(keyboard.Update());
            }
        }

        [Fact]
        public void ButtonsOutsideEachDevicesRangeAreNotValid()
        {
            // Each row samples just inside and just outside a device's range, e.g. mouse buttons 1
            // and 7 pass while 0 and 8 fail.
            Assert.Equal(new[] { false, true, true, false }, new[] { 0, 1, 7, 8 }.Select(DirectInputMouse.IsValidButton));
            Assert.Equal(new[] { true, false }, new[] { 127, 128 }.Select(DirectInputJoystick.IsValidButton));
            Assert.Equal(new[] { false, true, false }, new[] { 0, 254, 255 }.Select(WindowsHookKeyboard.IsValidButton));
            // 0x1000 is the A button (see the name test below); 0x0003 has two bits set and is
            // rejected like the unknown 0x0400.
            Assert.Equal(new[] { true, false, false }, new[] { 0x1000, 0x0400, 0x0003 }.Select(XInputController.IsValidButton));
            // A DirectInput keyboard button can count as valid even though the device type itself
            // is reported as unsupported.
            Assert.True(InputDeviceHelper.IsValidButton(DeviceType.DirectInputKeyboard, 30));
            Assert.False(InputDeviceHelper.IsSupportedDevice(DeviceType.DirectInputKeyboard));
        }

        [Fact]
        public void InputNamesComeFromTheLanguageAndTheBigRedButtonMode()
        {
            var strings = new StringDictionary("en");
            // Builds a RunningProgram with an empty file list only to carry the device type, index
            // and button into GetInputName; no call here passes bigRedButtonMode as true.
            string Name(DeviceType deviceType, int index, int button, bool bigRedButtonMode = false) =>
                InputDeviceHelper.GetInputName(strings, new RunningProgram(new ISoundEngine(), new ProgramInfo { Files = new List<SoundFileInfo>() })
                { DeviceType = deviceType, DeviceIndex = index, Button = button }, bigRedButtonMode);

            Assert.Equal("Keyboard: F13", Name(DeviceType.WindowsHookKeyboard, 0, (int)Keys.F13));
            Assert.Equal("Keyboard: Space", Name(DeviceType.WindowsHookKeyboard, 0, (int)Keys.Space));
            Assert.Equal("Mouse: middle button", Name(DeviceType.DirectInputMouse, 0, 2));
            // Both the device index and the button are shown one-based: index 0 becomes "#1" and
            // button 2 becomes "Button 3", while the mouse at the previous line names button 2 as
            // the middle one.
            Assert.Equal("Joystick #1: Button 3", Name(DeviceType.DirectInputJoystick, 0, 2));
            Assert.Equal("Xbox #2: D-pad up", Name(DeviceType.XInputController, 1, 0x0001));
            Assert.Equal("Xbox #1: A", Name(DeviceType.XInputController, 0, 0x1000));
        }

        [Fact]
        public void FlashLightsTheLedForItsDuration()
        {
            // FlashDuration is read here as milliseconds against Update's seconds: the updates add
            // up to 50 ms and 150 ms (still lit), then 250 ms, past the 200 ms duration, when the
            // light goes out.
            var led = new KeyboardLedHandler { FlashDuration = 200 };
            led.Flash();
            led.Update(0.05);
            Assert.True(ScrollLockOn);
            led.Update(0.1);
            Assert.True(ScrollLockOn);
            led.Update(0.1);
            Assert.False(ScrollLockOn);
        }

        [Fact]
        public void BindingBlinksTheLedUntilItEnds()
        {
            // With a 100 ms period the light toggles each period: on at 50 ms, off at 150 ms, on
            // again at 250 ms, and the first Update after IsBinding is cleared turns it off.
            var led = new KeyboardLedHandler { FlashDuration = 100, IsBinding = true };
            var states = new List<bool>();
            foreach (double seconds in new[] { 0.05, 0.1, 0.1 })
            {
                led.Update(seconds);
                states.Add(ScrollLockOn);
            }
            led.IsBinding = false;
            led.Update(0.01);
            states.Add(ScrollLockOn);
            Assert.Equal(new[] { true, false, true, false }, states);
        }

        [Fact]
        public void DisabledLedStaysOff()
        {
            // With Enabled false, neither a flash nor binding mode may light the LED.
            var led = new KeyboardLedHandler { Enabled = false };
            led.Flash();
            led.Update(0.01);
            led.IsBinding = true;
            led.Update(0.01);
            Assert.False(ScrollLockOn);
        }

        [Fact]
        public void SetStatePressesTheLockKeyOnlyWhenItsLightDiffers()
        {
            using (var keyboard = new WindowsHookKeyboard())
            {
                // The second call finds the light already on, so the hook sees only one Scroll
                // Lock (key 145) press and release.
                KeyboardLedHandler.SetState(KeyboardLedHandler.LEDType.ScrollLock, true);
                KeyboardLedHandler.SetState(KeyboardLedHandler.LEDType.ScrollLock, true);
                Assert.True(ScrollLockOn);
                Assert.Equal(new[] { "145 True", "145 False" }, keyboard.Update().Select(x => x.Button + " " + x.Pressed));
            }
        }
    }
}

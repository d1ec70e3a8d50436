using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using IrrKlang;
using TorroLor.Common;
using Vasparittya.Forms;
using Vasparittya.Helpers;
using Vasparittya.Input;
using Vasparittya.Input.Devices;
using Vasparittya.Models;
using Vasparittya.Properties;
using Vasparittya.UserControls;
using Vasparittya.Utils;
using Xunit;

namespace Vasparittya.Tests
{
    /// <summary>
    /// The main window as the program starts it, with the keyboard hook fed through the Win32 stand-in.
    /// </summary>
    public class FormMainTests : IDisposable
    {
        private static readonly string SettingsFile = Path.Combine(Application.StartupPath, "settings.xml");
        private readonly GenericManager _manager = new GenericManager("en", "hu");
        private readonly WindowsHookKeyboard _keyboard = new WindowsHookKeyboard();
        // Polled last in each tick, so a tick has read every other device once it counts one more poll.
        private readonly ScriptedDevice _ticks = new ScriptedDevice(DeviceType.Undefined);
        private readonly IReadOnlyList<ProgramInfo> _programs;
        private readonly string _userLanguage;

        public FormMainTests()
        {
            File.Delete(SettingsFile);
            _userLanguage = _manager.Strings.LanguageCode;
            _manager.ChangeLanguage("en");
            string folder = TestHelper.NewFolder();
            TestHelper.AddLibrary(folder, "Beep", "<program/>", 1, "a.wav");
            TestHelper.AddLibrary(folder, "Rain", "<program continuous='true' analog='false'/>", 1, "a.wav");
            TestHelper.AddLibrary(folder, "Hum", "<program continuous='true'/>", 1, "a.wav");
            _programs = ProgramHelper.LoadLibraries(_manager.Strings, folder);
        }

        public void Dispose()
        {
            _keyboard.Dispose();
            _manager.ChangeLanguage(_userLanguage);
            File.Delete(SettingsFile);
        }

        private FormMain Start(params InputDevice[] otherDevices) => Start(new ISoundEngine(), otherDevices);

        private FormMain Start(ISoundEngine soundEngine, params InputDevice[] otherDevices)
        {
            var form = new FormMain(soundEngine, new GenericManager("en", "hu") { AppIcon = Resources.Vasparittya_icon830_b }, new InputDevice[] { _keyboard }.Concat(otherDevices).Append(_ticks).ToList(), _programs);
            form.Show();
            WaitForTick();
            return form;
        }

        private void WaitForTick()
        {
            int polls = _ticks.Polls;
            TestHelper.PumpUntil(() => _ticks.Polls > polls);
        }

        private void PressKey(params Keys[] keys)
        {
            foreach (Keys key in keys)
                NativeMethods.keybd_event((byte)key, 0, 0, UIntPtr.Zero);
            foreach (Keys key in keys)
                NativeMethods.keybd_event((byte)key, 0, 2, UIntPtr.Zero);
            WaitForTick();
        }

        private static Button BindButton(ProgramControl row) => TestHelper.FindAll<Button>(row)[1];

        /// <summary>
        /// A mouse click: the row's buttons can't be selected, so PerformClick does nothing.
        /// </summary>
        private static void Click(Button button) =>
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });

        private static void SaveRows(string rows, bool bigRedButtonMode = false, string otherSettings = "")
        {
            File.WriteAllText(SettingsFile, $"<settings>{otherSettings}<big_red_button_mode enabled='{bigRedButtonMode.ToString().ToLower()}'/><active_programs>{rows}</active_programs></settings>");
        }

        private static ToolStripMenuItem LedMenu(FormMain form) => (ToolStripMenuItem)TestHelper.FindAll<MenuStrip>(form).Single().Items[0];

        private static ToolStripMenuItem LedEnabledItem(FormMain form) => (ToolStripMenuItem)LedMenu(form).DropDownItems[0];

        [Fact]
        public void StartShowsTheMenusTheVolumeBarAndOneEmptyRow()
        {
            using (FormMain form = Start())
            {
                var menu = TestHelper.FindAll<MenuStrip>(form).Single();
                Assert.Equal(new[] { "LED control", "Open manual", "About", "Language" }, menu.Items.Cast<ToolStripItem>().Select(x => x.Text));
                Assert.Equal(100, TestHelper.FindAll<TrackBar>(form).Single().Value);
                ProgramControl row = TestHelper.FindAll<ProgramControl>(form).Single();
                Assert.Equal("Not bound", BindButton(row).Text);
            }
        }

        [Fact]
        public void BoundKeyPlaysItsRowAndTheRowsComeBackAfterARestart()
        {
            SaveRows("<program folder='Beep' device='WindowsHookKeyboard' index='0' button='65'/>");
            using (var output = new TestHelper.ConsoleCapture())
            using (FormMain form = Start())
            {
                Assert.Equal(2, TestHelper.FindAll<ProgramControl>(form).Count);
                PressKey(Keys.A);
                Assert.Equal(1, output.Count("irrKlang: start"));
                form.Close();
            }

            using (FormMain form = Start())
            {
                List<ProgramControl> rows = TestHelper.FindAll<ProgramControl>(form);
                Assert.Equal(2, rows.Count);
                Assert.Contains(rows, x => BindButton(x).Text == "Keyboard: A");
            }
        }

        [Fact]
        public void BindingTakesTheNextKeyAndTheLeftMouseButtonKeepsTheOldBinding()
        {
            SaveRows("<program folder='Beep'/>");
            var mouse = new ScriptedDevice(DeviceType.DirectInputMouse);
            using (FormMain form = Start(mouse))
            {
                ProgramControl row = TestHelper.FindAll<ProgramControl>(form).Single(x => BindButton(x).Enabled);
                Click(BindButton(row));
                Assert.Equal("Press an input...", BindButton(row).Text);
                PressKey(Keys.B);
                Assert.Equal("Keyboard: B", BindButton(row).Text);

                Click(BindButton(row));
                mouse.Events.Add(new ButtonEventDetails(mouse, 0, true));
                WaitForTick();
                Assert.Equal("Keyboard: B", BindButton(row).Text);
            }
        }

        [Fact]
        public void DeletingARowStopsItAndRenumbersTheRest()
        {
            SaveRows("<program folder='Rain' device='WindowsHookKeyboard' index='0' button='82'/><program folder='Beep'/>");
            using (var output = new TestHelper.ConsoleCapture())
            using (FormMain form = Start())
            {
                PressKey(Keys.R);
                ProgramControl first = TestHelper.FindAll<ProgramControl>(form).Single(x => BindButton(x).Text == "Keyboard: R");
                Click(TestHelper.FindAll<Button>(first)[2]);
                Assert.Equal(1, output.Count("irrKlang: stop"));
                List<ProgramControl> rows = TestHelper.FindAll<ProgramControl>(form);
                Assert.Equal(new[] { "1.", "2." }, rows.Select(x => TestHelper.FindAll<Label>(x).Single().Text).OrderBy(x => x));
            }
        }

        [Fact]
        public void LanguageChangeRelabelsTheWindowAndIsKeptForTheNextStart()
        {
            using (var form = new FormMain(new ISoundEngine(), _manager, new[] { _keyboard }, _programs))
            {
                _manager.ChangeLanguage("hu");
                Assert.Equal("LED-vezérlés", LedMenu(form).Text);
                Assert.Equal("Nincs hozzárendelve", BindButton(TestHelper.FindAll<ProgramControl>(form).Single()).Text);
            }
            Assert.Equal("hu", new GenericManager("en", "hu").Strings.LanguageCode);
        }

        [Fact]
        public void BigRedButtonModeNamesTheF13Binding()
        {
            SaveRows("<program folder='Beep' device='WindowsHookKeyboard' index='0' button='124'/>", true);
            using (FormMain form = Start())
                Assert.Contains(TestHelper.FindAll<ProgramControl>(form), x => BindButton(x).Text == "Big red button: single press");
        }

        [Fact]
        public void ChoosingALibraryFillsTheRowAndAddsAnEmptyRowBelow()
        {
            using (FormMain form = Start())
            {
                ProgramControl row = TestHelper.FindAll<ProgramControl>(form).Single();
                Button programButton = TestHelper.FindAll<Button>(row)[0];
                Click(programButton);
                var menu = (ContextMenuStrip)typeof(ProgramControl).GetField("_programMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(row);
                menu.Items.Cast<ToolStripItem>().Single(x => x.Text == "Rain").PerformClick();

                Assert.Equal("Rain", programButton.Text);
                Assert.True(BindButton(row).Enabled);
                ProgramControl newRow = TestHelper.FindAll<ProgramControl>(form).Single(x => x != row);
                Assert.Equal("2.", TestHelper.FindAll<Label>(newRow).Single().Text);
                Assert.Equal("Choose a library...", TestHelper.FindAll<Button>(newRow)[0].Text);
            }
        }

        [Fact]
        public void MovingTheVolumeBarSetsTheEngineVolumeAndTheLabelAndIsSaved()
        {
            var soundEngine = new ISoundEngine();
            using (FormMain form = Start(soundEngine))
            {
                TrackBar bar = TestHelper.FindAll<TrackBar>(form).Single();
                bar.Value = 50;
                typeof(TrackBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bar, new object[] { EventArgs.Empty });

                Assert.Equal((float)SoundMath.LinearToLogarithmic(0.5), soundEngine.SoundVolume);
                Assert.Contains(TestHelper.FindAll<Label>(form), x => x.Text == "Volume\n50%");
                form.Close();
            }
            Assert.Equal("50", XElement.Load(SettingsFile).Element("volume").Value);
        }

        [Fact]
        public void SettingsAreRestoredWithinTheirLimitsAtTheStart()
        {
            SaveRows("", otherSettings: "<volume>1</volume><window_size width='1000' height='200'/><led_control enabled='false' timeout='5'/>");
            var soundEngine = new ISoundEngine();
            using (FormMain form = Start(soundEngine))
            {
                Assert.Equal(new Size(800, 300), form.ClientSize);
                Assert.Equal(5, TestHelper.FindAll<TrackBar>(form).Single().Value);
                Assert.Equal((float)SoundMath.LinearToLogarithmic(0.05), soundEngine.SoundVolume);
                Assert.False(LedEnabledItem(form).Checked);
                Assert.Equal("Timeout: 10 ms", LedMenu(form).DropDownItems[1].Text);
            }
        }

        [Fact]
        public void LedControlSwitchedOffInItsMenuLightsNothingReleasesScrollLockAndIsSaved()
        {
            KeyboardLedHandler.SetState(KeyboardLedHandler.LEDType.ScrollLock, false);
            SaveRows("<program folder='Beep' device='WindowsHookKeyboard' index='0' button='65'/><program folder='Hum' device='WindowsHookKeyboard' index='0' button='145'/>");
            using (var output = new TestHelper.ConsoleCapture())
            using (FormMain form = Start())
            {
                PressKey(Keys.A);
                Assert.Equal(1, output.Count("keyboard LED: ScrollLock on"));
                TestHelper.PumpUntil(() => output.Count("keyboard LED: ScrollLock off") == 1);
                WaitForTick();

                LedEnabledItem(form).PerformClick();
                PressKey(Keys.A);
                Assert.Equal(2, output.Count("irrKlang: start"));
                Assert.Equal(1, output.Count("keyboard LED: ScrollLock on"));

                // Scroll Lock, tapped and then held, plays the row bound to it; switching the
                // control on and off again releases it.
                PressKey(Keys.Scroll);
                Assert.Equal(1, output.Count("irrKlang: pause"));
                NativeMethods.keybd_event((byte)Keys.Scroll, 0, 0, UIntPtr.Zero);
                WaitForTick();
                LedEnabledItem(form).PerformClick();
                LedEnabledItem(form).PerformClick();
                WaitForTick();
                Assert.Equal(2, output.Count("irrKlang: pause"));
                NativeMethods.keybd_event((byte)Keys.Scroll, 0, 2, UIntPtr.Zero);
                form.Close();
            }
            Assert.Equal("false", XElement.Load(SettingsFile).Element("led_control").Attribute("enabled").Value);
        }

        [Fact]
        public void ScrollLockIsLeftToTheLedControlWhileItIsOnAndAltGrBindsRightAlt()
        {
            KeyboardLedHandler.SetState(KeyboardLedHandler.LEDType.ScrollLock, false);
            SaveRows("<program folder='Beep' device='WindowsHookKeyboard' index='0' button='145'/><program folder='Rain'/>");
            using (var output = new TestHelper.ConsoleCapture())
            using (FormMain form = Start())
            {
                PressKey(Keys.Scroll);
                Assert.Equal(0, output.Count("irrKlang: start"));
                ProgramControl row = TestHelper.FindAll<ProgramControl>(form).Single(x => BindButton(x).Text == "Not bound" && BindButton(x).Enabled);
                Click(BindButton(row));
                PressKey(Keys.Scroll);
                PressKey(Keys.LControlKey, Keys.RMenu);
                Assert.Equal("Keyboard: Right Alt (AltGr)", BindButton(row).Text);

                LedEnabledItem(form).PerformClick();
                WaitForTick();
                Click(BindButton(row));
                PressKey(Keys.Scroll);
                Assert.Equal("Keyboard: Scroll Lock", BindButton(row).Text);
            }
        }

        [Fact]
        public void JoystickAndXboxButtonsBindRowsAndPlayThem()
        {
            string joysticks = TestHelper.NewFolder(), xboxControllers = TestHelper.NewFolder();
            string joystickFile = Path.Combine(joysticks, "pad"), xboxFile = Path.Combine(xboxControllers, "0");
            File.WriteAllText(joystickFile, "");
            File.WriteAllText(xboxFile, "");
            Environment.SetEnvironmentVariable("DIRECTINPUT_JOYSTICKS", joysticks);
            Environment.SetEnvironmentVariable("XINPUT_CONTROLLERS", xboxControllers);
            List<InputDevice> devices = Program.CreateInputDevices();
            try
            {
                SaveRows("<program folder='Beep'/><program folder='Beep'/>");
                using (var output = new TestHelper.ConsoleCapture())
                using (FormMain form = Start(devices.ToArray()))
                {
                    List<ProgramControl> rows = TestHelper.FindAll<ProgramControl>(form).Where(x => BindButton(x).Enabled).ToList();
                    foreach (var (row, file, state, name) in new[] { (rows[0], joystickFile, "3", "Joystick #1: Button 4"), (rows[1], xboxFile, "1000", "Xbox #1: A") })
                    {
                        Click(BindButton(row));
                        File.WriteAllText(file, state);
                        WaitForTick();
                        Assert.Equal(name, BindButton(row).Text);
                        File.WriteAllText(file, "");
                        WaitForTick();
                    }

                    File.WriteAllText(joystickFile, "3");
                    WaitForTick();
                    File.WriteAllText(xboxFile, "1000");
                    WaitForTick();
                    Assert.Equal(2, output.Count("irrKlang: start"));
                }
            }
            finally
            {
                foreach (IDisposable device in devices.OfType<IDisposable>())
                    device.Dispose();
                Environment.SetEnvironmentVariable("DIRECTINPUT_JOYSTICKS", null);
                Environment.SetEnvironmentVariable("XINPUT_CONTROLLERS", null);
            }
        }

        [Fact]
        public void OpenManualWritesEachLanguagesManualBesideTheProgram()
        {
            foreach (string language in new[] { "en", "hu" })
            {
                _manager.ChangeLanguage(language);
                string fileName = Path.Combine(Application.StartupPath, _manager.Strings["gOpenManualFileName"]);
                File.Delete(fileName);
                try
                {
                    Assert.True(ResourceHelper.ExtractToFile("Vasparittya.Resources.manual_" + _manager.Strings.LanguageCode.ToLower() + ".html", fileName));
                    Assert.Contains($"<html lang=\"{language}\">", File.ReadAllText(fileName));
                }
                finally
                {
                    File.Delete(fileName);
                }
            }
        }

        [Fact]
        public void AboutShowsTheTitleTheVersionTheIconAndTheLogoAndLanguageHasItsIcon()
        {
            using (FormMain form = Start())
            {
                MenuStrip menu = TestHelper.FindAll<MenuStrip>(form).Single();
                Assert.Equal(new Size(24, 24), menu.Items[3].Image.Size);

                List<string> texts = null;
                List<Image> images = null;
                var timer = new Timer { Interval = 1 };
                // Runs inside the modal dialog's message loop.
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    Form about = Application.OpenForms.Cast<Form>().Last();
                    texts = TestHelper.FindAll<Label>(about).Select(x => x.Text).ToList();
                    images = TestHelper.FindAll<PictureBox>(about).Select(x => x.Image).ToList();
                    TestHelper.FindAll<Button>(about).Single().PerformClick();
                };
                timer.Start();
                menu.Items[2].PerformClick();

                Assert.Contains("Vasparittya", texts);
                Assert.Contains("Version 1.3.1.0", texts);
                Assert.Equal(new[] { new Size(48, 48), new Size(48, 48) }, images.Select(x => x.Size));
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), x => x.Text == "About");
            }
        }

        private class ScriptedDevice : InputDevice
        {
            public ScriptedDevice(DeviceType deviceType) : base(0)
            {
                DeviceType = deviceType;
            }

            public List<ButtonEventDetails> Events { get; } = new List<ButtonEventDetails>();

            public int Polls { get; private set; }

            public override DeviceType DeviceType { get; }

            public override IEnumerable<ButtonEventDetails> Update()
            {
                Polls++;
                var events = Events.ToList();
                Events.Clear();
                return events;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IrrKlang;
using SharpDX.DirectInput;
using TorroLor.Common;
using Vasparittya.Forms;
using Vasparittya.Helpers;
using Vasparittya.Input;
using Vasparittya.Input.Devices;
using Vasparittya.Models;
using Vasparittya.UserControls;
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
            _programs = ProgramHelper.LoadLibraries(_manager.Strings, folder);
        }

        public void Dispose()
        {
            _keyboard.Dispose();
            _manager.ChangeLanguage(_userLanguage);
            File.Delete(SettingsFile);
        }

        private FormMain Start(params InputDevice[] otherDevices)
        {
            var form = new FormMain(new ISoundEngine(), new GenericManager("en", "hu"), new InputDevice[] { _keyboard }.Concat(otherDevices).ToList(), _programs);
            form.Show();
            TestHelper.Pump(50);
            return form;
        }

        private static void PressKey(Keys key)
        {
            NativeMethods.keybd_event((byte)key, 0, 0, UIntPtr.Zero);
            NativeMethods.keybd_event((byte)key, 0, 2, UIntPtr.Zero);
            TestHelper.Pump(150);
        }

        private static Button BindButton(ProgramControl row) => TestHelper.FindAll<Button>(row)[1];

        /// <summary>
        /// A mouse click: the row's buttons can't be selected, so PerformClick does nothing.
        /// </summary>
        private static void Click(Button button) =>
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });

        private static void SaveRows(string rows, bool bigRedButtonMode = false)
        {
            File.WriteAllText(SettingsFile, $"<settings><big_red_button_mode enabled='{bigRedButtonMode.ToString().ToLower()}'/><active_programs>{rows}</active_programs></settings>");
        }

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
            var mouse = new ScriptedMouse();
            using (FormMain form = Start(mouse))
            {
                ProgramControl row = TestHelper.FindAll<ProgramControl>(form).Single(x => BindButton(x).Enabled);
                Click(BindButton(row));
                Assert.Equal("Press an input...", BindButton(row).Text);
                PressKey(Keys.B);
                Assert.Equal("Keyboard: B", BindButton(row).Text);

                Click(BindButton(row));
                mouse.Events.Add(new ButtonEventDetails(mouse, 0, true));
                TestHelper.Pump(150);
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
                Assert.Equal("LED-vezérlés", TestHelper.FindAll<MenuStrip>(form).Single().Items[0].Text);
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

        private class ScriptedMouse : InputDevice
        {
            public ScriptedMouse() : base(0)
            {
            }

            public List<ButtonEventDetails> Events { get; } = new List<ButtonEventDetails>();

            public override DeviceType DeviceType => DeviceType.DirectInputMouse;

            public override IEnumerable<ButtonEventDetails> Update()
            {
                var events = Events.ToList();
                Events.Clear();
                return events;
            }
        }
    }
}

/*
 * Main window that hosts a list of ProgramControl rows in ProgramsPanel, a master volume slider
 * and the LED menu, and keeps them in step with settings.xml. The constructor builds the designer
 * controls, applies localization, loads settings (which creates the rows) and only then starts a
 * 33 ms timer. On each tick MainLoop collects button events from every input device. It routes
 * them either to the single row being bound (_controlUnderBinding) or to every row, then advances
 * the shared KeyboardLedHandler. Settings are written back when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using IrrKlang;
using Vasparittya.Dialogs;
using Vasparittya.Extensions;
using Vasparittya.Input;
using Vasparittya.Helpers;
using Vasparittya.Models;
using Vasparittya.Properties;
using Vasparittya.UserControls;
using Vasparittya.Utils;
using TorroLor.Common;

namespace Vasparittya.Forms
{
    public partial class FormMain : Form
    {
        protected override void WndProc(ref Message m) // keep last keyboard (HOOK) focus when application regains focus
        {
            const int WM_MOUSEACTIVATE = 0x0210;
            // Activate is called before base.WndProc, so the form is already active when the
            // default handler sees the message; nothing extra happens while the form is focused.
            if (!Focused && m.Msg == WM_MOUSEACTIVATE)
                Activate();
            base.WndProc(ref m);
        }

        //---- CONST ---------------------------------
        private const string AppTitle = "Vasparittya";
        /// <summary>
        /// Each row is 23 + 4 = 27 pixels tall; the constructor reuses this sum as the scroll step,
        /// so one small scroll moves exactly one row.
        /// </summary>
        private const int ProgramButtonHeight = 23;
        private const int ProgramButtonPadding = 4;

        //---- READONLY ------------------------------
        private readonly List<ProgramControl> _programControlList = new List<ProgramControl>();
        private readonly GenericManager _manager;
        private readonly ISoundEngine _soundEngine;
        /// <summary>
        /// One handler instance is shared with every ProgramControl and driven by MainLoop, so LED
        /// state and flash timing are common to all rows.
        /// </summary>
        private readonly KeyboardLedHandler _keyboardLed;
        private readonly IReadOnlyList<InputDevice> _inputDevices;
        private readonly IReadOnlyList<ProgramInfo> _programList;
        private readonly string SettingsFilePath = Path.Combine(Application.StartupPath, "settings.xml");
        private readonly Size DefaultWindowSize = new Size(600, 400);
        /// <summary>
        /// Measures real time between timer ticks. On the first tick it has never run, so the first
        /// delta is 0.
        /// </summary>
        private readonly Stopwatch _stopwatch = new Stopwatch();

        //---- PRIVATE -------------------------------
        private ProgramControl _controlUnderBinding = null;
        /// <summary>
        /// Set when the LED feature is switched off and consumed once by the next MainLoop, which
        /// injects a synthetic Scroll Lock release.
        /// </summary>
        private bool _issueScrollLockRelease = false;
        /// <summary>
        /// Read only in LoadSettings and handed to each ProgramControl when it is constructed, so
        /// it must be set before any row is created.
        /// </summary>
        private bool _bigRedButtonMode;

        //---- CONSTRUCTOR ---------------------------
        public FormMain(ISoundEngine soundEngine, GenericManager manager, IReadOnlyList<InputDevice> inputDevices, IReadOnlyList<ProgramInfo> programList)
        {
            _manager = manager ?? throw new ArgumentNullException();
            _soundEngine = soundEngine ?? throw new ArgumentNullException();
            _inputDevices = inputDevices ?? throw new ArgumentNullException();
            _programList = programList ?? throw new ArgumentNullException();
            _keyboardLed = new KeyboardLedHandler();

            // Must run before any designer control is touched below.
            InitializeComponent();
            Icon = Resources.Vasparittya_icon830_b;
            ControlHelper.DisableTabStop(this);
            ControlHelper.DisableKeyboardInputs(MasterVolumeBar);
            KeyDown += This_KeyDown;

            Version version = AssemblyName.GetAssemblyName(Assembly.GetExecutingAssembly().Location).Version;
            CopyrightTssLabel.Text = $"{AppTitle} v{version.Major}.{version.Minor}";
            OpenWebsiteTssLabel.Text = "torrolor.hu";
            ProgramsPanel.SetAutoScrollMargin(0, 10); // make it have at least a little padding at the bottom
            ProgramsPanel.VerticalScroll.SmallChange = ProgramButtonHeight + ProgramButtonPadding;
            // With SmallChange 27, LargeChange is 108, i.e. four rows per page scroll.
            ProgramsPanel.VerticalScroll.LargeChange = ProgramsPanel.VerticalScroll.SmallChange * 4;

            manager.AddCommonMenuItems(TopMenuStrip, false);
            manager.LanguageChanged += (sender, e) => UpdateLocalization();
            // Called once now and again on every language change; it also pushes the slider's
            // current value (the designer default 100 here) to the sound engine.
            UpdateLocalization();

            // LoadSettings accepts a null root and falls back to defaults for every setting.
            XElement xRoot = XmlHelper.TryLoadDocumentRoot(SettingsFilePath);
            LoadSettings(xRoot);
            // Overrides the designer's 1000 ms interval; enabling the timer last means MainLoop
            // never runs before the rows and LED settings exist.
            MainTimer.Interval = 33; //30FPS
            MainTimer.Enabled = true;
        }

        private void LoadSettings(XElement xRoot)
        {
            // A missing led_control element leaves the handler's own defaults in place, but the
            // menu check and text are still synced below.
            XElement xLedControl = xRoot?.Element("led_control");
            if (xLedControl != null)
            {
                // The timeout is clamped to 10..60000 ms, e.g. 5 becomes 10 and 90000 becomes
                // 60000.
                _keyboardLed.FlashDuration = xLedControl.IntAttribute("timeout", _keyboardLed.FlashDuration).Clamp(10, 60000);
                _keyboardLed.Enabled = xLedControl.BoolAttribute("enabled", _keyboardLed.Enabled);
            }
            LedEnabledTsmi.Checked = _keyboardLed.Enabled;
            UpdateLedTimeoutString();

            _bigRedButtonMode = xRoot?.Element("big_red_button_mode")?.BoolAttribute("enabled", false) ?? false;

            Size newWindow = xRoot != null
                ? xRoot.SizeElement("window_size", DefaultWindowSize)
                : DefaultWindowSize;
            // A saved 1000x200 size becomes 800x300 with the form's 500x300 minimum and 800x4096
            // maximum.
            ClientSize = new Size(newWindow.Width.Clamp(MinimumSize.Width, MaximumSize.Width), newWindow.Height.Clamp(MinimumSize.Height, MaximumSize.Height));

            // Creates the first empty row. Each saved entry is then loaded into whichever row is
            // last at that moment, so if loading a program raises FirstProgramSet, the freshly
            // appended row receives the next entry.
            AddProgramControlEvent(null, null);
            XElement xActivePrograms = xRoot?.Element("active_programs");
            if (xActivePrograms != null)
            {
                foreach (XElement xActiveProgram in xActivePrograms.Nodes().OfType<XElement>())
                    _programControlList.Last().LoadProgramAndBindFromXml(_inputDevices, xActiveProgram);
            }

            // Clamped to the slider's 5..100 range, so a saved 0 loads as 5.
            MasterVolumeBar.Value = xRoot != null
                ? xRoot.IntElement("volume", 100).Clamp(MasterVolumeBar.Minimum, MasterVolumeBar.Maximum)
                : 100;
            // Assigning Value in code does not raise Scroll, so the engine volume and label are
            // updated explicitly.
            SetMasterVolume(MasterVolumeBar.Value);
        }

        private void SaveSettings()
        {
            try
            {
                // Rows whose Serialize returns null are left out of active_programs, so they are
                // not recreated on the next load.
                XElement xRoot = new XElement("settings",
                    new XElement("volume", MasterVolumeBar.Value),
                    new XElement("window_size",
                        new XAttribute("width", ClientSize.Width),
                        new XAttribute("height", ClientSize.Height)
                    ),
                    new XElement("led_control",
                        new XAttribute("enabled", _keyboardLed.Enabled.ToString().ToLower()),
                        new XAttribute("timeout", _keyboardLed.FlashDuration)
                    ),
                    new XElement("big_red_button_mode",
                            new XAttribute("enabled", _bigRedButtonMode.ToString().ToLower())
                        ),
                    new XElement("active_programs",
                        _programControlList.Select(x => x.Serialize()).Where(x => x != null)
                    )
                );
                xRoot.Save(SettingsFilePath);
            }
            catch (Exception e)
            {
                // A failed write is reported but not rethrown, so the form still closes.
                _manager.Strings.MessageBox("gSettingSaveError", "gAppTitle", MessageBoxButtons.OK, MessageBoxIcon.Error, e.Message);
            }
        }

        private void UpdateLocalization()
        {
            MasterVolumeBar_Scroll(null, null);
            LedControlTsm.Text = _manager.Strings["gmLedMenu"];
            LedEnabledTsmi.Text = _manager.Strings["gmLedEnabled"];
            OpenManualTsm.Text = _manager.Strings["gOpenManualLabel"];
            UpdateLedTimeoutString();
            foreach (ProgramControl programControl in _programControlList)
                programControl.UpdateLocalization();
        }

        private void AddProgramControlEvent(object sender, EventArgs e)
        {
            // ProgramsPanel contains only rows, so the index is 1-based: the first row gets 1, the
            // next 2.
            var newProgram = new ProgramControl(_manager, _soundEngine, _keyboardLed, _programList, _bigRedButtonMode, ProgramsPanel.Controls.Count + 1)
            {
                Dock = DockStyle.Top,
                Height = ProgramButtonHeight + ProgramButtonPadding,
                Padding = new Padding(0, 0, 0, ProgramButtonPadding)
            };
            ProgramsPanel.Controls.Add(newProgram);
            // Top-docked controls stack by z-order; moving the new row to the front places it
            // below all existing rows.
            newProgram.BringToFront();

            _programControlList.Add(newProgram);
            // Filling a row raises FirstProgramSet, which calls this method again and appends
            // another row.
            newProgram.FirstProgramSet += AddProgramControlEvent;
            newProgram.BindingStarted += StartBindingProgramControl;
            newProgram.DeleteRequest += DeleteProgramControlEvent;
        }

        private void DeleteProgramControlEvent(object sender, EventArgs e)
        {
            var programControl = sender as ProgramControl;
            ProgramsPanel.Controls.Remove(programControl);
            _programControlList.Remove(programControl);
            // Handlers are detached before Dispose so the form keeps no references to the removed
            // row.
            programControl.FirstProgramSet -= AddProgramControlEvent;
            programControl.BindingStarted -= StartBindingProgramControl;
            programControl.DeleteRequest -= DeleteProgramControlEvent;
            programControl.Dispose();

            // Remaining rows are renumbered in list order, e.g. deleting row 2 of 4 gives the
            // others 1, 2, 3.
            int index = 1;
            foreach (ProgramControl remainingControl in _programControlList)
                remainingControl.UpdateIndex(index++);
        }

        private void StartBindingProgramControl(object sender, EventArgs e)
        {
            // Only one row may be binding at a time; a second request while one is pending throws.
            if (_controlUnderBinding != null)
                throw new InvalidOperationException();
            _controlUnderBinding = (ProgramControl)sender;
            _keyboardLed.IsBinding = true;
            SetProgramControlsEnabled(false, sender);
        }

        private void SetProgramControlsEnabled(bool enabled, object excludedControl)
        {
            foreach (ProgramControl programControl in _programControlList)
            {
                if (programControl != excludedControl)
                    programControl.IsEnabled = enabled;
            }
        }

        private void MainTimer_Tick(object sender, EventArgs e)
        {
            _stopwatch.Stop();
            // Elapsed time in seconds; at the 33 ms interval this is roughly 0.033 per tick.
            double timeDelta = (double)_stopwatch.ElapsedTicks / Stopwatch.Frequency;
            _stopwatch.Restart();
            MainLoop(timeDelta);
        }

        private void MainLoop(double delta)
        {
            // Each device's Update is called exactly once per tick, and events keep device order,
            // which the AltGr check below depends on.
            List<ButtonEventDetails> buttonEvents = _inputDevices.SelectMany(x => x.Update()).ToList();
            if (_keyboardLed.Enabled)
            {
                //to avoid "Scroll Lock" button problem
                //remove "Scroll Lock" button presses from buttonEvents, that come from the "Windows Hook" device
                buttonEvents.RemoveAll(x => x.Device.DeviceType == DeviceType.WindowsHookKeyboard && x.Button == (int)Keys.Scroll);
            }

            // The release is added after the Scroll Lock filter above, so it reaches the rows even
            // while the LED feature would otherwise strip it.
            if (_issueScrollLockRelease)
            {
                _issueScrollLockRelease = false;
                InputDevice device = _inputDevices.First(x => x.DeviceType == DeviceType.WindowsHookKeyboard);
                buttonEvents.Add(new ButtonEventDetails(device, (int)Keys.Scroll, false)); //Scroll Lock off
            }

            // While binding, no row processes events or updates its volume; releases are ignored
            // and binding waits across ticks until some press arrives.
            if (_controlUnderBinding != null)
            {
                ButtonEventDetails bindingEvent = buttonEvents.FirstOrDefault(x => x.Pressed);
                if (bindingEvent != null)
                {
                    // AltGr arrives as left Control followed by right Alt in the same batch, so
                    // the later press replaces the Control press.
                    if (bindingEvent.Device.DeviceType == DeviceType.WindowsHookKeyboard && bindingEvent.Button == (int)Keys.LControlKey)
                    {
                        //if "left control" is followed by "right alt" (AltGr), bind "right alt" instead
                        ButtonEventDetails nextPressEvent = buttonEvents.Skip(buttonEvents.IndexOf(bindingEvent) + 1).FirstOrDefault(x => x.Pressed);
                        if (nextPressEvent != null && nextPressEvent.Device.DeviceType == DeviceType.WindowsHookKeyboard && nextPressEvent.Button == (int)Keys.RMenu)
                            bindingEvent = nextPressEvent;
                    }
                    // Binding is finished by re-enabling the other rows and clearing the LED
                    // binding flag before the field is reset.
                    _controlUnderBinding.BindInput(bindingEvent);
                    SetProgramControlsEnabled(true, _controlUnderBinding);
                    _keyboardLed.IsBinding = false;
                    _controlUnderBinding = null;
                }
            }
            else
                foreach (ProgramControl programControl in _programControlList)
                {
                    programControl.ProcessButtonEvents(buttonEvents);
                    programControl.UpdateVolume(delta);
                }

            // Runs every tick, including while binding.
            _keyboardLed.Update(delta);
        }

        private void UpdateLedTimeoutString()
        {
            LedTimeoutTsmi.Text = _manager.Strings.Get("gmLedTimeout", _keyboardLed.FlashDuration);
        }

        private void SetMasterVolume(int volume)
        {
            // The 0..100 slider value is scaled to 0..1 and mapped logarithmically, e.g. 50
            // becomes 0.5 before the mapping.
            _soundEngine.SoundVolume = (float)SoundMath.LinearToLogarithmic(volume / 100.0);
            lblVolume.Text = $"{_manager.Strings["gVolume"]}\n{volume}%";
        }

        private void MasterVolumeBar_Scroll(object sender, EventArgs e)
        {
            SetMasterVolume(MasterVolumeBar.Value);
        }

        //-------------------------------------------

        private void This_KeyDown(object sender, KeyEventArgs e)
        {
            if (_controlUnderBinding != null)
            {
                //This is to prevent use of "TAB" to switch to next control when binding
                e.SuppressKeyPress = true;
                e.Handled = true;
            }
        }

        private void This_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveSettings();
        }

        private void This_Resize(object sender, EventArgs e)
        {
            // Kept 10 pixels wider than the form so the 3D separator line always spans the full
            // width.
            SeparatorLabel.Width = Width + 10;
        }

        private void OpenWebsiteTssLabel_Click(object sender, EventArgs e)
        {
            Process.Start("http://torrolor.hu/");
        }

        private void LedEnableTsmi_Click(object sender, EventArgs e)
        {
            _keyboardLed.Enabled = !_keyboardLed.Enabled;
            LedEnabledTsmi.Checked = _keyboardLed.Enabled;
            // Disabling turns the LED off at once and leaves the Scroll Lock release to the next
            // MainLoop.
            if (!_keyboardLed.Enabled)
            {
                //unfortunately no better solution found
                KeyboardLedHandler.SetState(KeyboardLedHandler.LEDType.ScrollLock, false); //Turn led immediately off
                _issueScrollLockRelease = true; //release the scroll lock on next game loop ("message" mode)
            }
        }

        private void LedTimeoutTsmi_Click(object sender, EventArgs e)
        {
            // Keeps prompting until a valid value is entered or the box is cancelled; cancelling
            // keeps the old timeout.
            bool repeat = true;
            do
            {
                if (InputBox.ShowDialog(this, _manager.Strings["gmLedTimeoutPromptText"], _manager.Strings["gmLedTimeoutPromptTitle"], out string text, _keyboardLed.FlashDuration.ToString()))
                {
                    // The accepted range matches the clamp in LoadSettings, e.g. "5" or "abc"
                    // shows the warning and asks again.
                    if (int.TryParse(text, out int value) && 10 <= value && value <= 60000)
                    {
                        _keyboardLed.FlashDuration = value;
                        UpdateLedTimeoutString();
                        repeat = false;
                    }
                    else
                    {
                        MessageBox.Show(this, _manager.Strings["gmLedTimeoutPromptWrong"], _manager.Strings["gmLedTimeoutPromptTitle"], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    repeat = false;
                }
            } while (repeat);
        }

        private void OpenManualTsm_Click(object sender, EventArgs e)
        {
            ResourceHelper.OpenManual(_manager);
        }

    }
}

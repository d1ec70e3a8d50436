using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using IrrKlang;
using TorroLor.Common;
using Vasparittya.Extensions;
using Vasparittya.Helpers;
using Vasparittya.Input;
using Vasparittya.Models;

namespace Vasparittya.UserControls
{
    /// <summary>
    /// A row of the main window: the program it plays, the input bound to it, and their buttons.
    /// </summary>
    public class ProgramControl : UserControl
    {
        private readonly GenericManager _manager;
        private readonly ISoundEngine _soundEngine;
        private readonly KeyboardLedHandler _keyboardLed;
        private readonly IReadOnlyList<ProgramInfo> _programList;
        private readonly bool _bigRedButtonMode;
        private readonly Label _indexLabel = new Label { Dock = DockStyle.Left, Width = 30, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Button _programButton = new Button { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        private readonly Button _bindButton = new Button { Dock = DockStyle.Right, Width = 190, Enabled = false };
        private readonly Button _deleteButton = new Button { Dock = DockStyle.Right, Width = 60, Visible = false };
        private readonly ContextMenuStrip _programMenu = new ContextMenuStrip();
        private RunningProgram _runningProgram;
        private bool _isBinding;

        public event EventHandler FirstProgramSet;
        public event EventHandler BindingStarted;
        public event EventHandler DeleteRequest;

        public ProgramControl(GenericManager manager, ISoundEngine soundEngine, KeyboardLedHandler keyboardLed, IReadOnlyList<ProgramInfo> programList, bool bigRedButtonMode, int index)
        {
            _manager = manager;
            _soundEngine = soundEngine;
            _keyboardLed = keyboardLed;
            _programList = programList;
            _bigRedButtonMode = bigRedButtonMode;

            foreach (ProgramInfo program in programList)
                _programMenu.Items.Add(program.Title, null, (sender, e) => SetProgram(program));
            _programButton.Click += (sender, e) => _programMenu.Show(_programButton, 0, _programButton.Height);
            _bindButton.Click += BindButton_Click;
            _deleteButton.Click += (sender, e) => DeleteRequest?.Invoke(this, EventArgs.Empty);
            // A key pressed for a binding or a program must not click a focused button.
            foreach (Button button in new[] { _programButton, _bindButton, _deleteButton })
                ControlHelper.DisableKeyboardInputs(button);

            // Docking goes in reverse order: the row's index on the left, delete on the far right.
            Controls.AddRange(new Control[] { _programButton, _bindButton, _deleteButton, _indexLabel });
            UpdateIndex(index);
            UpdateLocalization();
        }

        public bool IsEnabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        public void UpdateIndex(int index)
        {
            _indexLabel.Text = index + ".";
        }

        public void UpdateLocalization()
        {
            var strings = _manager.Strings;
            _programButton.Text = _runningProgram?.Program.Title ?? strings["pcSelectProgram"];
            _deleteButton.Text = strings["pcDelete"];
            if (_isBinding)
                _bindButton.Text = strings["pcPressInput"];
            else if (_runningProgram == null || _runningProgram.DeviceType == DeviceType.Undefined)
                _bindButton.Text = strings["pcNotBound"];
            else
                _bindButton.Text = InputDeviceHelper.GetInputName(strings, _runningProgram, _bigRedButtonMode);
        }

        /// <summary>
        /// Takes the first press after BindingStarted; an unsupported input keeps the old binding.
        /// </summary>
        public void BindInput(ButtonEventDetails buttonEvent)
        {
            DeviceType deviceType = buttonEvent.Device.DeviceType;
            if (InputDeviceHelper.IsSupportedDevice(deviceType) && InputDeviceHelper.IsValidButton(deviceType, buttonEvent.Button))
                SetBinding(deviceType, buttonEvent.Device.DeviceIndex, buttonEvent.Button);
            _isBinding = false;
            UpdateLocalization();
        }

        public void ProcessButtonEvents(List<ButtonEventDetails> buttonEvents)
        {
            if (_runningProgram == null)
                return;
            foreach (ButtonEventDetails buttonEvent in buttonEvents.Where(x => x.Device.DeviceType == _runningProgram.DeviceType
                && x.Device.DeviceIndex == _runningProgram.DeviceIndex && x.Button == _runningProgram.Button))
            {
                if (!buttonEvent.Pressed)
                    _runningProgram.Release();
                else if (_runningProgram.Press())
                    _keyboardLed.Flash();
            }
        }

        public void UpdateVolume(double seconds)
        {
            _runningProgram?.Update(seconds);
        }

        /// <summary>
        /// Returns null for a row without a program.
        /// </summary>
        public XElement Serialize()
        {
            if (_runningProgram == null)
                return null;
            return new XElement("program",
                new XAttribute("folder", _runningProgram.Program.SourceFolder),
                new XAttribute("device", _runningProgram.DeviceType),
                new XAttribute("index", _runningProgram.DeviceIndex),
                new XAttribute("button", _runningProgram.Button));
        }

        public void LoadProgramAndBindFromXml(IReadOnlyList<InputDevice> inputDevices, XElement xProgram)
        {
            ProgramInfo program = _programList.FirstOrDefault(x => x.SourceFolder == xProgram.StringAttribute("folder"));
            if (program == null)
                return;
            SetProgram(program);
            Enum.TryParse(xProgram.StringAttribute("device"), out DeviceType deviceType);
            int deviceIndex = xProgram.IntAttribute("index"), button = xProgram.IntAttribute("button");
            if (InputDeviceHelper.IsSupportedDevice(deviceType) && InputDeviceHelper.IsValidButton(deviceType, button)
                && inputDevices.Any(x => x.DeviceType == deviceType && x.DeviceIndex == deviceIndex))
            {
                SetBinding(deviceType, deviceIndex, button);
                UpdateLocalization();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _runningProgram?.Stop();
                _programMenu.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Replaces the row's program: the old one stops, the binding stays.
        /// </summary>
        private void SetProgram(ProgramInfo program)
        {
            RunningProgram previous = _runningProgram;
            _runningProgram = new RunningProgram(_soundEngine, program);
            _bindButton.Enabled = true;
            _deleteButton.Visible = true;
            if (previous != null)
            {
                previous.Stop();
                SetBinding(previous.DeviceType, previous.DeviceIndex, previous.Button);
            }
            UpdateLocalization();
            if (previous == null)
                FirstProgramSet?.Invoke(this, EventArgs.Empty);
        }

        private void SetBinding(DeviceType deviceType, int deviceIndex, int button)
        {
            _runningProgram.DeviceType = deviceType;
            _runningProgram.DeviceIndex = deviceIndex;
            _runningProgram.Button = button;
        }

        private void BindButton_Click(object sender, EventArgs e)
        {
            if (_isBinding)
                return;
            _isBinding = true;
            UpdateLocalization();
            BindingStarted?.Invoke(this, EventArgs.Empty);
        }
    }
}

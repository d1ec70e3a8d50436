using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IrrKlang;
using Vasparittya.Input;
using Vasparittya.Models;

namespace Vasparittya
{
    /// <summary>
    /// A row's program: its library, its binding and its sounds.
    /// </summary>
    public class RunningProgram
    {
        private static readonly Random Random = new Random();

        private readonly ISoundEngine _soundEngine;
        // The sounds of a one-shot program.
        private readonly List<ISound> _sounds = new List<ISound>();
        // The sound of a continuous program; it stays paused while the program is stopped.
        private (ISound Sound, float Volume) _current;
        private bool _isOn;
        private double _fade;
        private double _waitLeft;

        public RunningProgram(ISoundEngine soundEngine, ProgramInfo program)
        {
            _soundEngine = soundEngine;
            Program = program;
            foreach (SoundFileInfo file in program.Files)
            {
                if (soundEngine.GetSoundSource(file.UniqueName, false) == null)
                    soundEngine.AddSoundSourceFromMemory(File.ReadAllBytes(file.AbsolutePath), file.UniqueName);
            }
        }

        public ProgramInfo Program { get; }
        public DeviceType DeviceType { get; set; }
        public int DeviceIndex { get; set; }
        public int Button { get; set; }

        /// <summary>
        /// Returns true when the press starts or stops the program.
        /// </summary>
        public bool Press()
        {
            if (Program.Continuous)
            {
                if (!_isOn)
                    Start();
                else if (!Program.Analog)
                    _isOn = false;
                else
                    return false;
                return true;
            }

            _sounds.RemoveAll(x => x.Finished);
            if (_sounds.Any())
            {
                if (Program.Restart)
                    StopSounds();
                else if (!Program.Overlap)
                    return false;
            }
            _sounds.Add(PlayRandomFile(1).Sound);
            return true;
        }

        public void Release()
        {
            if (Program.Continuous && Program.Analog)
                _isOn = false;
        }

        /// <summary>
        /// Moves fades and continuous play on by the given time.
        /// </summary>
        public void Update(double seconds)
        {
            if (!Program.Continuous)
            {
                _sounds.RemoveAll(x => x.Finished);
                return;
            }

            if (_isOn)
                _fade = Program.FadeIn > 0 ? Math.Min(1, _fade + seconds / Program.FadeIn) : 1;
            else
                _fade = Program.FadeOut > 0 ? Math.Max(0, _fade - seconds / Program.FadeOut) : 0;

            if (_current.Sound != null && _current.Sound.Finished)
            {
                _current = default;
                _waitLeft = Program.Wait;
            }
            if (_isOn && _current.Sound == null)
            {
                _waitLeft -= seconds;
                if (_waitLeft <= 0)
                    _current = PlayRandomFile(_fade);
            }
            if (_current.Sound != null)
            {
                _current.Sound.Volume = (float)(Program.Volume * _current.Volume * _fade);
                if (!_isOn && _fade <= 0)
                    _current.Sound.Paused = true;
            }
        }

        /// <summary>
        /// Stops every sound at once.
        /// </summary>
        public void Stop()
        {
            StopSounds();
            _current.Sound?.Stop();
            _current = default;
            _isOn = false;
            _fade = 0;
        }

        private void Start()
        {
            _isOn = true;
            if (Program.FadeIn <= 0)
                _fade = 1;
            if (_current.Sound != null && Program.Restart)
            {
                _current.Sound.Stop();
                _current = default;
            }
            if (_current.Sound == null)
            {
                _current = PlayRandomFile(_fade);
                return;
            }
            _current.Sound.Volume = (float)(Program.Volume * _current.Volume * _fade);
            _current.Sound.Paused = false;
        }

        private void StopSounds()
        {
            foreach (ISound sound in _sounds)
                sound.Stop();
            _sounds.Clear();
        }

        private (ISound Sound, float Volume) PlayRandomFile(double fade)
        {
            SoundFileInfo file = Program.Files[Random.Next(Program.Files.Count)];
            ISound sound = _soundEngine.Play2D(file.UniqueName, false, true);
            sound.Volume = (float)(Program.Volume * file.Volume * fade);
            sound.Paused = false;
            return (sound, file.Volume);
        }
    }
}

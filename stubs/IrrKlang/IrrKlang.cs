// Stand-in for irrKlang's .NET assembly (irrKlang.NET4), which no package registry here serves and
// which needs a Windows-only native library. It plays nothing aloud: it keeps each sound's state,
// takes a sound's length from its WAV header (a file it can't read counts as finished at once), and
// writes one line to standard output for each sound that it starts, pauses, resumes or stops, with
// the sound's own volume and the engine's SoundVolume at that moment (the real engine multiplies them).
// Only the members that the program calls are here, named as in irrKlang's .NET API.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace IrrKlang
{
    public class ISoundEngine
    {
        private readonly Dictionary<string, ISoundSource> _sources = new Dictionary<string, ISoundSource>();

        public float SoundVolume { get; set; } = 1;

        /// <summary>
        /// Returns null when a source of that name is already there, as irrKlang does.
        /// </summary>
        public ISoundSource AddSoundSourceFromMemory(byte[] data, string soundName)
        {
            if (_sources.ContainsKey(soundName))
                return null;
            var source = new ISoundSource(soundName, GetWavLength(data));
            _sources.Add(soundName, source);
            return source;
        }

        /// <summary>
        /// Only sources added from memory are known here; addIfNotFound would load a file of that name.
        /// </summary>
        public ISoundSource GetSoundSource(string soundName, bool addIfNotFound)
        {
            _sources.TryGetValue(soundName, out ISoundSource source);
            return source;
        }

        public ISound Play2D(string soundName, bool playLooped, bool startPaused)
        {
            return _sources.TryGetValue(soundName, out ISoundSource source) ? new ISound(this, source, playLooped, startPaused) : null;
        }

        /// <summary>
        /// The data chunk's size over the fmt chunk's byte rate; zero for anything that isn't a WAV.
        /// </summary>
        private static TimeSpan GetWavLength(byte[] data)
        {
            if (data.Length < 12 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF" || Encoding.ASCII.GetString(data, 8, 4) != "WAVE")
                return TimeSpan.Zero;
            int byteRate = 0;
            for (int pos = 12; pos + 8 <= data.Length;)
            {
                string id = Encoding.ASCII.GetString(data, pos, 4);
                int size = BitConverter.ToInt32(data, pos + 4);
                if (id == "fmt " && pos + 16 <= data.Length)
                    byteRate = BitConverter.ToInt32(data, pos + 16);
                else if (id == "data")
                    return byteRate > 0 ? TimeSpan.FromSeconds((double)size / byteRate) : TimeSpan.Zero;
                if (size < 0)
                    break;
                pos += 8 + size + (size & 1);
            }
            return TimeSpan.Zero;
        }
    }

    public class ISoundSource
    {
        internal ISoundSource(string name, TimeSpan length)
        {
            Name = name;
            Length = length;
        }

        internal string Name { get; }
        internal TimeSpan Length { get; }
    }

    public class ISound
    {
        private readonly ISoundEngine _engine;
        private readonly ISoundSource _source;
        private readonly bool _looped;
        private readonly Stopwatch _played = new Stopwatch();
        private bool _stopped;

        internal ISound(ISoundEngine engine, ISoundSource source, bool looped, bool paused)
        {
            _engine = engine;
            _source = source;
            _looped = looped;
            if (!paused)
                _played.Start();
            Log(paused ? "start paused" : "start");
        }

        public float Volume { get; set; } = 1;

        public bool Paused
        {
            get => !_played.IsRunning;
            set
            {
                if (_stopped || value == Paused)
                    return;
                if (value)
                    _played.Stop();
                else
                    _played.Start();
                Log(value ? "pause" : "resume");
            }
        }

        public bool Finished => _stopped || (!_looped && _played.Elapsed >= _source.Length);

        public void Stop()
        {
            if (_stopped)
                return;
            _stopped = true;
            _played.Stop();
            Log("stop");
        }

        private void Log(string action)
        {
            Console.WriteLine("irrKlang: {0} {1} (looped: {2}, volume: {3}, master: {4})", action, _source.Name, _looped,
                Volume.ToString("0.###", CultureInfo.InvariantCulture), _engine.SoundVolume.ToString("0.###", CultureInfo.InvariantCulture));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TorroLor.Common.Config
{
    /// <summary>
    /// Keeps the settings in an INI file of [section] and key=value lines; each write saves the file.
    /// </summary>
    public class ConfigIni : IConfig
    {
        private readonly string _fileName;
        private readonly Dictionary<string, Dictionary<string, string>> _sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public ConfigIni(string fileName)
        {
            _fileName = fileName;
            if (!File.Exists(fileName))
            {
                return;
            }

            Dictionary<string, string> section = null;
            foreach (string rawLine in File.ReadAllLines(fileName))
            {
                string line = rawLine.Trim();
                int separator = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = GetSection(line.Substring(1, line.Length - 2).Trim());
                }
                else if (section != null && separator > 0 && !line.StartsWith(";"))
                {
                    section[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
        }

        public void WriteString(string section, string key, string value)
        {
            GetSection(section)[key] = value;
            File.WriteAllLines(_fileName, _sections.SelectMany(s =>
                new[] { "[" + s.Key + "]" }.Concat(s.Value.Select(x => x.Key + "=" + x.Value))));
        }

        public void WriteInt(string section, string key, int value)
        {
            WriteString(section, key, value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteBool(string section, string key, bool value)
        {
            WriteString(section, key, value.ToString().ToLower());
        }

        public string ReadString(string section, string key, string defaultValue = "")
        {
            return _sections.TryGetValue(section, out var values) && values.TryGetValue(key, out string value)
                ? value
                : defaultValue;
        }

        public int ReadInt(string section, string key, int defaultValue = 0)
        {
            return int.TryParse(ReadString(section, key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value)
                ? value
                : defaultValue;
        }

        public bool ReadBool(string section, string key, bool defaultValue = false)
        {
            return bool.TryParse(ReadString(section, key, null), out bool value) ? value : defaultValue;
        }

        private Dictionary<string, string> GetSection(string name)
        {
            if (!_sections.TryGetValue(name, out var section))
            {
                section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                _sections.Add(name, section);
            }

            return section;
        }
    }
}

/*
 * Declares settings storage addressed by section and key, with string, int and bool writes and
 * reads.
 */
namespace TorroLor.Common.Config
{
    public interface IConfig
    {
        void WriteString(string section, string key, string value);
        void WriteInt(string section, string key, int value);
        void WriteBool(string section, string key, bool value);

        /// <summary>
        /// Callers may omit the default, which is then an empty string, zero or false.
        /// </summary>
        string ReadString(string section, string key, string defaultValue = "");
        int ReadInt(string section, string key, int defaultValue = 0);
        bool ReadBool(string section, string key, bool defaultValue = false);
    }
}

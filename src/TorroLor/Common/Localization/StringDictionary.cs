using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using TorroLor.Common.Helpers;

namespace TorroLor.Common.Localization
{
    /// <summary>
    /// Represents a dictionary, which contains localized strings for a given language. The format is: [culture][name attribute="key"]value[/name].
    /// </summary>
    public class StringDictionary
    {
        #region Variables
        /// <summary>
        /// Keys use the default comparer, so they are case-sensitive.
        /// </summary>
        private readonly Dictionary<string, string> _strings;
        #endregion Variables

        #region Properties
        /// <summary>
        /// The display name of the language.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// <see cref="System.Globalization.CultureInfo.TwoLetterISOLanguageName"/>
        /// </summary>
        public string LanguageCode { get; }

        /// <summary>
        /// A missing key returns "[key]" instead of throwing.
        /// </summary>
        public string this[string key] => Get(key);
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Throws if the resource is missing. The root and every child element must carry a "name"
        /// attribute, and a repeated name throws. A literal \n in a value becomes a newline.
        /// </summary>
        public StringDictionary(string languageCode)
        {
            var resource = ResourceHelper.GetResourceStream("Languages." + languageCode + ".xml");

            if (resource == null)
            {
                throw new Exception("Resource not found.");
            }

            XDocument doc;
            using (resource)
            {
                doc = XDocument.Load(resource);
            }

            DisplayName = doc.Root.Attribute("name").Value;
            LanguageCode = languageCode;

            _strings = new Dictionary<string, string>();

            foreach (XElement node in doc.Root.Nodes().OfType<XElement>())
            {
                _strings.Add(
                    node.Attribute("name").Value,
                    node.Value.Replace("\\n", "\n"));
            }
        }
        #endregion Constructors

        #region Methods
        // Adds a new string.
        public void Add(string key, string value)
        {
            // A key that already exists throws ArgumentException.
            _strings.Add(key, value);
        }

        // Used for simple text, without attributes.
        public string Get(string key)
        {
            if (!_strings.TryGetValue(key, out string value))
            {
                // Missing keys show up as "[key]" so they stay visible in the UI.
                return "[" + key + "]";
            }

            return value;
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">The string to locate.</param>
        /// <param name="value">When this method returns, the value associated with the key, if found.</param>
        /// <returns>True if the key was found.</returns>
        public bool TryGet(string key, out string value)
        {
            return _strings.TryGetValue(key, out value);
        }

        // Used for strings with attributes inserted at specified positions.
        public string Get(string key, params object[] vars)
        {
            if (_strings.TryGetValue(key, out string value))
            {
                try
                {
                    // A format error yields "[key](message)", for example a "{1}" placeholder with
                    // only one argument.
                    return string.Format(value, vars);
                }
                catch (FormatException ex)
                {
                    return "[" + key + "](" + ex.Message + ")";
                }
            }

            return "[" + key + "]";
        }

        /// <summary>
        /// Walks the control tree recursively and sets the text of controls whose Name starts with
        /// the prefix. The Name is used as the key, so a missing key shows "[Name]".
        /// </summary>
        public void SetControlsByName(Control parent, string prefix)
        {
            foreach (Control control in parent.Controls)
            {
                if (control.Name.StartsWith(prefix))
                {
                    control.Text = Get(control.Name);
                }

                if (control.Controls.Count != 0)
                {
                    SetControlsByName(control, prefix);
                }
            }
        }
        #endregion Methods
    }
}

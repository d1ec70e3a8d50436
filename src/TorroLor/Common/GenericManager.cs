using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ToolSet.ColorPicker.TorroLor.Common.Enums;
using ToolSet.ColorPicker.TorroLor.Common.Helpers;
using TorroLor.Common.Config;
using TorroLor.Common.Helpers;
using TorroLor.Common.Localization;
using TorroLor.Common.Models;

namespace TorroLor.Common
{
    /// <summary>
    /// Serializes construction tasks which are required by all applications of this repository.
    /// </summary>
    public class GenericManager
    {
        #region Variables
        /// <summary>
        /// This must end with '/' because URLs are built by concatenation, for example Domain +
        /// "en/api/v1/contents/...".
        /// </summary>
        public const string Domain = "http://www.examplesoft.example/";

        private Dictionary<string, StringDictionary> _stringDictionaries;

        /// <summary>
        /// The "Language" menu item, which is added by the <see cref="AddLanguageSelectorMenuItem(MenuStrip)"/> method.
        /// </summary>
        private ToolStripMenuItem menuLang;

        /// <summary>
        /// The "About" menu item, which is added by the <see cref="AddAboutMenuItem(MenuStrip)"/> method.
        /// </summary>
        private ToolStripMenuItem menuAbout;
        #endregion Variables

        #region Properties
        /// <summary>
        /// Gets the location of the application data in the user's local profile.
        /// </summary>
        public string AppDataPath { get; }

        /// <summary>
        /// Gets the application's configuration storage manager.
        /// </summary>
        public IConfig Config { get; }

        /// <summary>
        /// Path segment of the content API URL. It must be set before GetContentInfo is called.
        /// </summary>
        public string WebContentID { get; set; }

        /// <summary>
        /// Gets the application's icon, which is also used for the "About" window.
        /// </summary>
        public Icon AppIcon { get; set; }

        /// <summary>
        /// Gets the publish year of the application.
        /// </summary>
        public int AppReleaseYear { get; set; }

        /// <summary>
        /// Sent as the "cpu" query parameter. AnyCPU is sent as "any", and any other value as its
        /// enum name.
        /// </summary>
        public TargetCPU AppTargetCPU { get; set; }

        /// <summary>
        /// Gets the strings of the selected language.
        /// </summary>
        public StringDictionary Strings { get; private set; }

        /// <summary>
        /// Gets the developers. The format could differ depending on the language.
        /// </summary>
        public List<Name> Developers { get; set; } =
            new List<Name>()
            {
                new Name("Jane", "Doe")
            };
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Prepares the application for loading the translations from the given languages.
        /// </summary>
        /// <param name="supportedLanguages">Two-letter ISO 639-1 language codes.</param>
        public GenericManager(params string[] supportedLanguages)
        {
            // The order matters. The data folder must exist before the config file inside it is
            // opened, and languages must be loaded before the stored language can be checked.
            if (supportedLanguages == null || !supportedLanguages.Any())
            {
                throw new Exception("There must be at least one supported language.");
            }

            string programName = Assembly.GetExecutingAssembly().GetName().Name;
            // Underscores become spaces, so an assembly named "My_App" uses the folder "My App".
            programName = programName.Replace('_', ' ');

            AppDataPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Example Soft", programName);

            if (!Directory.Exists(AppDataPath))
            {
                Directory.CreateDirectory(AppDataPath);
            }

            Config = new ConfigIni(Path.Combine(AppDataPath, "settings.ini"));

            bool translationsLoaded = LoadEmbeddedLanguages(supportedLanguages);
            if (!translationsLoaded)
            {
                throw new Exception("Failed to load any language from the resources.");
            }

            // The returned code is always a key of _stringDictionaries, so the lookup below cannot
            // miss.
            string language = LoadOrGuessUserLanguage(Config, _stringDictionaries);

            Strings = _stringDictionaries[language];
        }

        /// <summary>
        /// Keeps the stored language only if it was loaded. Otherwise it falls back to the OS UI
        /// language, then to the first loaded entry, and writes the choice back to the config.
        /// First() cannot fail because the constructor throws when nothing loaded.
        /// </summary>
        private static string LoadOrGuessUserLanguage(IConfig config, Dictionary<string, StringDictionary> stringDictionaries)
        {
            string language = config.ReadString("General", "Language", "");

            if (string.IsNullOrWhiteSpace(language) || !stringDictionaries.ContainsKey(language))
            {
                // use the OS language if available, otherwise the first one
                language = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;

                if (!stringDictionaries.ContainsKey(language))
                {
                    language = stringDictionaries.First().Key;
                }

                config.WriteString("General", "Language", language);
            }

            return language;
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Adds "About" and "Language" <see cref="ToolStripMenuItem"/>s to the given <see cref="MenuStrip"/>.
        /// </summary>
        /// <param name="menuTarget">The menu strip to extend with the items.</param>
        /// <param name="addBorder">Gets or sets whether to add an <see cref="Label"/> below the menu strip, which renders a border like the old layouts.</param>
        public void AddCommonMenuItems(MenuStrip menuTarget, bool addBorder = true)
        {
            AddAboutMenuItem(menuTarget);
            AddLanguageSelectorMenuItem(menuTarget);

            // The items are created with English placeholder text, and this replaces it with the
            // current language.
            UpdateTextLanguage();

            if (addBorder)
            {
                // The border is added on the form's Load event, so the menu height and parent
                // width are read then rather than now.
                GetClosestForm(menuTarget).Load += (object sender, EventArgs e) =>
                {
                    AddMenuBorder(menuTarget);
                };
            }
        }

        /// <summary>
        /// Adds a <see cref="Label"/> below the target <see cref="Control"/>, which renders a border like the old layout.
        /// </summary>
        private static void AddMenuBorder(Control target)
        {
            // The line is placed at the menu's bottom edge, which assumes the menu sits at the top
            // of its parent.
            GetClosestForm(target).Controls.Add(new Label
            {
                AutoSize = false,
                Text = "",
                BorderStyle = BorderStyle.Fixed3D,
                Left = 0,
                Top = target.Height,
                Width = target.Parent.ClientSize.Width + 1,
                Height = 2
            });
        }

        private void UpdateTextLanguage()
        {
            if (menuLang != null)
            {
                menuLang.Text = Strings["gLanguage"];
            }

            if (menuAbout != null)
            {
                menuAbout.Text = Strings["mgrAbout"];
            }
        }

        /// <summary>
        /// Finds the closest, higher <see cref="Form"/> parent in the tree.
        /// </summary>
        private static Form GetClosestForm(Control control)
        {
            // Looks at most three levels up. It returns null if no form is found there, and throws
            // if a Parent in that chain is null first.
            return control.Parent as Form
                ?? control.Parent.Parent as Form
                ?? control.Parent.Parent.Parent as Form;
        }

        /// <summary>
        /// Adds the "About" menu item to be dropped under the menu item specified by the <paramref name="target"/>, and shows a modal window when clicked.
        /// </summary>
        /// <param name="target">The parent menu item on which the "About" item will appear.</param>
        private void AddAboutMenuItem(MenuStrip target)
        {
            // Each manager can add its menu items only once, so AddCommonMenuItems may be called
            // once per manager.
            if (menuAbout != null)
            {
                throw new Exception("Menu item was already added.");
            }

            menuAbout = new ToolStripMenuItem("About");
            menuAbout.Name = "msAbout";
            // The owner form is looked up at click time, not when the item is added.
            menuAbout.Click += (s, args) => AboutDialog.Show(GetClosestForm(target), this);

            target.Items.Add(menuAbout);
        }

        /// <summary>
        /// Adds the language selector menu item to be dropped under the menu item specified by the <paramref name="target"/>,
        /// and for each <see cref="StringDictionary"/> adds a selectable entry labeled by the <see cref="StringDictionary.DisplayName"/> property value.
        /// </summary>
        /// <param name="target">The parent menu item on which the language selector item will appear.</param>
        private void AddLanguageSelectorMenuItem(MenuStrip target)
        {
            if (menuLang != null)
            {
                throw new Exception("Menu item was already added.");
            }

            menuLang = new ToolStripMenuItem("Language", ResourceHelper.GetBitmap("lang_icon24.png"))
            {
                Alignment = ToolStripItemAlignment.Right,
                TextImageRelation = TextImageRelation.TextBeforeImage,
                DropDownDirection = ToolStripDropDownDirection.BelowLeft
            };

            IEnumerable<StringDictionary> languages = _stringDictionaries.Select(x => x.Value)
                .OrderBy(x => x.LanguageCode == "en" ? "." : x.LanguageCode); // workaround to sort by alphabet with "en" as first item

            foreach (var language in languages)
            {
                var languageMenuItem = new ToolStripMenuItem(language.DisplayName)
                {
                    Name = language.LanguageCode,
                    ImageScaling = ToolStripItemImageScaling.None
                };

                languageMenuItem.Click += (object sender, EventArgs e) =>
                {
                    ((ToolStripMenuItem)menuLang.DropDownItems[Strings.LanguageCode]).Checked = false;

                    var menu = (ToolStripMenuItem)sender;
                    menu.Checked = true;

                    ChangeLanguage(menu.Name);
                };

                if (languageMenuItem.Name == Strings.LanguageCode)
                {
                    languageMenuItem.Checked = true;
                }

                menuLang.DropDownItems.Add(languageMenuItem);
            }

            target.Items.Add(menuLang);
        }

        public static VersionStatus CompareVersionWithLocal(Version online)
        {
            Version local = AssemblyVersion;

            if (online.Major > local.Major) return VersionStatus.Outdated;
            if (online.Major < local.Major) return VersionStatus.Newer;
            
            if (online.Minor > local.Minor) return VersionStatus.Outdated;
            if (online.Minor < local.Minor) return VersionStatus.Newer;

            if (online.Build == 0) return VersionStatus.UpToDate; // always ignore online build-numbers that are set to 0

            if (online.Build > local.Build) return VersionStatus.Outdated;
            if (online.Build < local.Build) return VersionStatus.Newer;

            if (online.Revision == 0 || online.Revision == local.Revision) return VersionStatus.UpToDate; // ignore online revision-numbers that are set to 0

            if (online.Revision > local.Revision) return VersionStatus.Outdated;

            return VersionStatus.Newer;
        }

        /// <summary>
        /// Returns the version of this assembly. If this manager is used by a plugin (not its assembly, but its data directory), then the returned version may differ.
        /// </summary>
        public static Version AssemblyVersion => AssemblyName.GetAssemblyName(Assembly.GetExecutingAssembly().Location).Version;

        public ApiContent GetContentInfo()
        {
            var parameters = string.Join(
                "&",
                "latest",
                "platform=windows",
                    "cpu=" + GetTargetCpuForJson(AppTargetCPU),
                    "local_version=" + AssemblyVersion.ToString(4));

            ApiContent item = WebClientHelper
                .DownloadJsonModel<ApiContent>(Domain + Strings.LanguageCode + "/api/v1/contents/" + WebContentID + "?" + parameters);

            item.Validate();

            return item;
        }

        private static string GetTargetCpuForJson(TargetCPU target)
        {
            if (target == TargetCPU.AnyCPU)
            {
                return "any";
            }

            return target.ToString();
        }
        #endregion Methods

        #region Event handlers
        /// <summary>
        /// Changes the current language to the one specified by the <paramref name="languageCode"/>.
        /// </summary>
        public void ChangeLanguage(string languageCode)
        {
            // An unknown code throws before anything is saved or switched.
            if (!_stringDictionaries.ContainsKey(languageCode))
            {
                throw new Exception("Unsupported language: " + languageCode + ".");
            }

            // The order matters. The choice is saved first, then the menu texts are updated, and
            // the event is raised last so handlers see the new Strings.
            Config.WriteString("General", "Language", languageCode);
            Strings = _stringDictionaries[languageCode];

            UpdateTextLanguage();

            // raises the event when selecting a new language
            LanguageChanged?.Invoke(this, new LanguageChangedEventArgs(Strings.LanguageCode));
        }

        /// <summary>
        /// Id holds the two-letter code of the newly selected language.
        /// </summary>
        public class LanguageChangedEventArgs : EventArgs
        {
            public string Id
            {
                get;
            }

            public LanguageChangedEventArgs(string id)
            {
                Id = id;
            }
        }

        /// <summary>
        /// Raised after the selected language has been changed.
        /// </summary>
        public event EventHandler<LanguageChangedEventArgs> LanguageChanged;
        #endregion Event handlers

        #region HelpMethods
        /// <summary>
        /// Gets all translations from the resources for the specified <paramref name="languageCodes"/>.
        /// </summary>
        /// <param name="languageCodes">Two-character <see cref="CultureInfo.TwoLetterISOLanguageName"/></param>
        /// <returns>True if at least one language was loaded.</returns>
        private bool LoadEmbeddedLanguages(params string[] languageCodes)
        {
            // Replaces any previously loaded set.
            _stringDictionaries = new Dictionary<string, StringDictionary>();

            foreach (var languageCode in languageCodes)
            {
                // Invalid codes are skipped silently. A code that fails to load, including a
                // duplicate code in the list, shows a warning and is left out.
                if (IsValidLanguageCode(languageCode))
                {
                    try
                    {
                        var dictionary = new StringDictionary(languageCode);

                        // common strings for all applications relied upon the "TorroLor.Common" source code repository
                        AddManagerLanguageStrings(dictionary, languageCode);

                        _stringDictionaries.Add(languageCode, dictionary);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(
                            "Failed to load language \"" + languageCode + "\": " + ex.Message, "Resource warning",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }

            // if at least one language was successfully loaded
            return _stringDictionaries.Any();
        }

        /// <summary>
        /// Accepts exactly two ASCII lowercase letters. "en" passes, while "EN" and "eng" do not,
        /// and a null code throws.
        /// </summary>
        private static bool IsValidLanguageCode(string languageCode)
        {
            // length is strictly two
            if (languageCode.Length == 2)
            {
                return languageCode.All(c => 'a' <= c && c <= 'z');
            }

            return false;
        }

        /// <summary>
        /// Languages not listed here get the English strings.
        /// </summary>
        private static void AddManagerLanguageStrings(StringDictionary strings, string languageCode)
        {
            switch (languageCode)
            {
                case "hu":
                    strings.Add("gLanguage", "Nyelv");

                    strings.Add("mgrAbout", "Névjegy");
                    strings.Add("mgrAboutVersion", "Verzió {0}");
                    strings.Add("mgrAboutNewVersion", "Új elérhető verzió keresése");
                    strings.Add("mgrAboutAppWebpage", "Program weboldala");
                    strings.Add("mgrAboutConnectionError", "A webhely nem elérhető. Ellenőrizd, hogy van-e aktív internetkapcsolat, majd próbáld újra.\n\n({0})");
                    strings.Add("mgrAboutVerNewer", "A jelenlegi verzió frissebb, mint ami online elérhető.\n(béta verziót használsz)");
                    strings.Add("mgrAboutVerUpToDate", "A jelenleg telepített verzió naprakész.");
                    strings.Add("mgrAboutVerOutdated", "Egy frissebb verzió letölthető a fejlesztő weboldaláról!\nSzeretnéd megnyitni a letöltő odalt?");
                    break;
                case "de":
                    strings.Add("gLanguage", "Sprache");

                    strings.Add("mgrAbout", "Info");
                    strings.Add("mgrAboutVersion", "Version {0}");
                    strings.Add("mgrAboutNewVersion", "Neue Versionen suchen");
                    strings.Add("mgrAboutAppWebpage", "Webseite des Applikations");
                    strings.Add("mgrAboutConnectionError", "Webseite nicht erreichbar. Prüfe Internetverbindung, dann probiere wieder.\n\n({0})");
                    strings.Add("mgrAboutVerNewer", "Deine Version ist neuer, als die erreichbare.\n(Du hast beta-Version)");
                    strings.Add("mgrAboutVerUpToDate", "Applikation auf dem neuesten Stand.");
                    strings.Add("mgrAboutVerOutdated", "Eine neuere Version ist erreichbar.\nMöchtest du die Seite öffnen?");
                    break;
                default:
                    strings.Add("gLanguage", "Language");

                    strings.Add("mgrAbout", "About");
                    strings.Add("mgrAboutVersion", "Version {0}");
                    strings.Add("mgrAboutNewVersion", "Check for new available version");
                    strings.Add("mgrAboutAppWebpage", "App's webpage");
                    strings.Add("mgrAboutConnectionError", "Website could not be reached. Check the internet connection and try again.\n\n({0})");
                    strings.Add("mgrAboutVerNewer", "Your version is newer than the one available online.\n(you're using a beta)");
                    strings.Add("mgrAboutVerUpToDate", "The application is up to date.");
                    strings.Add("mgrAboutVerOutdated", "A newer version can be downloaded from the developer's website!\nWould you like to navigate the the download page?");
                    break;
            }
        }
        #endregion HelpMethods
    }
}

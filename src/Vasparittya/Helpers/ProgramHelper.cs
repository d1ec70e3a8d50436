using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using Vasparittya.Extensions;
using Vasparittya.Models;
using TorroLor.Common.Localization;

namespace Vasparittya.Helpers
{
    /// <summary>
    /// Helper methods for handling Vasparittya program files.
    /// These methods are not intended to be invoked from the scrits.
    /// </summary>
    public static class ProgramHelper
    {
        /// <summary>
        /// Loads all libraries of a source folder.
        /// </summary>
        /// <param name="strings">Reference to the strings of Vasparittya.</param>
        /// <param name="sourceFolder">The source folder whose subfolders contain the libraries.</param>
        /// <returns>Returns a list of ProgramInfo instances.</returns>
        public static IReadOnlyList<ProgramInfo> LoadLibraries(StringDictionary strings, string sourceFolder)
        {
            var libraryEntries = new List<ProgramInfo>();
            // Only direct subfolders are scanned; a folder without a usable program.xml or sound
            // files yields null and is skipped.
            foreach (var folder in Directory.EnumerateDirectories(sourceFolder))
            {
                var libraryEntry = LoadLibrary(strings, folder);
                if (libraryEntry != null)
                    libraryEntries.Add(libraryEntry);
            }
            // Sort relies on ProgramInfo's own comparison, so the list order follows whatever it
            // compares.
            libraryEntries.Sort();
            return libraryEntries;
        }

        /// <summary>
        /// Loads a library from a folder.
        /// </summary>
        /// <param name="strings">Reference to the strings.</param>
        /// <param name="sourceFolder">The source folder with the program.xml file.</param>
        /// <returns>Returns a ProgramInfo instance if found, otherwise null.</returns>
        private static ProgramInfo LoadLibrary(StringDictionary strings, string sourceFolder)
        {
            // We need a program.xml file
            var fileName = Path.Combine(sourceFolder, "program.xml");
            // Without program.xml the folder is not treated as a library at all, even if it holds
            // sound files.
            if (File.Exists(fileName))
            {
                try
                {
                    // Any failure from here on, including a malformed file or a missing "file"
                    // attribute reaching Path.Combine, lands in the catch below.
                    var root = XDocument.Load(fileName).Root;

                    // Title
                    var title = root.StringAttribute("title", null);
                    // An empty or whitespace title falls back to the folder name, e.g. "Rain" for
                    // "...\Rain".
                    if (string.IsNullOrWhiteSpace(title))
                        title = Path.GetFileName(sourceFolder);

                    // Files
                    var files = new List<SoundFileInfo>();
                    // Every child element counts as a file entry regardless of its element name.
                    foreach (var file in root.Nodes().OfType<XElement>())
                    {
                        // Volume is optional, but must be between 0 and 100
                        var volume = (float)file.DoubleAttribute("volume", 100).Clamp(0, 100) / 100;
                        // Entries whose file does not exist are dropped silently rather than
                        // reported.
                        var f = Path.Combine(sourceFolder, file.StringAttribute("file", null));
                        if (File.Exists(f))
                            files.Add(new SoundFileInfo(f, volume));
                    }

                    // As an alternative we use all available sound files
                    if (!files.Any())
                    {
                        // Used only when no listed file exists; matches the extension
                        // case-insensitively at the end of the path, and these files play at full
                        // volume.
                        var regexPattern = new Regex(@"(?i)\.(wav|ogg|mp3|flac|mod|it|s3d|xm)$");
                        foreach (var file in Directory.EnumerateFiles(sourceFolder).Where(file => regexPattern.IsMatch(file)))
                            files.Add(new SoundFileInfo(file, 1));
                    }

                    // Does this library have files?
                    if (files.Any())
                    {
                        // Per-file volumes may reach 0, but the library volume below is clamped to
                        // at least 1, i.e. 0.01, so it is never fully silent.
                        return new ProgramInfo
                        {
                            // General attributes
                            Continuous = root.BoolAttribute("continuous", false),
                            Files = files,
                            Title = title,
                            SortingTitle = root.StringAttribute("sorting-title", null) ?? title,

                            // Modifiers
                            Overlap = root.BoolAttribute("overlap", true),
                            Analog = root.BoolAttribute("analog", true),
                            Restart = root.BoolAttribute("restart", false),

                            // Values
                            FadeIn = root.DoubleAttribute("fade-in", 0).Clamp(0, 60),
                            FadeOut = root.DoubleAttribute("fade-out", 0).Clamp(0, 60),
                            Wait = root.DoubleAttribute("wait", 0.5).Clamp(0, 600),

                            // Volume must be between 0.01 and 1
                            Volume = (float)root.DoubleAttribute("volume", 100).Clamp(1, 100) / 100,

                            // Source folder
                            SourceFolder = Path.GetFileName(sourceFolder),
                        };
                    }
                }
                catch
                {
                    // Reports the error with the folder name and then falls through to return
                    // null, so one bad library does not stop the others from loading.
                    strings.MessageBox("gLoadXmlError", "gErrorCaption", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, sourceFolder);
                }
            }
            // Also reached when program.xml parses but yields no existing sound files.
            return null;
        }
    }
}

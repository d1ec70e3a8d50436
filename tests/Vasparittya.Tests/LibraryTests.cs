/*
 * Loads library folders written by TestHelper.AddLibrary through ProgramHelper.LoadLibraries and
 * checks the resulting ProgramInfo list: attribute defaults and clamping, the fallback to every
 * sound file in the folder when no listed file exists, and that a malformed program.xml raises a
 * message box while the other folders still load. Each test instance gets its own temporary root
 * from NewFolder, so libraries written by other tests never show up.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TorroLor.Common;
using Vasparittya.Helpers;
using Vasparittya.Models;
using Xunit;

namespace Vasparittya.Tests
{
    public class LibraryTests
    {
        private readonly GenericManager _manager = new GenericManager("en", "hu");
        private readonly string _folder = TestHelper.NewFolder();

        [Fact]
        public void AttributesTakeTheirDefaultsAndAreClampedToTheirRanges()
        {
            // Plain's XML sets no attributes, so every value it yields is a default.
            TestHelper.AddLibrary(_folder, "Plain", "<program><file file='a.wav'/></program>", 1, "a.wav");
            // Every value is out of range: volume 500 becomes 1, fade-in -2 becomes 0, fade-out 99
            // becomes 60, wait 1000 becomes 600, and the file volume -5 becomes 0; missing.wav is
            // not on disk and is dropped, leaving one file.
            TestHelper.AddLibrary(_folder, "Loud", "<program title='Zed' sorting-title='A' volume='500' fade-in='-2' fade-out='99' wait='1000'>" +
                "<file file='a.wav' volume='-5'/><file file='missing.wav'/></program>", 1, "a.wav");

            IReadOnlyList<ProgramInfo> programs = ProgramHelper.LoadLibraries(_manager.Strings, _folder);

            // Loud sorts first on its sorting-title 'A', ahead of Plain, even though its displayed
            // title "Zed" is alphabetically later.
            Assert.Equal(new[] { "Zed", "Plain" }, programs.Select(x => x.Title));
            ProgramInfo loud = programs[0], plain = programs[1];
            Assert.Equal(new object[] { false, true, true, false, 0.0, 0.0, 0.5, 1f, 1f },
                new object[] { plain.Continuous, plain.Overlap, plain.Analog, plain.Restart, plain.FadeIn, plain.FadeOut, plain.Wait, plain.Volume, plain.Files[0].Volume });
            Assert.Equal(new object[] { 1f, 0.0, 60.0, 600.0, 0f, 1 },
                new object[] { loud.Volume, loud.FadeIn, loud.FadeOut, loud.Wait, loud.Files[0].Volume, loud.Files.Count });
            // SourceFolder keeps the folder name, not the title.
            Assert.Equal("Loud", loud.SourceFolder);
        }

        [Fact]
        public void WithoutListedFilesEverySoundFileOfTheFolderIsUsed()
        {
            // A title of one space counts as blank and falls back to the folder name; the only
            // listed file does not exist, so the folder's WAVs are used instead, and its volume of
            // 50 is not carried over.
            TestHelper.AddLibrary(_folder, "Rain", "<program title=' '><file file='gone.wav' volume='50'/></program>", 1, "a.wav", "b.WAV");
            // A non-sound file must be skipped, while b.WAV counts despite its upper-case
            // extension.
            File.WriteAllText(Path.Combine(_folder, "Rain", "notes.txt"), "");

            ProgramInfo rain = ProgramHelper.LoadLibraries(_manager.Strings, _folder).Single();

            Assert.Equal("Rain", rain.Title);
            // The names are sorted before comparing, so the order in which files were found
            // doesn't matter.
            Assert.Equal(new[] { "a.wav", "b.WAV" }, rain.Files.Select(x => Path.GetFileName(x.AbsolutePath)).OrderBy(x => x));
            Assert.All(rain.Files, x => Assert.Equal(1f, x.Volume));
        }

        [Fact]
        public void MalformedProgramXmlIsReportedAndTheOtherLibrariesLoad()
        {
            TestHelper.AddLibrary(_folder, "Bad", "<program><file", 1, "a.wav");
            TestHelper.AddLibrary(_folder, "Good", "<program/>", 1, "a.wav");
            var messages = new List<string>();
            // LoadLibraries blocks in a modal message box for the bad folder; this Windows Forms
            // timer still ticks inside that modal loop, records each open form's caption and
            // closes it so loading can continue.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                {
                    messages.Add(box.Text);
                    box.Close();
                }
            };
            timer.Start();

            IReadOnlyList<ProgramInfo> programs = ProgramHelper.LoadLibraries(_manager.Strings, _folder);
            // Disposing the timer stops it before the assertions, so it can't close forms opened
            // later.
            timer.Dispose();

            Assert.Equal("Good", programs.Single().Title);
            // Exactly one box must have appeared, with the localized error caption.
            Assert.Equal(new[] { _manager.Strings["gErrorCaption"] }, messages);
        }
    }
}

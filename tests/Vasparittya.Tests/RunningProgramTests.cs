/*
 * Builds a library of two WAV files of a given length, loads it through LoadLibraries into a
 * RunningProgram on an ISoundEngine, and drives Press, Release and Update. The engine's actions
 * are counted from its "irrKlang: ..." lines on standard output via ConsoleCapture. Update takes
 * elapsed seconds, while Thread.Sleep lets real playback of the short files finish, so the two
 * clocks are advanced together where a sound must end.
 */
using System.Linq;
using System.Threading;
using IrrKlang;
using TorroLor.Common;
using Vasparittya.Helpers;
using Xunit;

namespace Vasparittya.Tests
{
    /// <summary>
    /// What a library's attributes make a press, a release and the passing time do.
    /// </summary>
    public class RunningProgramTests
    {
        private readonly string _folder = TestHelper.NewFolder();

        /// <summary>
        /// Always writes a folder named "Library" under the test's own root, so it is meant to be
        /// called once per test: Single() expects exactly one library.
        /// </summary>
        private RunningProgram Load(string programXml, double seconds)
        {
            TestHelper.AddLibrary(_folder, "Library", programXml, seconds, "a.wav", "b.wav");
            var strings = new GenericManager("en", "hu").Strings;
            return new RunningProgram(new ISoundEngine(), ProgramHelper.LoadLibraries(strings, _folder).Single());
        }

        /// <summary>
        /// Rows: with default attributes a second press starts a second sound (2 starts); with
        /// overlap off it is refused (1 start); with restart the playing sound is stopped and
        /// started again (2 starts, 1 stop).
        /// </summary>
        [Theory]
        [InlineData("", true, 2, 0)]
        [InlineData("overlap='false'", false, 1, 0)]
        [InlineData("restart='true' overlap='false'", true, 2, 1)]
        public void OneShotPressWhileItsSoundPlaysOverlapsIsIgnoredOrRestarts(string attributes, bool secondPressActs, int starts, int stops)
        {
            // Five-second files make sure the first sound is still playing at the second press.
            RunningProgram program = Load($"<program {attributes}/>", 5);
            using (var output = new TestHelper.ConsoleCapture())
            {
                Assert.True(program.Press());
                Assert.Equal(secondPressActs, program.Press());
                Assert.Equal(starts, output.Count("irrKlang: start"));
                Assert.Equal(stops, output.Count("irrKlang: stop"));
            }
        }

        [Fact]
        public void OneShotWithoutOverlapPlaysAgainOnceItsSoundHasEnded()
        {
            // A 0.02 s file (160 bytes) is over after 60 ms of sleep, and the Update lets the
            // program notice, so a new press is accepted even though overlap is off.
            RunningProgram program = Load("<program overlap='false'/>", 0.02);
            program.Press();
            Thread.Sleep(60);
            program.Update(0.06);
            Assert.True(program.Press());
        }

        [Fact]
        public void ContinuousFadesInWaitsBeforeTheNextFileAndFadesOutOnTheNextPress()
        {
            // Trace: Press starts the first file at volume 0 for the fade-in; after 0.6 s of
            // updates the file has ended but the 0.5 s wait holds back the next file; at 1.05 s
            // the second file starts at full volume because the 1 s fade-in is over.
            RunningProgram program = Load("<program continuous='true' analog='false' fade-in='1' fade-out='0.5' wait='0.5'/>", 0.02);
            using (var output = new TestHelper.ConsoleCapture())
            {
                Assert.True(program.Press());
                Assert.Contains("volume: 0,", output.Lines.Last());
                program.Update(0.5);
                Thread.Sleep(60);
                program.Update(0.1);
                Assert.Equal(1, output.Count("irrKlang: start"));
                program.Update(0.45);
                Assert.Equal(2, output.Count("irrKlang: start"));
                Assert.Contains("volume: 1,", output.Lines.Last());

                // The second press starts a 0.5 s fade-out: no pause at 0.25 s, one pause at 0.55
                // s.
                Assert.True(program.Press());
                program.Update(0.25);
                Assert.Equal(0, output.Count("irrKlang: pause"));
                program.Update(0.3);
                Assert.Equal(1, output.Count("irrKlang: pause"));
            }
        }

        [Theory]
        [InlineData("false", "irrKlang: resume")]
        [InlineData("true", "irrKlang: stop")]
        public void ContinuousStartedAgainResumesItsSoundUnlessRestart(string restart, string firstLine)
        {
            // Press, press and an Update leave the sound stopped; the third press's first engine
            // line shows whether it resumes where it was or stops and starts over.
            RunningProgram program = Load($"<program continuous='true' analog='false' restart='{restart}'/>", 5);
            program.Press();
            program.Press();
            program.Update(0.01);
            using (var output = new TestHelper.ConsoleCapture())
            {
                program.Press();
                Assert.StartsWith(firstLine, output.Lines.First());
            }
        }

        [Fact]
        public void AnalogContinuousStopsOnRelease()
        {
            // Analog is on by default, so the sound lasts while the button is held: a repeated
            // press returns false, and only Release followed by an Update pauses it.
            RunningProgram program = Load("<program continuous='true'/>", 5);
            using (var output = new TestHelper.ConsoleCapture())
            {
                Assert.True(program.Press());
                Assert.False(program.Press());
                program.Update(0.01);
                Assert.Equal(0, output.Count("irrKlang: pause"));
                program.Release();
                program.Update(0.01);
                Assert.Equal(1, output.Count("irrKlang: pause"));
            }
        }
    }
}

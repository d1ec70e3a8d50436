/*
 * Shared fixtures for the tests: unique temporary folders, generated silent WAV files, library
 * folders, a message-loop pump, a recursive control search and a capture of standard output. The
 * assembly attribute runs the tests one at a time, because they share Console.Out, the keyboard
 * and LED state and WebRequest.DefaultWebProxy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Vasparittya.Tests
{
    internal static class TestHelper
    {
        public static string NewFolder()
        {
            // The "N" GUID format gives 32 hex digits, so each call yields a fresh folder; nothing
            // here deletes it.
            string folder = Path.Combine(Path.GetTempPath(), "vasparittya-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Writes a silent 8 kHz, 8-bit mono WAV of the given length.
        /// </summary>
        public static void WriteWav(string fileName, double seconds)
        {
            // At 8000 one-byte samples a second, bytes equal samples: 0.02 s gives 160 bytes, with
            // any fraction cut off.
            int size = (int)(8000 * seconds);
            using (var writer = new BinaryWriter(File.Create(fileName)))
            {
                writer.Write("RIFF".ToCharArray());
                // The RIFF size counts everything after it: "WAVE" (4) + fmt header (8) + fmt body
                // (16) + data header (8) = 36, plus the samples.
                writer.Write(36 + size);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                // PCM format 1, one channel, 8000 Hz, a byte rate of 8000 (8000 × 1 byte), block
                // align 1 and 8 bits per sample.
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(8000);
                writer.Write(8000);
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write("data".ToCharArray());
                writer.Write(size);
                // 128 is the midpoint of unsigned 8-bit PCM, so every sample is silence.
                writer.Write(Enumerable.Repeat((byte)128, size).ToArray());
            }
        }

        /// <summary>
        /// Makes a library folder with the given program.xml and WAV files.
        /// </summary>
        public static void AddLibrary(string root, string name, string programXml, double seconds, params string[] wavFiles)
        {
            string folder = Path.Combine(root, name);
            Directory.CreateDirectory(folder);
            // Passing null leaves the folder without program.xml, holding only the WAVs.
            if (programXml != null)
                File.WriteAllText(Path.Combine(folder, "program.xml"), programXml);
            foreach (string wav in wavFiles)
                WriteWav(Path.Combine(folder, wav), seconds);
        }

        /// <summary>
        /// Runs the message loop, so timers tick, until the condition holds or 10 seconds have passed.
        /// </summary>
        public static void PumpUntil(Func<bool> condition)
        {
            // Returns silently when the 10 s deadline passes, so the caller has to check the
            // condition again itself.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                // DoEvents handles pending messages so Windows Forms timers on this thread can
                // tick.
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Searches depth-first, adding each child before its own descendants; the parent itself is
        /// never included.
        /// </summary>
        public static List<T> FindAll<T>(Control parent) where T : Control
        {
            var found = new List<T>();
            foreach (Control child in parent.Controls)
            {
                if (child is T match)
                    found.Add(match);
                found.AddRange(FindAll<T>(child));
            }
            return found;
        }

        /// <summary>
        /// Collects what is written to standard output (the sound engine's and the LED's lines).
        /// </summary>
        public sealed class ConsoleCapture : IDisposable
        {
            /// <summary>
            /// Taken at construction, so Dispose restores whatever writer was in place before, even
            /// another capture.
            /// </summary>
            private readonly TextWriter _original = Console.Out;
            private readonly StringWriter _writer = new StringWriter();

            public ConsoleCapture()
            {
                Console.SetOut(_writer);
            }

            /// <summary>
            /// Splitting on '\n' and trimming removes the '\r' of Windows line endings; empty lines
            /// are dropped.
            /// </summary>
            public string[] Lines => _writer.ToString().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();

            /// <summary>
            /// Counts over everything written since construction, re-reading the whole buffer on
            /// each call.
            /// </summary>
            public int Count(string prefix) => Lines.Count(x => x.StartsWith(prefix));

            /// <summary>
            /// Must be disposed; otherwise Console.Out stays redirected into this buffer for every
            /// later test.
            /// </summary>
            public void Dispose() => Console.SetOut(_original);
        }
    }
}

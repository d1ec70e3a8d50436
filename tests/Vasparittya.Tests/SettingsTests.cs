/*
 * Covers the shared settings and update-check helpers: a ConfigIni round trip, GenericManager's
 * version comparison, ApiContent.Validate rejecting incomplete content, and GetContentInfo reading
 * from a local Python stub server. The server test points WebRequest.DefaultWebProxy at the stub
 * so requests reach it, and restores the proxy and kills the process in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using TorroLor.Common;
using TorroLor.Common.Config;
using TorroLor.Common.Models;
using ToolSet.ColorPicker.TorroLor.Common.Enums;
using Xunit;

namespace Vasparittya.Tests
{
    public class SettingsTests
    {
        private readonly string _folder = TestHelper.NewFolder();

        [Fact]
        public void ConfigValuesAreSavedOnEachWriteAndAMissingOneGivesTheDefault()
        {
            string file = Path.Combine(_folder, "settings.ini");
            // One instance writes and a separate instance reads, so the value must be on disk
            // without any explicit save call.
            new ConfigIni(file).WriteString("General", "Language", "hu");

            var reloaded = new ConfigIni(file);
            Assert.Equal("hu", reloaded.ReadString("General", "Language"));
            // A key in a section that was never written returns the given default.
            Assert.Equal("none", reloaded.ReadString("Other", "Language", "none"));
        }

        [Theory]
        [InlineData(0, 0, 0, 0, VersionStatus.UpToDate)]
        [InlineData(1, -5, 0, 0, VersionStatus.Outdated)]
        [InlineData(0, -1, 9, 9, VersionStatus.Newer)]
        [InlineData(0, 0, null, 5, VersionStatus.UpToDate)]
        [InlineData(0, 0, 1, 0, VersionStatus.Outdated)]
        [InlineData(0, 0, 0, 1, VersionStatus.Outdated)]
        public void OnlineVersionIsComparedPartByPartIgnoringZeroBuildAndRevision(int major, int minor, int? build, int revision, VersionStatus expected)
        {
            // Every row is an offset from the running assembly's version, so the expectations hold
            // whatever that version is.
            Version local = GenericManager.AssemblyVersion;
            // A null build stands for an online build number of 0.
            var online = new Version(local.Major + major, Math.Max(0, local.Minor + minor), local.Build + build ?? 0, local.Revision + revision);
            Assert.Equal(expected, GenericManager.CompareVersionWithLocal(online));
        }

        /// <summary>
        /// Each row breaks exactly one part: a blank page link, no file, a zero size or a negative
        /// build, while the MD5 stays 32 characters in every row.
        /// </summary>
        [Theory]
        [InlineData(" ", true, 32, 1, 0)]
        [InlineData("en/contents/x", false, 32, 1, 0)]
        [InlineData("en/contents/x", true, 32, 0, 0)]
        [InlineData("en/contents/x", true, 32, 1, -1)]
        public void ContentFromTheServerIsRejectedWhenAPartIsMissingOrInvalid(string pageLink, bool hasFile, int md5Length, ulong size, int build)
        {
            var content = new ApiContent
            {
                PageLink = pageLink,
                File = hasFile
                    ? new ApiContentFile { Link = "http://x/y.zip", MD5 = new string('a', md5Length), Size = size, Version = new ApiContentVersion { Major = 1, Build = build } }
                    : null
            };
            Assert.Throws<ContentApiFormatException>(() => content.Validate());
        }

        [Fact]
        public void ContentInfoIsReadFromTheContentServer()
        {
            string releases = Path.Combine(_folder, "vasparittya");
            Directory.CreateDirectory(releases);
            // The file name carries the version and the six-byte content "newest" gives the
            // expected size.
            File.WriteAllText(Path.Combine(releases, "1.10.2.0.zip"), "newest");
            string server = Path.Combine(FindRepositoryRoot(), "stubs", "content-server", "server.py");
            IWebProxy defaultProxy = WebRequest.DefaultWebProxy;
            // The stub is given 0 and the temp folder, and prints its address on its first line,
            // from which the text after the first colon is used as the port.
            using (Process process = Process.Start(new ProcessStartInfo("python3", $"\"{server}\" 0 \"{_folder}\"") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    string port = process.StandardOutput.ReadLine().Split(':')[1];
                    // DefaultWebProxy is process-wide, so routing it to the stub sends
                    // GetContentInfo's requests there whatever host they name; the finally block
                    // puts the old proxy back.
                    WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
                    var manager = new GenericManager("en", "hu") { WebContentID = "vasparittya" };

                    ApiContent content = manager.GetContentInfo();

                    // The page link is built from the manager's language code and the content ID.
                    Assert.Equal(manager.Strings.LanguageCode + "/contents/vasparittya", content.PageLink);
                    Assert.Equal("1.10.2.0", content.File.Version.ToString());
                    Assert.Equal(6UL, content.File.Size);
                    manager.WebContentID = "unknown";
                    // An ID the stub doesn't know must surface as a WebException.
                    Assert.Throws<WebException>(() => manager.GetContentInfo());
                }
                finally
                {
                    WebRequest.DefaultWebProxy = defaultProxy;
                    process.Kill();
                }
            }
        }

        /// <summary>
        /// Walks up from the test binaries' folder to the first ancestor containing "stubs"; there
        /// must be one, because above the root Parent is null and the next FullName access throws.
        /// </summary>
        private static string FindRepositoryRoot()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs")))
                folder = folder.Parent;
            return folder.FullName;
        }
    }
}

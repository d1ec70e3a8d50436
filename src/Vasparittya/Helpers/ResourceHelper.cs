using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using TorroLor.Common;

namespace Vasparittya.Helpers
{
    /// <summary>
    /// Contains helper methods for managing resources embedded in Vasparittya.
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// Opens the Vasparittya manual specified by the current language code.
        /// </summary>
        /// <param name="manager">The current Vasparittya manager instance, must not be null.</param>
        public static void OpenManual(GenericManager manager)
        {
            // The resource name depends on the lower-cased language code, so every supported
            // language needs a matching embedded manual.
            string resourceName = "Vasparittya.Resources.manual_" + manager.Strings.LanguageCode.ToLower() + ".html",
                fileName = Path.Combine(Application.StartupPath, manager.Strings["gOpenManualFileName"]);
            // An already existing file counts as success and is opened as is, so an older
            // extracted manual is not replaced.
            if (ExtractToFile(resourceName, fileName))
                Process.Start(fileName);
        }

        /// <summary>
        /// Extracts the specified byte array to a file, unless that file already exists.
        /// </summary>
        /// <param name="resource">The resources as an array of bytes, must not be null.</param>
        /// <param name="outputFileName">The file name to write the data to.</param>
        public static void ExtractToFile(byte[] resource, string outputFileName)
        {
            // An existing file is left untouched even when its content differs from the resource.
            if (!File.Exists(outputFileName))
            {
                using (var fileOut = new FileStream(outputFileName, FileMode.Create))
                    fileOut.Write(resource, 0, resource.Length);
            }
        }

        /// <summary>
        /// Extracts the specified resource data to the file, unless that file already exists.
        /// </summary>
        /// <param name="resourceName">The name of the assembly resource, e.g. "Resources.data.png".</param>
        /// <param name="outputFileName">The file name to write the data to.</param>
        public static bool ExtractToFile(string resourceName, string outputFileName)
        {
            // Returns true without touching the file when it already exists; false only when the
            // resource is missing or writing fails.
            if (!File.Exists(outputFileName))
            {
                var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                // GetManifestResourceStream returns null for an unknown resource name.
                if (stream == null)
                    return false;
                try
                {
                    // CreateNew throws if another process created the file after the check above,
                    // which is then reported as false.
                    using (var fileOut = new FileStream(outputFileName, FileMode.CreateNew))
                    {
                        stream.Seek(0, SeekOrigin.Begin);
                        stream.CopyTo(fileOut);
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    stream.Dispose();
                }
            }
            return true;
        }


        /// <summary>
        /// The folder is keyed by assembly name and major.minor version, so builds differing only
        /// in build or revision number share extracted files.
        /// </summary>
        private static string GetTempFolder()
        {
            var assemblyInfo = AssemblyName.GetAssemblyName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(Path.GetTempPath(),
                $"torrolor_hu-{assemblyInfo.Name}-v{assemblyInfo.Version.Major}.{assemblyInfo.Version.Minor}");
        }

        /// <summary>
        /// Returns false when the file is missing, so the caller writes it; otherwise compares
        /// SHA-1 hex strings of both contents.
        /// </summary>
        private static bool FilesEqual(byte[] fileRawDataA, string fileNameB)
        {
            using (var sha1 = new SHA1CryptoServiceProvider())
            {
                string hashA = BitConverter.ToString(sha1.ComputeHash(fileRawDataA)).Replace("-", string.Empty);
                if (File.Exists(fileNameB))
                {
                    byte[] fileRawDataB = File.ReadAllBytes(fileNameB);
                    string hashB = BitConverter.ToString(sha1.ComputeHash(fileRawDataB)).Replace("-", string.Empty);
                    return hashA == hashB;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads an embedded native assembly (dll).
        /// </summary>
        /// <param name="rawData">The raw data which was loaded using Assembly.GetManifestResourceStream().</param>
        /// <param name="dllFileName">Name of the output dll + extension.</param>
        /// <returns>The assembly instance or null.</returns>
        public static Assembly LoadUnmanagedAssembly(byte[] rawData, string dllFileName)
        {
            // Extracted files persist across runs; they are rewritten only when their content
            // differs from the embedded data.
            string tempFolder = GetTempFolder();
            if (!Directory.Exists(tempFolder))
                Directory.CreateDirectory(tempFolder);
            string assemblyFile = Path.Combine(tempFolder, dllFileName);
            if (!FilesEqual(rawData, assemblyFile))
            {
                File.WriteAllBytes(assemblyFile, rawData);
            }
            // Assembly.LoadFile loads from the exact temp path, so the file must be written before
            // this call.
            return Assembly.LoadFile(assemblyFile);
        }
    }
}

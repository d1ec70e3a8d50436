using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TorroLor.Common.Helpers
{
    /// <summary>
    /// Helps loading embedded resources.
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// Returns an image which is located in the "Resources" directory of this assembly, or null if not found.
        /// </summary>
        public static Bitmap GetBitmap(string name)
        {
            // The stream stays open for the bitmap's lifetime, as GDI+ reads from it later.
            var stream = GetResourceStream("TorroLor.Common.Resources." + name);
            if (stream != null)
            {
                return new Bitmap(stream);
            }

            return null;
        }

        /// <summary>
        /// Returns a resource stream for an embedded resource, or null if not found.
        /// </summary>
        /// <param name="resourceName">Search pattern. Partial names are verified with string#EndsWith.</param>
        public static Stream GetResourceStream(string resourceName)
        {
            var thisAssembly = Assembly.GetExecutingAssembly();
            // Matches by suffix, and the first match wins, so "Languages.en.xml" finds the file
            // under any namespace prefix. Only this assembly is searched.
            var found = thisAssembly.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith(resourceName));

            if (found == null)
            {
                return null;
            }

            return thisAssembly.GetManifestResourceStream(found);
        }
    }
}

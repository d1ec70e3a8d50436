/*
 * Reads an XML file and returns its root element, swallowing any load error.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Vasparittya.Helpers
{
    public static class XmlHelper
    {
        public static XElement TryLoadDocumentRoot(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                    return XDocument.Load(fileName)?.Root;
            }
            catch (Exception)
            {
                // ignored
            }
            // Reached when the file is absent or loading threw.
            return null;
        }
    }
}

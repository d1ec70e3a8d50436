/*
 * Maps the content API's top-level JSON object, holding the page link and the file entry, for
 * DataContractJsonSerializer, and checks it after deserialization.
 */
using System.Runtime.Serialization;
using TorroLor.Common;

namespace TorroLor.Common.Models
{
    [DataContract]
    public class ApiContent
    {
        [DataMember(Name = "page_link")]
        public string PageLink
        {
            get;
            set;
        }

        [DataMember(Name = "file")]
        public ApiContentFile File
        {
            get;
            set;
        }

        public override string ToString()
        {
            return string.Format("PageLink: \"{0}\"; File: {{ {1} }}", PageLink, File);
        }

        /// <summary>
        /// Checks its own fields first and then delegates to the file, so one call validates the
        /// whole tree; it throws ContentApiFormatException at the first problem found.
        /// </summary>
        public void Validate()
        {
            if (string.IsNullOrWhiteSpace(PageLink))
            {
                throw new ContentApiFormatException("Content definition from server is invalid.");
            }

            if (File == null)
            {
                throw new ContentApiFormatException("File not found on server.");
            }

            File.Validate();
        }
    }
}

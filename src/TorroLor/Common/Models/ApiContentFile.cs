/*
 * Describes the downloadable file in the server's content response (its link, checksum, size in
 * bytes and version), each mapped from a JSON field by name.
 */
using System;
using System.Runtime.Serialization;
using TorroLor.Common;

namespace TorroLor.Common.Models
{
    [DataContract]
    public class ApiContentFile
    {
        [DataMember(Name = "link")]
        public string Link
        {
            get;
            set;
        }

        [DataMember(Name = "md5")]
        public string MD5
        {
            get;
            set;
        }

        [DataMember(Name = "size")]
        public ulong Size
        {
            get;
            set;
        }

        [DataMember(Name = "version")]
        public ApiContentVersion Version
        {
            get;
            set;
        }

        public override string ToString()
        {
            return string.Format("Link: \"{0}\"; MD5: {1}; Size: {2}; Version: {3}", Link, MD5, Size, Version);
        }

        public void Validate()
        {
            // Rejects a blank link, an MD5 that is not exactly 32 characters long (the hex form of
            // a 16-byte hash), a zero size or a missing version; only then is the version itself
            // checked.
            if (string.IsNullOrWhiteSpace(Link) || string.IsNullOrWhiteSpace(MD5) || MD5.Length != 32 || Size <= 0 || Version == null)
            {
                throw new ContentApiFormatException("File definition from server is invalid.");
            }

            Version.Validate();
        }
    }
}

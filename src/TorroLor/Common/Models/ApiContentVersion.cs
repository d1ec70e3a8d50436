/*
 * Holds the four version numbers sent by the server and converts them to System.Version so they
 * can be compared with the local assembly version.
 */
using System;
using System.Runtime.Serialization;
using TorroLor.Common;

namespace TorroLor.Common.Models
{
    [DataContract]
    public class ApiContentVersion
    {
        [DataMember(Name = "major")]
        public int Major
        {
            get;
            set;
        }

        [DataMember(Name = "minor")]
        public int Minor
        {
            get;
            set;
        }

        [DataMember(Name = "build")]
        public int Build
        {
            get;
            set;
        }

        [DataMember(Name = "revision")]
        public int Revision
        {
            get;
            set;
        }

        /// <summary>
        /// The System.Version constructor throws ArgumentOutOfRangeException for negative parts, so
        /// Validate must run first, as GetContentInfo does.
        /// </summary>
        public Version ToVersion() => new Version(Major, Minor, Build, Revision);

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}.{3}", Major, Minor, Build, Revision);
        }

        public void Validate()
        {
            // Only negative values are rejected; zeros are allowed, and CompareVersionWithLocal
            // treats an online build or revision of 0 as not to be compared.
            if (Major < 0 || Minor < 0 || Build < 0 || Revision < 0)
            {
                throw new ContentApiFormatException("File version definition from server is invalid.");
            }
        }
    }
}

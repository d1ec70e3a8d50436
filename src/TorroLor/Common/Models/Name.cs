namespace TorroLor.Common.Models
{
    /// <summary>
    /// This class is used to store developer names.
    /// </summary>
    public class Name
    {
        public string First { get; }
        public string Last { get; set; }

        public Name(string first, string last)
        {
            First = first;
            Last = last;
        }

        /// <summary>
        /// Converts the names to <see cref="string"/> based on the preferred order of parts.
        /// </summary>
        public string ToString(string languageCode)
        {
            // Hungarian puts the family name first, for example "Doe Jane". A null code throws.
            if (languageCode.ToLower() == "hu")
            {
                return Last + " " + First;
            }

            return First + " " + Last;
        }
    }
}

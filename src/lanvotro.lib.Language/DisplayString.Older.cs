using System.Collections.Generic;

namespace lanvotro.lib.Language
{
    /// <summary>
    /// DisplayString Composition Class
    /// </summary>
    public class DisplayString
    {
        /// <summary>
        /// DisplayString Name (Application Name)
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// DisplayString Locale Info
        /// </summary>
        public string Locale { get; internal set; }

        /// <summary>
        /// DisplayString List for this DisplayString Name and Locale Info
        /// </summary>
        public Dictionary<string, string> Items { get; private set; }

        /// <summary>
        /// Initialize DisplayString
        /// </summary>
        internal DisplayString()
        {
            // Items is created once here and has no public setter. Callers read and fill this same
            // dictionary, and a repeated key there throws on Add.
            Items = new Dictionary<string, string>();
        }
    }
}

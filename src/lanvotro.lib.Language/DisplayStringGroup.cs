using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Reflection;
using System.Xml.Linq;
using System.IO;

namespace lanvotro.lib.Language
{
    /// <summary>
    /// DisplayString Compositon Class
    /// </summary>
    public class DisplayStringGroup
    {
        /// <summary>
        /// Clone of DisplayStringGroup is prohibited, please access key = 2E995669-C7C8-454F-B8C3-F9489024DE0D
        /// </summary>
        private const string _AccessKey = "2E995669-C7C8-454F-B8C3-F9489024DE0D";

        /// <summary>
        /// DisplayString list (Key is locale info)
        /// </summary>
        private Dictionary<string, DisplayString> _dstringList = new Dictionary<string, DisplayString>();

        /// <summary>
        /// Create instance of DisplayStringGroup with Access Key
        /// </summary>
        /// <param name="accessKey">access key to prevent cloning</param>
        public DisplayStringGroup(string accessKey)
        {
            // The match ignores case. A null key throws NullReferenceException.
            if (_AccessKey.ToLower() != accessKey.ToLower())
            {
                throw new ArgumentException("Invalid Access Key");
            }
        }

        /// <summary>
        /// Load (Append) DisplayString from Embedded Resource (XML Format)
        /// </summary>
        /// <param name="resourceName">embedded resource name</param>
        public void LoadDisplayStringFromEmbeddedResource(string resourceName)
        {
            // The resource is looked up in the starting executable, not this library. A missing
            // name gives a null stream, which StreamReader rejects.
            using (Stream s = System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream(resourceName))
            using (StreamReader r = new StreamReader(s))
            using (XmlReader xr = XmlReader.Create(new StringReader(r.ReadToEnd()), CreateSafeSettings()))
            {
                this.Add(XElement.Load(xr));
            }
        }

        /// <summary>
        /// Load (Append) DisplayString from File (XML Format)
        /// </summary>
        /// <param name="filePath">path to a file to be read</param>
        public void LoadDisplayStringFromFile(string filePath)
        {
            using (XmlReader xr = XmlReader.Create(filePath, CreateSafeSettings()))
            {
                this.Add(XElement.Load(xr));
            }
        }

        /// <summary>
        /// List of Locale Info (Key)
        /// </summary>
        public string[] Locales
        {
            // This is a new array each call, so changing it doesn't alter the group.
            get { return _dstringList.Keys.ToArray(); }
        }

        /// <summary>
        /// List of DisplayString
        /// </summary>
        public DisplayString[] DisplayStringList
        {
            get { return _dstringList.Values.ToArray(); }
        }

        /// <summary>
        /// Get DisplayString (Name and help string list) for supecified locale info
        /// </summary>
        /// <param name="locale">locale to get</param>
        /// <returns>DisplayString for locale info</returns>
        public DisplayString GetDisplayString(string locale)
        {
            DisplayString d;
            if (!_dstringList.TryGetValue(locale, out d))
            {
                // Unknown locales fall back to the set whose locale is exactly "default". If none
                // was loaded, KeyNotFoundException is thrown. A null locale throws
                // ArgumentNullException.
                d = _dstringList["default"];
            }
            return d;
        }

        /// <summary>
        /// Reader settings that do not resolve external entities
        /// </summary>
        /// <returns>reader settings</returns>
        private static XmlReaderSettings CreateSafeSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are skipped rather than rejected, and the null resolver keeps external
            // references from being fetched.
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            return settings;
        }

        /// <summary>
        /// Add DisplayString to internal list
        /// </summary>
        /// <param name="x">DisplayString XML Element</param>
        private void Add(XElement x)
        {
            // Expected layout is root, then lanvotro.lib.Language, then DisplayString with locale
            // and name, then Items, then Item with key. A missing element or attribute throws
            // NullReferenceException.
            XElement d = x.Element("lanvotro.lib.Language").Element("DisplayString");
            string locale = d.Attribute("locale").Value;
            string name = d.Attribute("name").Value;
            DisplayString ds = new DisplayString();
            ds.Locale = locale;
            ds.Name = name;
            ds.Items = new List<DisplayStringItem>();

            foreach (XElement item in d.Element("Items").Elements("Item"))
            {
                string key = item.Attribute("key").Value;
                string value = item.Value;

                // A key repeated within one file is kept twice; the indexer gives the earlier one.
                ds.Items.Add(new DisplayStringItem() { Key = key, Text = value });
            }

            // Each locale can be loaded only once. A second file with the same locale throws here,
            // after all its items were read.
            _dstringList.Add(locale, ds);
        }
    }
}

/*
 * Holds localized text sets read from XML, each with a locale and a list of key/text items. Call
 * Initialize first to create the shared Config list, then Load once per reader to append a set,
 * then SetCurrent to choose the set that Current exposes. Text is then fetched by key through the
 * indexer on that set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace lanvotro.lib.Language
{
    [XmlRoot(Namespace = "https://software.lanvotro.com/develop/lib/Language"), XmlType("DisplayString")]
    public class DisplayString
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("locale")]
        public string Locale { get; set; }

        [XmlArray("Items"), XmlArrayItem("Item")]
        public List<DisplayStringItem> Items { get; set; }

        public String this[string key]
        {
            get
            {
                // The first item whose key matches exactly supplies the text, so a missing key
                // gives null and a duplicate key resolves to the earlier item in file order.
                return Items.Where((k => k.Key == key)).Select((k => k.Text)).FirstOrDefault();
            }
        }

        
        static public List<DisplayString> Config { get; private set; }

        public static void Initialize()
        {
            Config = new List<DisplayString>();
        }
        public static DisplayString Current { get; private set; }

        /// <summary>
        /// An exact locale match wins, then the set whose locale is "default"; if neither exists,
        /// Current becomes null.
        /// </summary>
        public static void SetCurrent(string locale)
        {
            var selected = Config.Where(c => c.Locale == locale).FirstOrDefault();
            if (selected == null)
            {
                selected = Config.Where(c => c.Locale == "default").FirstOrDefault();
            }
            Current = selected;
        }

        public static void Load(TextReader reader)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DisplayString));

            // Config stays null until Initialize runs, so calling Load before it throws.
            Config.Add((DisplayString)serializer.Deserialize(reader));   
        }

        public static void TestWrite(string filePath)
        {
            var sample = new DisplayString();
            sample.Locale = "ja-JP";
            sample.Name = "日本語";
            sample.Items = new List<DisplayStringItem>();
            sample.Items.Add(new DisplayStringItem() { Key = "TestKey", Text = "Sample Text" });
            sample.Items.Add(new DisplayStringItem() { Key = "Shutdown", Text = "シャットダウン" });

            XmlSerializer serializer = new XmlSerializer(typeof(DisplayString));

            // UTF8Encoding(false) writes no byte-order mark, and the false append flag overwrites
            // any existing file.
            using (StreamWriter writer = new StreamWriter(filePath, false, new UTF8Encoding(false)))
            {
                serializer.Serialize(writer, sample);               
            }
            
        }
    }

    public class DisplayStringItem
    {
        [XmlAttribute("key")]
        public string Key { get; set; }

        [XmlText()]
        public string Text { get; set; }
    }

}

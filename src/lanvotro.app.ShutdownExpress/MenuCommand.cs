/*
 * The left menu's configuration: its items in file order, read from and saved to an XML file.
 * With no file yet, Load reads the default menu from Resources.DefaultMenuCommand.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using lanvotro.app.ShutdownExpress.Properties;

namespace lanvotro.app.ShutdownExpress
{
    public class MenuCommand
    {
        private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(MenuCommand));

        [XmlArray("Items"), XmlArrayItem("Item")]
        public List<MenuCommandItem> Items { get; set; }

        /// <summary>
        /// The file Load was given, where Save writes.
        /// </summary>
        private string _filePath;

        public static MenuCommand Load(string filePath)
        {
            using (TextReader reader = File.Exists(filePath)
                ? (TextReader)new StreamReader(filePath, new UTF8Encoding(false))
                : new StringReader(Resources.DefaultMenuCommand))
            {
                return Read(reader, filePath);
            }
        }

        public void Save()
        {
            using (StreamWriter writer = new StreamWriter(_filePath, false, new UTF8Encoding(false)))
            {
                _serializer.Serialize(writer, this);
            }
        }

        /// <summary>
        /// An independent copy for editing, saved to the same file.
        /// </summary>
        public MenuCommand Copy()
        {
            StringWriter writer = new StringWriter();
            _serializer.Serialize(writer, this);
            return Read(new StringReader(writer.ToString()), _filePath);
        }

        public static string ImageResourcePath(MenuCommandType type)
        {
            return "Assets/MenuIcon_" + type + ".png";
        }

        private static MenuCommand Read(TextReader reader, string filePath)
        {
            MenuCommand menuCommand = (MenuCommand)_serializer.Deserialize(reader);
            menuCommand._filePath = filePath;
            return menuCommand;
        }
    }

    public class MenuCommandItem
    {
        [XmlAttribute]
        public MenuCommandType Type { get; set; }

        [XmlAttribute]
        public string CustomText { get; set; }

        /// <summary>
        /// Restore apps, for shut down, restart and log off.
        /// </summary>
        [XmlAttribute]
        public bool OptionBoolean1 { get; set; }

        /// <summary>
        /// Hybrid, for shut down.
        /// </summary>
        [XmlAttribute]
        public bool OptionBoolean2 { get; set; }
    }
}

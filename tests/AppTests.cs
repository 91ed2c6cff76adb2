/*
 * Checks that MenuCommand's default menu holds every command once and that each command has an
 * image in the compiled resources. It also checks that an edited copy saves and loads back without
 * changing the copy it was made from. A third test checks that the built-in texts and every
 * Languages file define each key the menus, confirmations and Preferences read.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using lanvotro.app.ShutdownExpress;
using lanvotro.lib.Language;
using Xunit;

namespace lanvotro.Tests
{
    public class MenuCommandTests
    {
        /// <summary>
        /// Every enum value except SEPARATOR, so each real command the left menu can show.
        /// </summary>
        private static readonly MenuCommandType[] Commands = Enum.GetValues(typeof(MenuCommandType)).Cast<MenuCommandType>()
            .Where(t => t != MenuCommandType.SEPARATOR).ToArray();

        [Fact]
        public void WithoutAFileLoadsTheDefaultMenuWithAnImagePerCommand()
        {
            // A fresh GUID name in the temp folder never exists, so Load must fall back to its
            // default menu.
            var menu = MenuCommand.Load(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml"));

            var types = menu.Items.Select(i => i.Type).ToList();
            // Both sides are sorted and compared as sequences, so a duplicated or missing command
            // fails the test.
            Assert.Equal(Commands.OrderBy(t => t), types.Where(t => t != MenuCommandType.SEPARATOR).OrderBy(t => t));
            Assert.Contains(MenuCommandType.SEPARATOR, types);

            // "ShutdownExpress.g" is the WPF compiled resource set. Its keys are stored
            // lower-case, which is why each image path is lowered before the lookup.
            var images = new ResourceManager("ShutdownExpress.g", typeof(MenuCommand).Assembly)
                .GetResourceSet(CultureInfo.InvariantCulture, true, true).Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();
            foreach (var type in Commands)
            {
                Assert.Contains(MenuCommand.ImageResourcePath(type).ToLowerInvariant(), images);
            }
        }

        [Fact]
        public void EditedCopySavesAndLoadsBackWhileTheOriginalStays()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                var running = MenuCommand.Load(path);
                int count = running.Items.Count;

                // The edits below go to the copy only. The checks at the end confirm that running
                // still has its original items.
                var edited = running.Copy();
                // One item is removed and one is added, so the saved count equals the original
                // count.
                edited.Items.RemoveAt(0);
                edited.Items[0] = new MenuCommandItem { Type = MenuCommandType.Shutdown, CustomText = "Power off", OptionBoolean1 = true, OptionBoolean2 = true };
                edited.Items.Add(new MenuCommandItem { Type = MenuCommandType.Reboot, OptionBoolean1 = true });
                edited.Save();

                var loaded = MenuCommand.Load(path);
                Assert.Equal(count, loaded.Items.Count);
                Assert.Equal(new object[] { MenuCommandType.Shutdown, "Power off", true, true },
                    new object[] { loaded.Items[0].Type, loaded.Items[0].CustomText, loaded.Items[0].OptionBoolean1, loaded.Items[0].OptionBoolean2 });
                // CustomText was never set, so it loads back as null, and OptionBoolean2 loads
                // back as false.
                Assert.Equal(new object[] { MenuCommandType.Reboot, null, true, false },
                    new object[] { loaded.Items.Last().Type, loaded.Items.Last().CustomText, loaded.Items.Last().OptionBoolean1, loaded.Items.Last().OptionBoolean2 });

                Assert.Equal(count, running.Items.Count);
                // After RemoveAt(0), running.Items[1] is the item that edited replaced at index 0.
                // A null CustomText there shows that "Power off" did not reach the original.
                Assert.Null(running.Items[1].CustomText);
            }
            finally
            {
                // File.Delete does not throw when no file exists, so cleanup still works if Save
                // failed.
                File.Delete(path);
            }
        }
    }

    /// <summary>
    /// DisplayString is used only through static members. Sharing the collection keeps these tests
    /// from running in parallel with others that change that shared state.
    /// </summary>
    [Collection("DisplayString")]
    public class AppDisplayStringTests
    {
        private static readonly string[] Keys =
        {
            "MenuItem_About", "MenuItem_Help", "MenuItem_Preference", "MenuItem_Exit", "MenuItem_Shutdown", "MenuItem_Reboot",
            "MenuItem_Logoff", "MenuItem_Hibernate", "MenuItem_Suspend", "MenuItem_MonitorOff", "MenuItem_Lock",
            "Conf_Message_Logoff", "Conf_Title_Logoff", "Conf_Message_Reboot", "Conf_Title_Reboot", "Conf_Message_Shutdown", "Conf_Title_Shutdown",
            "Pref_Title", "Pref_ShutdownOptions", "Pref_RebootOptions", "Pref_MenuOptions", "Pref_Others", "Pref_Hybrid", "Pref_RestoreApps",
            "Pref_ViewLogoff", "Pref_ViewSuspend", "Pref_ViewHibernate", "Pref_RunOnLogon", "Pref_Lang",
            "Pref_Confirmation", "Pref_MenuType", "Pref_CustomText", "OK", "Cancel",
        };

        [Fact]
        public void DefaultTextsAndEveryLanguageFileHoldEveryKey()
        {
            // Loaded as App.StartApplication loads them.
            DisplayString.Initialize();
            string defaults = new ResourceManager("lanvotro.app.ShutdownExpress.Properties.Resources", typeof(MenuCommand).Assembly).GetString("DefaultDisplayString");
            DisplayString.Load(new StringReader(defaults));
            string[] files = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages"), "*.xml");
            // Requires at least one real translation file, so the key check covers more than the
            // defaults.
            Assert.Contains(files, f => Path.GetFileName(f) == "ja-JP.xml");
            foreach (string file in files)
            {
                using (var reader = new StreamReader(file))
                {
                    DisplayString.Load(reader);
                }
            }

            // Expects Config to list "default" first and then one set per file in GetFiles order,
            // each named by its file name without the extension.
            Assert.Equal(new[] { "default" }.Concat(files.Select(Path.GetFileNameWithoutExtension)), DisplayString.Config.Select(d => d.Locale));
            foreach (var set in DisplayString.Config)
            {
                // The message names the locale and the missing key, so a failure points to the
                // exact file and entry.
                Assert.All(Keys, k => Assert.False(string.IsNullOrEmpty(set[k]), set.Locale + " lacks " + k));
            }
        }
    }
}

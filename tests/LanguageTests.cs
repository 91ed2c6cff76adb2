/*
 * Tests the display-string loading and locale lookup. DisplayString is driven through its static
 * Initialize, Load and SetCurrent calls, so each test resets it first. DisplayStringGroup is an
 * instance that is built with an access key and loads XML files written to temp paths. The tests
 * check exact-locale lookup, the fallback to a "default" set, and the rejection of a bad key or a
 * repeated locale.
 */
using System;
using System.Collections.Generic;
using System.IO;
using lanvotro.lib.Language;
using Xunit;

namespace lanvotro.Tests
{
    /// <summary>DisplayString keeps its sets in static state, so these run one at a time.</summary>
    [Collection("DisplayString")]
    public class DisplayStringTests
    {
        /// <summary>
        /// Builds XML for one set in which name and locale are equal, holding a single Greeting
        /// item.
        /// </summary>
        private static string Set(string locale, string text)
        {
            return "<DisplayString xmlns=\"https://software.lanvotro.com/develop/lib/Language\" name=\"" + locale + "\" locale=\"" + locale + "\">"
                + "<Items><Item key=\"Greeting\">" + text + "</Item></Items></DisplayString>";
        }

        /// <summary>
        /// Initialize runs first so sets from earlier calls are dropped. The last block of the
        /// first test relies on this.
        /// </summary>
        private static void Load(params string[] sets)
        {
            DisplayString.Initialize();
            foreach (string set in sets)
            {
                DisplayString.Load(new StringReader(set));
            }
        }

        [Fact]
        public void SetCurrentPicksExactLocaleThenDefaultThenNull()
        {
            Load(Set("default", "Hello"), Set("ja-JP", "こんにちは"));

            DisplayString.SetCurrent("ja-JP");
            Assert.Equal("こんにちは", DisplayString.Current["Greeting"]);
            // An unknown key gives null rather than throwing.
            Assert.Null(DisplayString.Current["Missing"]);

            DisplayString.SetCurrent("fr-FR");
            Assert.Equal("default", DisplayString.Current.Locale);
            Assert.Equal("Hello", DisplayString.Current["Greeting"]);

            // After this reload only ja-JP exists, so fr-FR finds neither an exact match nor a
            // default, and Current becomes null.
            Load(Set("ja-JP", "こんにちは"));
            DisplayString.SetCurrent("fr-FR");
            Assert.Null(DisplayString.Current);
        }

        [Fact]
        public void TestWriteFileLoadsBack()
        {
            string path = Path.GetTempFileName();
            try
            {
                // Writes a file through DisplayString itself, then reads it back into a cleared
                // state. This shows the written format can be loaded and holds a ja-JP Shutdown
                // entry.
                DisplayString.TestWrite(path);
                DisplayString.Initialize();
                using (var reader = new StreamReader(path))
                {
                    DisplayString.Load(reader);
                }
                DisplayString.SetCurrent("ja-JP");
                Assert.Equal("シャットダウン", DisplayString.Current["Shutdown"]);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }

    public class DisplayStringGroupTests : IDisposable
    {
        private const string AccessKey = "2E995669-C7C8-454F-B8C3-F9489024DE0D";

        private readonly List<string> _files = new List<string>();

        /// <summary>
        /// Deletes every temp file that File created, after each test.
        /// </summary>
        public void Dispose()
        {
            _files.ForEach(System.IO.File.Delete);
        }

        private string File(string locale, string text)
        {
            string path = Path.GetTempFileName();
            _files.Add(path);
            // Group files wrap the set in a root element and a namespace-named element. Names get
            // a " name" suffix so they can be told apart from locales.
            System.IO.File.WriteAllText(path, "<root><lanvotro.lib.Language><DisplayString locale=\"" + locale + "\" name=\"" + locale + " name\">"
                + "<Items><Item key=\"Greeting\">" + text + "</Item></Items></DisplayString></lanvotro.lib.Language></root>");
            return path;
        }

        [Fact]
        public void LoadsFilesAndFallsBackToDefault()
        {
            // Lowercasing the key still passes, so the group compares the key without regard to
            // case.
            var group = new DisplayStringGroup(AccessKey.ToLower());
            group.LoadDisplayStringFromFile(File("default", "Hello"));
            group.LoadDisplayStringFromFile(File("de-DE", "Hallo"));

            // Locales come back in load order.
            Assert.Equal(new[] { "default", "de-DE" }, group.Locales);
            Assert.Equal(2, group.DisplayStringList.Length);
            Assert.Equal("de-DE name", group.GetDisplayString("de-DE").Name);
            Assert.Equal("Hallo", group.GetDisplayString("de-DE")["Greeting"]);
            // fr-FR was never loaded, so the lookup falls back to the default set.
            Assert.Equal("Hello", group.GetDisplayString("fr-FR")["Greeting"]);
        }

        [Fact]
        public void RejectsWrongAccessKeyAndRepeatedLocale()
        {
            Assert.Throws<ArgumentException>(() => new DisplayStringGroup("not the key"));

            var group = new DisplayStringGroup(AccessKey);
            group.LoadDisplayStringFromFile(File("de-DE", "Hallo"));
            // A second file for a locale that is already loaded is rejected instead of replacing
            // the first.
            Assert.Throws<ArgumentException>(() => group.LoadDisplayStringFromFile(File("de-DE", "Guten Tag")));
        }
    }
}

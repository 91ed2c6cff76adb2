/*
 * Checks two external helper executables, run under mono, against the Windows registry and their
 * command line. Each test builds throwaway user hives under HKEY_USERS, starts a helper through
 * Start, then inspects its exit code, the registry values it left behind, or its standard output.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace lanvotro.Tests
{
    public class HelperTests
    {
        private const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// Resolves exe against the test assembly's base directory and quotes the path, so a
        /// directory containing spaces stays one argument to mono. Output is redirected so the
        /// caller can read it.
        /// </summary>
        private static Process Start(string exe, string arguments)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            return Process.Start(info);
        }

        [Theory]
        [InlineData("mhunregrol")]
        [InlineData("evvanor")]
        public void DeletesTheValueFromEveryHiveAndKeepsOthers(string helper)
        {
            // A fresh GUID prefix keeps these hives apart from real ones and from earlier runs.
            string prefix = "test-" + Guid.NewGuid().ToString("N");
            string[] hives = { prefix + "-a", prefix + "-b", prefix + "-norun" };
            try
            {
                using (var run = Registry.Users.CreateSubKey(hives[0] + @"\" + RunKey))
                {
                    run.SetValue("Target App", "a.exe");
                    run.SetValue("Other App", "b.exe");
                }
                using (var run = Registry.Users.CreateSubKey(hives[1] + @"\" + RunKey))
                {
                    run.SetValue("Target App", "a.exe");
                }
                // The third hive has SOFTWARE but no Run key, so the helper must skip a hive
                // without that key and still exit 0.
                Registry.Users.CreateSubKey(hives[2] + @"\SOFTWARE").Close();

                // The quotes keep "Target App" as one argument despite its space.
                using (var p = Start(helper + ".exe", "\"Target App\""))
                {
                    p.WaitForExit();
                    Assert.Equal(0, p.ExitCode);
                }

                using (var run = Registry.Users.OpenSubKey(hives[0] + @"\" + RunKey))
                {
                    Assert.Equal(new[] { "Other App" }, run.GetValueNames());
                }
                using (var run = Registry.Users.OpenSubKey(hives[1] + @"\" + RunKey))
                {
                    Assert.Empty(run.GetValueNames());
                }
            }
            finally
            {
                foreach (string hive in hives)
                {
                    // Passing false tolerates hives that were never created if setup failed
                    // partway, so cleanup itself does not throw.
                    Registry.Users.DeleteSubKeyTree(hive, false);
                }
            }
        }

        [Theory]
        [InlineData("mhunregrol")]
        [InlineData("evvanor")]
        public void WithoutOneArgumentPrintsUsage(string helper)
        {
            using (var p = Start(helper + ".exe", ""))
            {
                // Reading output to the end before WaitForExit avoids a stall if the child fills
                // the redirected pipe.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(1, p.ExitCode);
                Assert.Contains("Usage: " + helper + " <Value Name>", output);
            }
        }
    }
}

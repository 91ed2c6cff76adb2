/*
 * Removes one named value from the Run key of every user hive loaded under HKEY_USERS. It returns
 * exit code 0 after the sweep, or prints usage and returns 1 on a wrong argument count.
 */
using System;

namespace lanvotro.helper.UnregStartup
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 1)
            {
                // Only hives currently loaded under HKEY_USERS are enumerated.
                foreach (string sid in Microsoft.Win32.Registry.Users.GetSubKeyNames())
                {
                    Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.Users.OpenSubKey(sid + "\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                    // Hives lacking this path return null and are skipped.
                    if (rk != null)
                    {
                        // Passing false means an absent value raises no exception, so a missing
                        // name is not an error.
                        rk.DeleteValue(args[0], false);
                        rk.Close();
                    }
                }
                return 0;
            }
            else
            {
                PrintUsage();
                return 1;
            }
        }
        private static void PrintUsage()
        {
            System.Console.WriteLine("Usage: evvanor <Value Name>");
            System.Console.WriteLine();
        }
    }
}

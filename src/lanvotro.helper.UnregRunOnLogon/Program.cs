/*
 * Deletes one named value from the Run key of every hive under HKEY_USERS; exits 0 after the
 * sweep, or prints usage and exits 1 unless given exactly one argument.
 */
using System;
using Microsoft.Win32;

namespace lanvotro.helper.UnregRunOnLogon
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 1)
            {
                foreach (string sid in Microsoft.Win32.Registry.Users.GetSubKeyNames())
                    {
                        // Opened writable so the delete is allowed; null when that hive has no Run
                        // key.
                        RegistryKey key = Registry.Users.OpenSubKey(sid + @"\SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                        if (key != null)
                        {
                            // Passing false means profiles lacking the value are skipped without
                            // an exception.
                            key.DeleteValue(args[0], false);
                            key.Close();
                        }
                }
                return 0;
            }
            PrintUsage();
            return 1;
        }

        static void PrintUsage()
        {
            Console.WriteLine("Usage: mhunregrol <Value Name>");
            Console.WriteLine();
        }
    }
}

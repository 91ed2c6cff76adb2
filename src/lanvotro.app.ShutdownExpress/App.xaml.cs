/*
 * Runs the tray application as a single instance. At startup a named mutex is tested without
 * waiting. If another process already holds it, this one exits. Otherwise it loads the built-in
 * display strings, then every XML file in the Languages folder beside the executable, and selects
 * the saved language. It then enables the shutdown privilege and creates the SystemIcon that owns
 * all tray UI. Because App.xaml sets OnExplicitShutdown, the process keeps running with no window
 * until Shutdown is called. Exit then disposes the icon and releases the mutex.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using lanvotro.lib.Language;
using lanvotro.lib.WinAPI;
using Microsoft.Win32;
using System.Reflection;
using System.IO;
using System.Windows.Interop;
using lanvotro.app.ShutdownExpress.Properties;
using System.Windows.Threading;

namespace lanvotro.app.ShutdownExpress
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        #region properties

        public static string VersionString
        {
            get
            {
                Version v = Assembly.GetExecutingAssembly().GetName().Version;
                return string.Format("{0}.{1}.{2}", v.Major, v.Minor, v.Revision);
            }
        }

        /// <summary>
        /// Logon start is stored as a value named _RunOnLogonAppName under the current user's Run
        /// key. The getter is true only when that value name exists. Any exception, including the
        /// one caused by OpenSubKey returning null when the key is missing, yields false.
        /// </summary>
        public static bool RunOnLogon
        {
            get
            {
                try
                {
                    using (var reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", false))
                    {
                        return reg.GetValueNames().Where(v => v == _RunOnLogonAppName).FirstOrDefault() != null;
                    }
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                using (var reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
                {
                    if (value)
                    {
                        reg.SetValue(_RunOnLogonAppName, System.Windows.Forms.Application.ExecutablePath, Microsoft.Win32.RegistryValueKind.String);
                    }
                    else
                    {
                        // Passing false lets turning the option off succeed when no value exists, so
                        // the setter is idempotent.
                        reg.DeleteValue(_RunOnLogonAppName, false);
                    }
                }
            }
        }

        #endregion

        #region fields

        private SystemIcon _systemIcon;

        private Mutex _mutex;

        /// <summary>
        /// Value name under the Run key. Both getter and setter match it exactly, so a renamed
        /// constant would not see entries written under the old name.
        /// </summary>
        private const string _RunOnLogonAppName = "Lanvotro ShutdownExpress SystemIcon";

        #endregion

        #region local functions

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                _mutex = new Mutex(false, "B0049CD6-11C7-4A8C-92AC-2AC2D4BEE9B4");
                // A zero timeout only tests ownership. False means another process holds the
                // mutex, so this instance closes its handle and sets the field to null. That keeps
                // Application_Exit from calling ReleaseMutex on a mutex it never owned.
                if (!_mutex.WaitOne(0, false))
                {
                    _mutex.Close();
                    _mutex = null;
                    Shutdown();
                    return;
                }

                StartApplication();
            }
            catch (Exception)
            {
                // Any startup failure, for example a language file that is not valid XML, ends
                // the process. Without this, OnExplicitShutdown would leave it running with no
                // tray icon.
                Shutdown();
            }
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // Disposing the icon removes it from the notification area; the null checks make a
            // second Exit pass harmless.
            if (_systemIcon != null)
            {
                _systemIcon.Dispose();
                _systemIcon = null;
            }

            if (_mutex != null)
            {
                // ReleaseMutex must run on the thread that acquired the mutex in
                // Application_Startup.
                _mutex.ReleaseMutex();
                _mutex = null;
            }
        }

        private void StartApplication()
        {
            // Order matters: embedded defaults load first, then each language file, and only after
            // all are loaded is the saved locale selected with SetCurrent.
            DisplayString.Initialize();
            using (StringReader reader = new StringReader(lanvotro.app.ShutdownExpress.Properties.Resources.DefaultDisplayString))
            {
                DisplayString.Load(reader);
            }
            // Without a Languages folder the app runs with the default texts alone.
            string languagesPath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Languages");
            if (Directory.Exists(languagesPath))
            {
                foreach (string filePath in Directory.GetFiles(languagesPath, "*.xml", SearchOption.TopDirectoryOnly))
                {
                    // Each language file is read as UTF-8.
                    using (StreamReader reader = new StreamReader(filePath, new System.Text.UTF8Encoding(false)))
                    {
                        DisplayString.Load(reader);
                    }
                }
            }
            DisplayString.SetCurrent(Settings.Default.Language);

            // set the token priviledge for restarting or shutting down
            AdjustToken();

            // Created last so the menus it builds take their texts from the language just
            // selected.
            _systemIcon = new SystemIcon();
        }

        private void AdjustToken()
        {
            // The token privilege calls exist only on NT-based Windows, so other platforms skip
            // them.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }

            IntPtr handle;
            // Opens this process's own token. The handle is closed at the end of the method.
            Advapi32.OpenProcessToken(Kernel32.GetCurrentProcess(), 0x00000020 | 0x00000008, out handle);

            // Enables exactly one privilege, the shutdown privilege that ExitWindowsEx in
            // SystemUtility needs for shutdown and reboot.
            Advapi32.TOKEN_PRIVILEGES privileges = new Advapi32.TOKEN_PRIVILEGES();
            privileges.Attributes = (Int32)Advapi32.TOKEN_PRIVILEGES.TOKEN_PRIVILEGES_SE.SE_PRIVILEGE_ENABLED;
            privileges.PrivilegeCount = 1;
            Advapi32.LookupPrivilegeValue(null, Advapi32.TOKEN_PRIVILEGES.TOKEN_PRIVILEGES_SN.SE_SHUTDOWN_NAME, out privileges.Luid);
            Advapi32.AdjustTokenPrivileges(handle, false, ref privileges, 0, IntPtr.Zero, IntPtr.Zero);

            Kernel32.CloseHandle(handle);
        }

        #endregion
    }
}

/*
 * Static wrappers that turn menu commands into Windows calls. ExitWindowsEx handles shutdown,
 * reboot and logoff, SetSuspendState handles hibernate and sleep, SC_MONITORPOWER messages switch
 * monitors, and LockWorkStation locks the session. Shutdown and reboot rely on the privilege App
 * enables at startup.
 */
using lanvotro.lib.WinAPI;
using forms = System.Windows.Forms;

namespace lanvotro.app.ShutdownExpress
{
    class SystemUtility
    {
        public static void SystemShutdown(bool restoreApp, bool hybrid)
        {
            // Hybrid adds EWX_HYBRID_SHUTDOWN to EWX_SHUTDOWN (alone it carries no shutdown, so
            // it would log off), and restoreApp ORs in EWX_RESTARTAPPS. For example, (true, false)
            // gives EWX_SHUTDOWN | EWX_RESTARTAPPS.
            User32.ExitWindowsEx(User32.ExitWindowsExFlags.EWX_SHUTDOWN | (hybrid ? User32.ExitWindowsExFlags.EWX_HYBRID_SHUTDOWN : 0) |
                (restoreApp ? User32.ExitWindowsExFlags.EWX_RESTARTAPPS : 0), 0);
        }

        public static void SystemReboot(bool restoreApp)
        {
            User32.ExitWindowsEx(User32.ExitWindowsExFlags.EWX_REBOOT | (restoreApp ? User32.ExitWindowsExFlags.EWX_RESTARTAPPS : 0), 0);
        }

        public static void SystemLogoff(bool restoreApp)
        {
            User32.ExitWindowsEx(User32.ExitWindowsExFlags.EWX_LOGOFF, 0);
        }

        public static void SystemHibernate()
        {
            // Both false: the suspend is not forced on applications, and wake events stay enabled.
            forms.Application.SetSuspendState(forms.PowerState.Hibernate, false, false);
        }

        public static void SystemSuspend()
        {
            forms.Application.SetSuspendState(forms.PowerState.Suspend, false, false);
        }

        /// <summary>
        /// True sends ES_CONTINUOUS alone, which clears the thread's keep-awake request. False adds
        /// ES_SYSTEM_REQUIRED, which holds the system awake until called again with true.
        /// </summary>
        public static void EnableSystemSuspend(bool enabled)
        {
            if (enabled)
            {
                Kernel32.SetThreadExecutionState(Kernel32.EXECUTION_STATE.ES_CONTINUOUS);
            }
            else
            {
                Kernel32.SetThreadExecutionState(Kernel32.EXECUTION_STATE.ES_CONTINUOUS | Kernel32.EXECUTION_STATE.ES_SYSTEM_REQUIRED);
            }
        }

        public static void MonitorPowerOff()
        {
            // Sends SC_MONITORPOWER with MONITOR_OFF through WM_SYSCOMMAND.
            User32.SendMessage(-1, User32.WM_SYSCOMMAND, User32.SC_MONITORPOWER, User32.MONITOR_OFF);
        }

        public static void MonitorPowerOn()
        {
            User32.SendMessage(-1, User32.WM_SYSCOMMAND, User32.SC_MONITORPOWER, User32.MONITOR_ON);
        }

        public static void LockWorkstation()
        {
            User32.LockWorkStation();
        }
    }
}

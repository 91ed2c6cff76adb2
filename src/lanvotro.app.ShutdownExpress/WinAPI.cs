/*
 * Windows API declarations that App and SystemUtility call, with Windows' own values. Windows is
 * the host of these calls; they run only there.
 */
using System;
using System.Runtime.InteropServices;

namespace lanvotro.lib.WinAPI
{
    /// <summary>
    /// Raw user32 entry points. SystemIcon calls DestroyIcon to free the HICON made by
    /// Bitmap.GetHicon, because Icon.FromHandle does not take ownership of that handle.
    /// </summary>
    public static class User32
    {
        [Flags]
        public enum ExitWindowsExFlags : uint
        {
            /// <summary>
            /// EWX_LOGOFF is zero, so HasFlag(EWX_LOGOFF) is true for every value. A logoff request
            /// is therefore marked only by leaving out EWX_SHUTDOWN and EWX_REBOOT.
            /// </summary>
            EWX_LOGOFF = 0x00000000,
            EWX_SHUTDOWN = 0x00000001,
            EWX_REBOOT = 0x00000002,
            /// <summary>
            /// SystemIcon's reboot item passes OptionBoolean1 as restoreApp, and that adds this
            /// flag to the reboot flags.
            /// </summary>
            EWX_RESTARTAPPS = 0x00000040,
            EWX_HYBRID_SHUTDOWN = 0x00400000,
        }

        /// <summary>
        /// Sent through SendMessage with wParam SC_MONITORPOWER. The lParam then selects the
        /// display state: MONITOR_ON (-1) turns displays on, and MONITOR_OFF (2) turns them off.
        /// </summary>
        public const uint WM_SYSCOMMAND = 0x0112;
        public const int SC_MONITORPOWER = 0xF170;
        public const int MONITOR_ON = -1;
        public const int MONITOR_OFF = 2;

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool ExitWindowsEx(ExitWindowsExFlags flags, uint reason);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(int hWnd, uint msg, int wParam, int lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool LockWorkStation();

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool DestroyIcon(IntPtr hIcon);
    }

    public static class Kernel32
    {
        [Flags]
        public enum EXECUTION_STATE : uint
        {
            /// <summary>
            /// With ES_CONTINUOUS, the requested state lasts until the next call that passes
            /// ES_CONTINUOUS. Without it, the request only resets the idle timer once.
            /// </summary>
            ES_SYSTEM_REQUIRED = 0x00000001,
            ES_CONTINUOUS = 0x80000000,
        }

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr handle);

        [DllImport("kernel32.dll")]
        public static extern EXECUTION_STATE SetThreadExecutionState(EXECUTION_STATE flags);
    }

    public static class Advapi32
    {
        /// <summary>TOKEN_PRIVILEGES holding one LUID_AND_ATTRIBUTES entry.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct TOKEN_PRIVILEGES
        {
            public Int32 PrivilegeCount;
            /// <summary>
            /// Filled by LookupPrivilegeValue's out Int64, which reads the two DWORD halves of a
            /// LUID as one value.
            /// </summary>
            public Int64 Luid;
            public Int32 Attributes;

            public enum TOKEN_PRIVILEGES_SE : int
            {
                SE_PRIVILEGE_ENABLED = 0x00000002,
            }

            public static class TOKEN_PRIVILEGES_SN
            {
                public const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";
            }
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool LookupPrivilegeValue(string systemName, string name, out Int64 luid);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool AdjustTokenPrivileges(IntPtr tokenHandle, bool disableAllPrivileges, ref TOKEN_PRIVILEGES newState,
            int bufferLength, IntPtr previousState, IntPtr returnLength);
    }
}

/*
 * Tray menu entry kinds. Zero, the default, is SEPARATOR, which UpdateMenuCommand renders as a
 * divider.
 */
using System.Xml.Serialization;

namespace lanvotro.app.ShutdownExpress
{
    public enum MenuCommandType
    {
        SEPARATOR = 0,
        Shutdown,
        Reboot,
        Logoff,
        Hibernate,
        Suspend,
        MonitorOff,
        LockWorkstation,
    }
}

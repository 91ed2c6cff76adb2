/*
 * Puts an icon in the notification area with two menus: a left click opens the power actions (log
 * off, suspend, hibernate, shut down, restart) and a right click opens about, help, preferences
 * and exit. The constructor builds the menu items from embedded images, takes their texts from
 * Lang.CurrentDisplayString and their visibility from Properties.Settings.Default. The preference
 * dialog writes those settings back, then the texts and visibility are applied again. Shutdown and
 * reboot first enable the shutdown privilege on the process token, then call ExitWindowsEx with
 * flags read from the settings at click time. Dispose releases the icon handle and the NotifyIcon.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using lanvotro.app.ShutdownExpress.Properties;
using lanvotro.lib.WinAPI;

namespace lanvotro.app.ShutdownExpress
{
    /// <summary>
    /// The icon becomes visible during construction, so each new instance adds another icon to the
    /// tray until Dispose is called on it.
    /// </summary>
    internal class SystemIcon : IDisposable
    {
        #region Fields

        /// <summary>
        /// Uninitialize disposes the tray icon and sets this field to null, so a second Dispose
        /// call finds nothing to release.
        /// </summary>
        private NotifyIcon _notify;
        
        /// <summary>
        /// Items of the right-button menu; their texts stay empty until SetDisplayText runs.
        /// </summary>
        private ToolStripMenuItem _menuItemAbout;
        private ToolStripMenuItem _menuItemHelp;
        private ToolStripMenuItem _menuItemPreference;
        private ToolStripMenuItem _menuItemExit;

        /// <summary>
        /// Items of the left-button menu; SetDisplayText sets their texts and VisibleMenuItems
        /// shows or hides each one from the settings.
        /// </summary>
        private ToolStripMenuItem _menuItemLogoff;
        private ToolStripMenuItem _menuItemSuspend;
        private ToolStripMenuItem _menuItemHibernate;
        private ToolStripMenuItem _menuItemShutdown;
        private ToolStripMenuItem _menuItemReboot;

        /// <summary>
        /// _menuR opens on a right click and _menuL on a left click; neither stays attached to the
        /// icon between clicks, see Notify_MouseUp.
        /// </summary>
        private ContextMenuStrip _menuR;
        private ContextMenuStrip _menuL;

        /// <summary>
        /// Kept so Uninitialize can destroy the icon handle that ImageToIcon creates.
        /// </summary>
        private Icon _icon;

        #endregion

        #region Initializer
        public SystemIcon()
        {
            // Everything is built here, so the icon is already visible when the constructor
            // returns.
            Initialize();
        }
        
        /// <summary>
        /// IDisposable
        /// </summary>
        public void Dispose()
        {
            // The second call finds both fields null and does nothing.
            Uninitialize();
        }

        /// <summary>
        /// Initializer
        /// </summary>
        private void Initialize()
        {
            // load resources
            _icon = ImageToIcon(LoadEmbeddedImage("SystemIcon.png"));

            // initialize menu
            _menuItemAbout = new ToolStripMenuItem();
            // Each item gets its handler here; the texts come later from SetDisplayText. About and
            // Help get no image.
            _menuItemAbout.Click += MenuItemAbout_Click;
            _menuItemHelp = new ToolStripMenuItem();
            _menuItemHelp.Click += MenuItemHelp_Click;
            _menuItemPreference = new ToolStripMenuItem();
            _menuItemPreference.Image = LoadEmbeddedImage("MenuIcon_Preference.png");
            _menuItemPreference.Click += MenuItemPreference_Click;
            _menuItemExit = new ToolStripMenuItem();
            _menuItemExit.Image = LoadEmbeddedImage("MenuIcon_Exit.png");
            _menuItemExit.Click += MenuItemExit_Click;
            _menuItemLogoff = new ToolStripMenuItem();
            _menuItemLogoff.Image = LoadEmbeddedImage("MenuIcon_Logoff.png");
            _menuItemLogoff.Click += MenuItemLogoff_Click;
            _menuItemSuspend = new ToolStripMenuItem();
            _menuItemSuspend.Image = LoadEmbeddedImage("MenuIcon_Suspend.png");
            _menuItemSuspend.Click += MenuItemSuspend_Click;
            _menuItemHibernate = new ToolStripMenuItem();
            _menuItemHibernate.Image = LoadEmbeddedImage("MenuIcon_Hibernate.png");
            _menuItemHibernate.Click += MenuItemHibernate_Click;
            _menuItemShutdown = new ToolStripMenuItem();
            _menuItemShutdown.Image = LoadEmbeddedImage("MenuIcon_Shutdown.png");
            _menuItemShutdown.Click += MenuItemShutdown_Click;
            _menuItemReboot = new ToolStripMenuItem();
            _menuItemReboot.Image = LoadEmbeddedImage("MenuIcon_Reboot.png");
            _menuItemReboot.Click += MenuItemReboot_Click;

            // Items appear in the order they are added; the separators split the menu into info,
            // settings and exit groups.
            _menuR = new ContextMenuStrip();
            _menuR.Items.Add(_menuItemAbout);
            _menuR.Items.Add(_menuItemHelp);
            _menuR.Items.Add(new ToolStripSeparator());
            _menuR.Items.Add(_menuItemPreference);
            _menuR.Items.Add(new ToolStripSeparator());
            _menuR.Items.Add(_menuItemExit);

            // Hidden items keep their place in this order and reappear there when the settings
            // make them visible again.
            _menuL = new ContextMenuStrip();
            _menuL.Items.Add(_menuItemLogoff);
            _menuL.Items.Add(_menuItemSuspend);
            _menuL.Items.Add(_menuItemHibernate);
            _menuL.Items.Add(_menuItemShutdown);
            _menuL.Items.Add(_menuItemReboot);

            // initialize NotifyIcon
            _notify = new NotifyIcon();
            // This is the same Icon object as _icon, whose handle Uninitialize destroys.
            _notify.Icon = _icon;
            // Left null so that NotifyIcon never opens a menu on its own; Notify_MouseUp attaches
            // one only for the length of a click.
            _notify.ContextMenuStrip = null;
            _notify.MouseUp += Notify_MouseUp;
            _notify.Visible = true;

            // Visibility and texts are applied once the items exist; the preference handler makes
            // the same two calls after the dialog is confirmed.
            VisibleMenuItems();
            SetDisplayText();
        }

        /// <summary>
        /// Show menu on mouse clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Notify_MouseUp(object sender, MouseEventArgs e)
        {
            // select menu by clicked button
            switch (e.Button)
            {
                // A left click picks the power menu and a right click the info menu; any other
                // button leaves ContextMenuStrip null, so nothing opens.
                case MouseButtons.Left:
                    _notify.ContextMenuStrip = _menuL;
                    break;
                case MouseButtons.Right:
                    _notify.ContextMenuStrip = _menuR;
                    break;
            }

            if (_notify.ContextMenuStrip != null)
            {
                // Calls NotifyIcon's non-public ShowContextMenu method by reflection, which shows
                // the attached strip at the cursor; this opens a menu for a left click too.
                typeof(NotifyIcon).GetMethod("ShowContextMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_notify, null);
                // Detached right away, so a later right click cannot show the left menu and the
                // next click starts from null again.
                _notify.ContextMenuStrip = null;
            }
        }
        #endregion

        #region Display

        /// <summary>
        /// Set Menu Text
        /// </summary>
        private void SetDisplayText()
        {
            // The tooltip text is fixed. Every menu text is looked up by key in
            // Lang.CurrentDisplayString, so a changed language shows only after this method runs
            // again.
            _notify.Text = "Shutdown Express";
            _menuItemExit.Text = Lang.CurrentDisplayString.Items["MenuItem_Exit"];
            _menuItemAbout.Text = Lang.CurrentDisplayString.Items["MenuItem_About"];
            _menuItemHelp.Text = Lang.CurrentDisplayString.Items["MenuItem_Help"];
            _menuItemPreference.Text = Lang.CurrentDisplayString.Items["MenuItem_Preference"];
            _menuItemLogoff.Text = Lang.CurrentDisplayString.Items["MenuItem_Logoff"];
            _menuItemSuspend.Text = Lang.CurrentDisplayString.Items["MenuItem_Suspend"];
            _menuItemHibernate.Text = Lang.CurrentDisplayString.Items["MenuItem_Hibernate"];
            _menuItemShutdown.Text = Lang.CurrentDisplayString.Items["MenuItem_Shutdown"];
            _menuItemReboot.Text = Lang.CurrentDisplayString.Items["MenuItem_Reboot"];
        }

        /// <summary>
        /// Set Menu Visiblity
        /// </summary>
        private void VisibleMenuItems()
        {
            // The defaults are True for shutdown, reboot and logoff and False for suspend and
            // hibernate, so with no saved settings the left menu shows logoff, shutdown and
            // reboot.
            _menuItemLogoff.Visible = Properties.Settings.Default.VisibleMenuItemLogoff;
            _menuItemSuspend.Visible = Properties.Settings.Default.VisibleMenuItemSuspend;
            _menuItemHibernate.Visible = Properties.Settings.Default.VisibleMenuItemHibernate;
            _menuItemShutdown.Visible = Properties.Settings.Default.VisibleMenuItemShutdown;
            _menuItemReboot.Visible = Properties.Settings.Default.VisibleMenuItemReboot;
        }
        #endregion

        #region Native
        /// <summary>
        /// Reboot Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemReboot_Click(object sender, EventArgs e)
        {
            // With NoConfirmation true the reboot starts at once; otherwise a No answer returns
            // before anything happens, and Yes is the default button.
            if (!Properties.Settings.Default.NoConfirmation)
            {
                if (DialogResult.No == MessageBox.Show("Do you wait to restart the system?",
                                                    "Restart Confirmation",
                                                    MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Question,
                                                    MessageBoxDefaultButton.Button1))
                {
                    // do nothing
                    return;
                }
            }
            // The option is read at click time, so a saved preference takes effect without
            // restarting the application.
            SystemReboot(Properties.Settings.Default.RebootOptionRestartApps);
        }

        /// <summary>
        /// Shutdown Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemShutdown_Click(object sender, EventArgs e)
        {
            // The same confirmation rule as reboot, controlled by the same NoConfirmation setting.
            if (!Properties.Settings.Default.NoConfirmation)
            {
                if (DialogResult.No == MessageBox.Show("Do you wait to shut down the system?",
                                                    "Shutdown Confirmation",
                                                    MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Question,
                                                    MessageBoxDefaultButton.Button1))
                {
                    // do nothing
                    return;
                }
            }
            // Both options are read at click time; with their False defaults only EWX_SHUTDOWN is
            // passed.
            SystemShutdown(Properties.Settings.Default.ShutdownOptionRestartApps, Properties.Settings.Default.ShutdownOptionHybrid);
        }

        /// <summary>
        /// Hibernate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemHibernate_Click(object sender, EventArgs e)
        {
            // Hibernate, suspend and logoff ask for no confirmation, whatever NoConfirmation
            // holds.
            SystemHibernate();
        }

        /// <summary>
        /// Suspend
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemSuspend_Click(object sender, EventArgs e)
        {
            SystemSuspend();
        }

        /// <summary>
        /// Logoff
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemLogoff_Click(object sender, EventArgs e)
        {
            SystemLogoff();
        }

        /// <summary>
        /// Exit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemExit_Click(object sender, EventArgs e)
        {
            // Shuts down the WPF application that hosts this icon; releasing the icon depends on a
            // Dispose call on this instance.
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Show/Update Preference Window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemPreference_Click(object sender, EventArgs e)
        {
            // Only one preference window is opened: one that is already open is found among the
            // application's windows and only activated.
            var preferenceView = System.Windows.Application.Current.Windows.OfType<PreferenceView>().FirstOrDefault();
            if (preferenceView == null)
            {
                preferenceView = new PreferenceView();
                // The view model comes from the new view's DataContext and is filled from the
                // saved settings and App.RunOnLogon before the dialog is shown.
                var preferenceViewModel = (PreferenceViewModel)preferenceView.DataContext;
                preferenceViewModel.ViewLogoff = Properties.Settings.Default.VisibleMenuItemLogoff;
                preferenceViewModel.ViewSuspend = Properties.Settings.Default.VisibleMenuItemSuspend;
                preferenceViewModel.ViewHibernate = Properties.Settings.Default.VisibleMenuItemHibernate;
                preferenceViewModel.ShutdownOptionHybrid = Properties.Settings.Default.ShutdownOptionHybrid;
                preferenceViewModel.ShutdownOptionRestartApps = Properties.Settings.Default.ShutdownOptionRestartApps;
                preferenceViewModel.RebootOptionRestartApps = Properties.Settings.Default.RebootOptionRestartApps;
                preferenceViewModel.RunOnLogon = App.RunOnLogon;
                preferenceViewModel.Locale = Properties.Settings.Default.Language;

                // show dialog
                if (true == preferenceView.ShowDialog())
                {
                    // ShowDialog returns a nullable bool; only true writes anything back, while
                    // false or null leave all settings unchanged.
                    Properties.Settings.Default.VisibleMenuItemLogoff = preferenceViewModel.ViewLogoff;
                    Properties.Settings.Default.VisibleMenuItemSuspend = preferenceViewModel.ViewSuspend;
                    Properties.Settings.Default.VisibleMenuItemHibernate = preferenceViewModel.ViewHibernate;
                    Properties.Settings.Default.ShutdownOptionHybrid = preferenceViewModel.ShutdownOptionHybrid;
                    Properties.Settings.Default.ShutdownOptionRestartApps = preferenceViewModel.ShutdownOptionRestartApps;
                    Properties.Settings.Default.RebootOptionRestartApps = preferenceViewModel.RebootOptionRestartApps;
                    Properties.Settings.Default.Language = preferenceViewModel.Locale;
                    // Save persists the user-scoped settings before RunOnLogon is applied and the
                    // language is switched.
                    Properties.Settings.Default.Save();
                    App.RunOnLogon = preferenceViewModel.RunOnLogon;
                    // The language changes before SetDisplayText below, so the menu texts are read
                    // in the new locale.
                    Lang.ChangeDisplayString(preferenceViewModel.Locale);

                    // update menu
                    VisibleMenuItems();
                    SetDisplayText();
                }
            }
            else
            {
                // only update activation
                preferenceView.Activate();
            }
        }

        /// <summary>
        /// Open Web Site
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemHelp_Click(object sender, EventArgs e)
        {
            // Passes the HelpUrl setting to Process.Start to open it. HelpUrl is
            // application-scoped and has no setter, so the preference dialog cannot change it.
            System.Diagnostics.Process.Start(Properties.Settings.Default.HelpUrl);
        }

        /// <summary>
        /// Show/Update About Window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemAbout_Click(object sender, EventArgs e)
        {
            // The same single-window rule as preferences, but the about window opens modeless with
            // Show.
            var aboutView = System.Windows.Application.Current.Windows.OfType<AboutView>().FirstOrDefault();
            if (aboutView == null)
            {
                aboutView = new AboutView();
                aboutView.Show();
            }
            else
            {
                // only update activation
                aboutView.Activate();
            }
        }
        #endregion

        #region Finalizer
        /// <summary>
        /// Finnalize
        /// </summary>
        private void Uninitialize()
        {
            // Locks on the instance so that two concurrent Dispose calls cannot release the same
            // handle twice.
            lock (this)
            {
                if (_icon != null)
                {
                    // The handle came from GetHicon in ImageToIcon and is destroyed explicitly
                    // before the Icon wrapper is disposed.
                    User32.DestroyIcon(_icon.Handle);
                    _icon.Dispose();
                    _icon = null;
                }

                if (_notify != null)
                {
                    _notify.Dispose();
                    _notify = null;
                }
            }
        }
        #endregion

        #region SystemControll
        /// <summary>
        /// With restartApps true and fasterStartup false the flags are EWX_SHUTDOWN |
        /// EWX_RESTARTAPPS; the second argument, the reason code, is 0.
        /// </summary>
        private void SystemShutdown(bool restartApps, bool fasterStartup)
        {
            // The shutdown privilege is enabled before ExitWindowsEx, which needs it to shut down
            // the system.
            AdjustToken();
            // The hybrid option adds EWX_FAST_SHUTDOWN to EWX_SHUTDOWN. Restarting apps is
            // an extra flag that is OR'ed in, and 0 adds nothing.
            User32.ExitWindowsEx(User32.ExitWindowsExFlags.EWX_SHUTDOWN | (fasterStartup ? User32.ExitWindowsExFlags.EWX_FAST_SHUTDOWN : 0) |
                                    (restartApps ? User32.ExitWindowsExFlags.EWX_RESTARTAPPS : 0), 0);
        }

        /// <summary>
        /// Follows the same pattern as SystemShutdown, with EWX_REBOOT and no hybrid option.
        /// </summary>
        private void SystemReboot(bool restartApps)
        {
            AdjustToken();
            User32.ExitWindowsEx(User32.ExitWindowsExFlags.EWX_REBOOT | 
                                    (restartApps ? User32.ExitWindowsExFlags.EWX_RESTARTAPPS : 0), 0);
        }

        /// <summary>
        /// Unlike shutdown and reboot, logoff runs without AdjustToken.
        /// </summary>
        private void SystemLogoff()
        {
            User32.ExitWindowsEx(User32.ExitWindowsExFlags.EWX_LOGOFF, 0);
        }

        private void SystemSuspend()
        {
            // The call is not forced and wake events stay enabled; SystemHibernate makes the same
            // call with PowerState.Hibernate.
            System.Windows.Forms.Application.SetSuspendState(PowerState.Suspend, false, false);
        }

        private void SystemHibernate()
        {
            System.Windows.Forms.Application.SetSuspendState(PowerState.Hibernate, false, false);
        }

        private void AdjustToken()
        {
            // On platforms other than Win32NT the method returns without touching any token.
            if (System.Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }

            IntPtr htok;
            // Opens the current process token with the access mask 40 (32 | 8); htok is closed at
            // the end of this method.
            Advapi32.OpenProcessToken(Kernel32.GetCurrentProcess(), 32U | 8U, out htok);

            Advapi32.TOKEN_PRIVILEGES tp = new Advapi32.TOKEN_PRIVILEGES();
            // One privilege entry with attribute value 2; its LUID is filled in by
            // LookupPrivilegeValue below.
            tp.Attributes = 2;
            tp.PrivilegeCount = 1;

            // A null system name looks up SeShutdownPrivilege on the local system.
            Advapi32.LookupPrivilegeValue(null, "SeShutdownPrivilege", out tp.Luid);
            // Applies the single entry to the token; no previous state is requested, so the buffer
            // length is 0 and both pointers are zero.
            Advapi32.AdjustTokenPrivileges(htok, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero);

            Kernel32.CloseHandle(htok);
        }
        #endregion

        #region Embedded Images

        /// <summary>
        /// Takes a file name from the Embedded_Images folder: for example "MenuIcon_Exit.png"
        /// becomes "lanvotro.app.ShutdownExpress.Embedded_Images.MenuIcon_Exit.png". The caller
        /// owns the returned Bitmap.
        /// </summary>
        public Image LoadEmbeddedImage(string name)
        {
            // The resource name is the namespace plus the folder name plus the file name. A
            // misspelt name yields no stream. The image is copied, because an image read from a
            // stream needs that stream for as long as it lives.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("lanvotro.app.ShutdownExpress.Embedded_Images." + name))
            using (var image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }

        /// <summary>
        /// Expects a Bitmap, such as the one LoadEmbeddedImage returns; the cast throws
        /// InvalidCastException for any other Image. The image passed in is disposed here, so the
        /// caller must not use it afterwards.
        /// </summary>
        public Icon ImageToIcon(Image image)
        {
            var bitmap = (Bitmap)image;
            var icon = Icon.FromHandle(bitmap.GetHicon());
            // The bitmap can be disposed once GetHicon has returned, because the icon is built
            // from that handle, not from the bitmap. The icon does not own that handle, so
            // Uninitialize destroys it.
            bitmap.Dispose();
            return icon;
        }

        #endregion
    }
}

/*
 * Owns the notification-area icon and its two menus. Left click shows power commands built from
 * MenuCommandConfig.xml, kept beside the per-user configuration file. Right click shows About,
 * Help, Preferences and Exit. No menu stays attached to the icon: on mouse-up the menu for that
 * button is attached, opened through NotifyIcon's non-public ShowContextMenu, and then detached.
 * Each power item carries its MenuCommandItem in Tag, and its handler passes that item's options
 * to SystemUtility, for logoff, reboot and shutdown only after an optional confirmation shown over
 * dimmed screens. Preferences writes its results back and then rebuilds texts, menus and icon.
 */
using lanvotro.lib.Language;
using lanvotro.lib.WinAPI;
using lanvotro.app.ShutdownExpress.Properties;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Point = System.Windows.Point;

namespace lanvotro.app.ShutdownExpress
{
    /// <summary>
    /// Created once by App after the language is set, and disposed by App on exit.
    /// </summary>
    class SystemIcon : IDisposable
    {
        #region fields

        /// <summary>
        /// Current menu configuration. It is replaced by the Preferences result, saved there, and
        /// read by UpdateMenuCommand.
        /// </summary>
        private MenuCommand _menuCommand;

        private NotifyIcon _notify;
        /// <summary>
        /// Icon wrapped around a bitmap's HICON. It is kept so it can be disposed when replaced and
        /// in Uninitialize.
        /// </summary>
        private Icon _icon;

        private ToolStripMenuItem _menuItemAbout;
        private ToolStripMenuItem _menuItemHelp;
        private ToolStripMenuItem _menuItemPreference;
        private ToolStripMenuItem _menuItemExit;

        /// <summary>
        /// _menu_L holds the power commands and _menu_R the application items. Either one is
        /// attached to _notify only while it is being shown.
        /// </summary>
        private ContextMenuStrip _menu_L, _menu_R;

        #endregion

        public SystemIcon()
        {
            Initialize();
        }

        #region IDisposable impl

        public void Dispose()
        {
            Uninitialize();
        }

        #endregion

        #region local functions

        /// <summary>
        /// Fields are set to null after disposal, so repeated calls do nothing. The lock keeps two
        /// callers from disposing the same object.
        /// </summary>
        private void Uninitialize()
        {
            lock (this)
            {
                if (_icon != null)
                {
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

        /// <summary>
        /// The right-menu items must exist before InitMenuCommand, because it calls
        /// UpdateDisplayText, which sets their Text. _notify must exist before
        /// UpdateSystemIconImage assigns its Icon.
        /// </summary>
        private void Initialize()
        {
            _menu_L = new ContextMenuStrip();
            _menu_R = new ContextMenuStrip();

            #region menu on right mouse button

            _menuItemAbout = new ToolStripMenuItem();
            _menuItemAbout.Click += new EventHandler(MenuItemAbout_Click);

            _menuItemHelp = new ToolStripMenuItem();
            _menuItemHelp.Click += new EventHandler(MenuItemHelp_Click);

            _menuItemPreference = new ToolStripMenuItem();
            _menuItemPreference.Click += new EventHandler(MenuItemPreference_Click);
            // Menu images are loaded from application resources through GetResourceImage, the same
            // loader the power items use.
            _menuItemPreference.Image = GetResourceImage("Assets/MenuIcon_Preference.png");

            _menuItemExit = new ToolStripMenuItem();
            _menuItemExit.Click += new EventHandler(MenuItemExit_Click);
            _menuItemExit.Image = GetResourceImage("Assets/MenuIcon_Exit.png");

            _menu_R.Items.Add(_menuItemAbout);
            _menu_R.Items.Add(_menuItemHelp);
            _menu_R.Items.Add(new ToolStripSeparator());
            _menu_R.Items.Add(_menuItemPreference);
            _menu_R.Items.Add(new ToolStripSeparator());
            _menu_R.Items.Add(_menuItemExit);

            #endregion

            InitMenuCommand();

            _notify = new NotifyIcon();
            _notify.Text = "Shutdown Express";
            // Left null so Windows Forms does not open a menu by itself; Notify_MouseUp chooses
            // one per button.
            _notify.ContextMenuStrip = null;
            _notify.MouseUp += Notify_MouseUp;
            _notify.Visible = true;

            UpdateSystemIconImage(Settings.Default.SystemIconImageResourcePath);
        }

        private void InitMenuCommand()
        {
            string menuCommandFilePath = Path.Combine(Directory.GetParent(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath).FullName, "MenuCommandConfig.xml");

            _menuCommand = MenuCommand.Load(menuCommandFilePath);

            // Texts are set before the left menu is built so both use the same current language.
            UpdateDisplayText();
            UpdateMenuCommand();
        }

        private void UpdateDisplayText()
        {
            _menuItemAbout.Text = DisplayString.Current["MenuItem_About"];
            _menuItemHelp.Text = DisplayString.Current["MenuItem_Help"];
            _menuItemPreference.Text = DisplayString.Current["MenuItem_Preference"];
            _menuItemExit.Text = DisplayString.Current["MenuItem_Exit"];
        }

        /// <summary>
        /// Rebuilds the left menu from _menuCommand.Items in order. A non-empty CustomText replaces
        /// the localized text, so an item with CustomText "Power off" shows that text in every
        /// language. A type outside the switch is still added, but with no text, image or handler.
        /// </summary>
        private void UpdateMenuCommand()
        {
            // Clearing first prevents duplicate entries when Preferences triggers a rebuild. The
            // old items and their images are disposed.
            var oldItems = _menu_L.Items.Cast<ToolStripItem>().ToList();
            _menu_L.Items.Clear();
            oldItems.ForEach(item => { if (item.Image != null) item.Image.Dispose(); item.Dispose(); });
            foreach (var command in _menuCommand.Items)
            {
                if (command.Type == MenuCommandType.SEPARATOR)
                {
                    _menu_L.Items.Add(new ToolStripSeparator());
                    continue;
                }

                var menuItem = new ToolStripMenuItem();
                // The click handlers read per-item options back from Tag, so each item must keep
                // its own MenuCommandItem.
                menuItem.Tag = command;

                switch (command.Type)
                {
                    case MenuCommandType.Shutdown:
                        menuItem.Click += CommandShutdown_Click;
                        menuItem.Text = !string.IsNullOrEmpty(command.CustomText) ? command.CustomText : DisplayString.Current["MenuItem_Shutdown"];
                        menuItem.Image = GetResourceImage(MenuCommand.ImageResourcePath(MenuCommandType.Shutdown));
                        break;
                    case MenuCommandType.Reboot:
                        menuItem.Click += CommandReboot_Click;
                        menuItem.Text = !string.IsNullOrEmpty(command.CustomText) ? command.CustomText : DisplayString.Current["MenuItem_Reboot"];
                        menuItem.Image = GetResourceImage(MenuCommand.ImageResourcePath(MenuCommandType.Reboot));
                        break;
                    case MenuCommandType.Logoff:
                        menuItem.Click += CommandLogoff_Click;
                        menuItem.Text = !string.IsNullOrEmpty(command.CustomText) ? command.CustomText : DisplayString.Current["MenuItem_Logoff"];
                        menuItem.Image = GetResourceImage(MenuCommand.ImageResourcePath(MenuCommandType.Logoff));
                        break;
                    case MenuCommandType.Hibernate:
                        menuItem.Click += CommandHibernate_Click;
                        menuItem.Text = !string.IsNullOrEmpty(command.CustomText) ? command.CustomText : DisplayString.Current["MenuItem_Hibernate"];
                        menuItem.Image = GetResourceImage(MenuCommand.ImageResourcePath(MenuCommandType.Hibernate));
                        break;
                    case MenuCommandType.Suspend:
                        menuItem.Click += CommandSuspend_Click;
                        menuItem.Text = !string.IsNullOrEmpty(command.CustomText) ? command.CustomText : DisplayString.Current["MenuItem_Suspend"];
                        menuItem.Image = GetResourceImage(MenuCommand.ImageResourcePath(MenuCommandType.Suspend));
                        break;
                    case MenuCommandType.MonitorOff:
                        menuItem.Click += CommandMonitorOff_Click;
                        menuItem.Text = !string.IsNullOrEmpty(command.CustomText) ? command.CustomText : DisplayString.Current["MenuItem_MonitorOff"];
                        menuItem.Image = GetResourceImage(MenuCommand.ImageResourcePath(MenuCommandType.MonitorOff));
                        break;
                    case MenuCommandType.LockWorkstation:
                        menuItem.Click += CommandLockWorkstation_Click;
                        menuItem.Text = !string.IsNullOrEmpty(command.CustomText) ? command.CustomText : DisplayString.Current["MenuItem_Lock"];
                        menuItem.Image = GetResourceImage(MenuCommand.ImageResourcePath(MenuCommandType.LockWorkstation));
                        break;
                }
                _menu_L.Items.Add(menuItem);
            }
        }

        /// <summary>
        /// Replaces the tray icon with one made from a resource image. The old _icon and its
        /// HICON are destroyed only after the new bitmap has loaded.
        /// </summary>
        private void UpdateSystemIconImage(string resourcePath)
        {
            var bmp = GetResourceImage(resourcePath);

            if (_icon != null)
            {
                User32.DestroyIcon(_icon.Handle);
                _icon.Dispose();
            }

            _icon = Icon.FromHandle(bmp.GetHicon());
            bmp.Dispose();
            _notify.Icon = _icon;
        }

        /// <summary>
        /// The path is a relative URI resolved against the WPF application's resources, such as
        /// "Assets/MenuIcon_Exit.png". The image is copied, because a Bitmap needs its stream
        /// for as long as it lives.
        /// </summary>
        private Bitmap GetResourceImage(string resourcePath)
        {
            using (var stream = System.Windows.Application.GetResourceStream(new Uri(resourcePath, UriKind.Relative)).Stream)
            using (var image = new Bitmap(stream))
            {
                return new Bitmap(image);
            }
        }

        /// <summary>
        /// Dims every monitor and then shows a modal confirmation. It returns true only when the
        /// dialog result is true; false or null both count as "no".
        /// </summary>
        private bool ConfirmationMessageBox(string message, string title, string messageImagePath)
        {
            // Constructing the List enumerates the lazy Select at once, so each overlay is created
            // and shown here. Each overlay is a borderless, 70%-opaque black window covering one
            // screen's Bounds.
            var filters = new List<Window>(
                Screen.AllScreens.Select((s) =>
                {
                    var w = new Window()
                    {
                        Width = s.Bounds.Width,
                        Height = s.Bounds.Height,
                        Top = s.Bounds.Top,
                        Left = s.Bounds.Left,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStyle = WindowStyle.None,
                        Topmost = false,
                        ShowInTaskbar = false,
                        AllowsTransparency = true,
                        Opacity = 0.7d,
                        Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0)),
                    };
                    // Show rather than ShowDialog, so the loop continues and every screen is
                    // covered before the dialog opens.
                    w.Show();
                    return w;
                }));

            try
            {
                var viewModel = new ConfirmationViewModel();
                var view = new ConfirmationView(viewModel);

                viewModel.MessageText = message;
                viewModel.TitleText = title;
                // The image path is a relative resource URI, for example
                // "Assets/Conf/Conf_Reboot.png".
                viewModel.MessageImage = new BitmapImage(new Uri(messageImagePath, UriKind.Relative));
                return view.ShowDialog() == true;
            }
            finally
            {
                // Runs in finally, so the overlays close even if building or showing the dialog
                // throws.
                filters.ForEach(w => w.Close());
            }
        }

        #endregion

        #region NotifyIcon event handler

        /// <summary>
        /// Buttons other than left and right leave the menu null, so nothing opens.
        /// </summary>
        private void Notify_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Left:
                    this._notify.ContextMenuStrip = _menu_L;
                    break;
                case MouseButtons.Right:
                    this._notify.ContextMenuStrip = _menu_R;
                    break;
            }

            if (this._notify.ContextMenuStrip != null)
            {
                // to popup context menu of NotifyIcon
                typeof(NotifyIcon).GetMethod("ShowContextMenu", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this._notify, null);

                // Detached right after opening, so the next click of the other button gets its own
                // menu.
                this._notify.ContextMenuStrip = null;
            }
        }

        #endregion

        #region Menu Item Event Handler

        private void MenuItemExit_Click(object sender, EventArgs e)
        {
            // Ends the WPF application, which raises App's Exit, where this object is disposed and
            // the mutex released.
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Allows only one Preferences window: an open one is activated instead of opening another.
        /// On OK, settings are saved and the language is switched before the menus are rebuilt, so
        /// new items use the new texts. Cancel writes nothing in this method.
        /// </summary>
        private void MenuItemPreference_Click(object sender, EventArgs e)
        {
            var view = System.Windows.Application.Current.Windows.OfType<PreferenceView>().FirstOrDefault();
            if (view == null)
            {
                var viewModel = new PreferenceViewModel();
                view = new PreferenceView(viewModel);

                viewModel.MenuCommand = _menuCommand;
                viewModel.SelectedDisplayString = DisplayString.Current;
                viewModel.RunOnLogon = App.RunOnLogon;
                viewModel.IsConfirmation = Settings.Default.Confirmation;
                viewModel.SystemIconImageResourcePath = Settings.Default.SystemIconImageResourcePath;

                if (view.ShowDialog() == true)
                {
                    var locale = viewModel.SelectedDisplayString.Locale;
                    Settings.Default.Language = locale;
                    Settings.Default.Confirmation = viewModel.IsConfirmation;
                    Settings.Default.SystemIconImageResourcePath = viewModel.SystemIconImageResourcePath;
                    Settings.Default.Save();

                    DisplayString.SetCurrent(locale);
                    UpdateDisplayText();

                    // The edited configuration becomes current, is saved, and is then used to
                    // rebuild the left menu.
                    _menuCommand = viewModel.MenuCommand;
                    _menuCommand.Save();
                    UpdateMenuCommand();

                    // Writes or deletes the Run-key value to match the chosen logon setting.
                    App.RunOnLogon = viewModel.RunOnLogon;

                    UpdateSystemIconImage(Settings.Default.SystemIconImageResourcePath);
                }
            }
            else
            {
                view.Activate();
            }
        }

        private void MenuItemHelp_Click(object sender, EventArgs e)
        {
            // Opens the configured help address through the shell, which starts the default
            // handler.
            System.Diagnostics.Process.Start(Settings.Default.HelpUrl);
        }

        /// <summary>
        /// Uses the same single-window pattern as Preferences.
        /// </summary>
        private void MenuItemAbout_Click(object sender, EventArgs e)
        {
            var view = System.Windows.Application.Current.Windows.OfType<AboutView>().FirstOrDefault();
            if (view == null)
            {
                view = new AboutView(new AboutViewModel());
                view.ShowDialog();
            }
            else
            {
                view.Activate();
            }
        }

        #endregion

        #region MenuCommand Event Handler

        /// <summary>
        /// Lock, monitor off, suspend and hibernate act at once; only logoff, reboot and shutdown
        /// consult the Confirmation setting.
        /// </summary>
        private void CommandLockWorkstation_Click(object sender, EventArgs e)
        {
            SystemUtility.LockWorkstation();
        }

        private void CommandMonitorOff_Click(object sender, EventArgs e)
        {
            SystemUtility.MonitorPowerOff();
        }

        private void CommandSuspend_Click(object sender, EventArgs e)
        {
            SystemUtility.SystemSuspend();
        }

        private void CommandHibernate_Click(object sender, EventArgs e)
        {
            SystemUtility.SystemHibernate();
        }

        private void CommandLogoff_Click(object sender, EventArgs e)
        {
            // Short-circuit evaluation: when Confirmation is off the dialog is never shown and
            // doPowerOff is true.
            bool doPowerOff = !Settings.Default.Confirmation
                || ConfirmationMessageBox(DisplayString.Current["Conf_Message_Logoff"], DisplayString.Current["Conf_Title_Logoff"], "Assets/Conf/Conf_Logoff.png");

            if (doPowerOff)
            {
                SystemUtility.SystemLogoff(((sender as ToolStripMenuItem).Tag as MenuCommandItem).OptionBoolean1);
            }
        }

        private void CommandReboot_Click(object sender, EventArgs e)
        {
            bool doPowerOff = !Settings.Default.Confirmation
                || ConfirmationMessageBox(DisplayString.Current["Conf_Message_Reboot"], DisplayString.Current["Conf_Title_Reboot"], "Assets/Conf/Conf_Reboot.png");

            if (doPowerOff)
            {
                // OptionBoolean1 becomes restoreApp, which adds EWX_RESTARTAPPS to the reboot
                // flags.
                SystemUtility.SystemReboot(((sender as ToolStripMenuItem).Tag as MenuCommandItem).OptionBoolean1);
            }
        }

        private void CommandShutdown_Click(object sender, EventArgs e)
        {
            bool doPowerOff = !Settings.Default.Confirmation
                || ConfirmationMessageBox(DisplayString.Current["Conf_Message_Shutdown"], DisplayString.Current["Conf_Title_Shutdown"], "Assets/Conf/Conf_Shutdown.png");

            if (doPowerOff)
            {
                // OptionBoolean1 becomes restoreApp and OptionBoolean2 becomes hybrid.
                MenuCommandItem command = (sender as ToolStripMenuItem).Tag as MenuCommandItem;
                SystemUtility.SystemShutdown(command.OptionBoolean1, command.OptionBoolean2);
            }
        }

        #endregion
    }
}

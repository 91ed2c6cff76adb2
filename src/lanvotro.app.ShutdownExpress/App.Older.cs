/*
 * Keeps the tray program to a single running instance through a named mutex taken at startup, then
 * loads the language bundles and creates the notification-area icon. On exit the icon is disposed,
 * and the mutex is released only when this process took it. Static helpers format the version and
 * set or clear the per-user Run registry value that starts the program at logon.
 */
using System;
using System.Linq;
using System.Windows;
using System.Threading;
using Microsoft.Win32;
using System.Reflection;

namespace lanvotro.app.ShutdownExpress
{
	/// <summary> アプリケーションエントリポイントクラス </summary>
	public partial class App : Application
	{
		private SystemIcon _systemIcon; //SystemIcon
		private Mutex _mutex; //排他制御オブジェクト

		private const string _RunOnLogonAppName = "Lanvotro ShutdownExpress SystemIcon"; //ログオン時起動時のレジストリに登録するアプリケーション名

		/// <summary> アプリケーション開始ハンドラ </summary>
		private void Application_Startup(object sender, StartupEventArgs e)
		{
			try
			{
				_mutex = new Mutex(false, "B0049CD6-11C7-4A8C-92AC-2AC2D4BEE9B4"); //排他制御のために
				// A zero timeout tests without waiting; false means another instance holds the
				// mutex, so it is closed and nulled so the exit handler will not release what it
				// never owned.
				if (!_mutex.WaitOne(0, false))
				{
					_mutex.Close();
					_mutex = null;
					Shutdown(); //既に起動している
				}
				else
				{
					StartApplication(); // 初期起動
				}
			}
			catch
			{
				Shutdown();
			}
		}

		/// <summary>アプリケーション終了ハンドラ</summary>
		private void Application_Exit(object sender, ExitEventArgs e)
		{
			if (_systemIcon != null)
			{
				_systemIcon.Dispose();
				_systemIcon = null;
			}
			if (_mutex != null)
			{
				_mutex.ReleaseMutex();
				_mutex = null;
			}
		}

		/// <summary> 起動処理  </summary>
		private void StartApplication()
		{
			// Load must come first, since ChangeDisplayString uses the singleton that Load
			// creates.
			Lang.Load();
			Lang.ChangeDisplayString(ShutdownExpress.Properties.Settings.Default.Language);
			_systemIcon = new SystemIcon();
		}

		/// <summary> プロセスの終了 </summary>
		private void TerminateProcess()
		{
		}

		/// <summary> アプリケーションの表示版から(ビルドバージョンを除く) </summary>
		public static string VersionString
		{
			get
			{
				var v = Assembly.GetExecutingAssembly().GetName().Version;
				return string.Format("{0}.{1}.{2}", v.Major, v.Minor, v.Revision);
			}
		}

		/// <summary> ログオン時に起動するかどうか </summary>
		public static bool RunOnLogon
		{
			get
			{
				try
				{
					using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
						"SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", false))
					{
						var names = key.GetValueNames();
						return (from v in names where v == _RunOnLogonAppName select v).FirstOrDefault() != null;
					}
				}
				catch
				{
					return false;
				}
			}
			set
			{
				using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
					"SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true))
				{
					if (value)
						key.SetValue(_RunOnLogonAppName, System.Windows.Forms.Application.ExecutablePath, RegistryValueKind.String);
					else
						key.DeleteValue(_RunOnLogonAppName, false);
				}
			}
		}
	}
}

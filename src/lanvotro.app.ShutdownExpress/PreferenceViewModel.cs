/*
 * Holds the values edited in the preferences dialog and exposes them to bindings with change
 * notification. The object only stores values: nothing here reads or writes settings or the
 * registry, so loading from and saving to them happen outside this class. The chosen language is
 * kept as one index into DisplayString.Config, from which Locale and SelectedDisplayString are
 * derived, and the label strings come from DisplayString.Current on each read. The OK command
 * closes the dialog with a true result.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using lanvotro.lib.Language;

namespace lanvotro.app.ShutdownExpress
{
	/// <summary> Preference表示のViewModelクラス </summary>
	internal class PreferenceViewModel : INotifyPropertyChanged
	{
		/// <summary> コンストラクター </summary>
		public PreferenceViewModel()
		{
			// OK can always run, since OKCommand_CanExecute returns true.
			OKCommand = new Command(OKCommand_Execute, OKCommand_CanExecute);
		}

		/// <summary>   休止状態にするオプション </summary>
		private bool _shutdownOptionHybrid;
		/// <summary>   休止状態にするオプション </summary>
		public bool ShutdownOptionHybrid
		{
			get { return _shutdownOptionHybrid; }
			set
			{
				// Notifies only on a real change, so assigning the current value raises nothing;
				// every bool and string option below follows this pattern.
				if (_shutdownOptionHybrid != value)
				{
					_shutdownOptionHybrid = value;
					OnPropertyChanged("ShutdownOptionHybrid");
				}
			}
		}

		/// <summary> 次回ログオン時のアプリケーション再開を、可能な場合はサポートするオプション </summary>
		private bool _shutdownOptionRestartApps;
		/// <summary> 次回ログオン時のアプリケーション再開を、可能な場合はサポートするオプション </summary>
		public bool ShutdownOptionRestartApps
		{
			get { return _shutdownOptionRestartApps; }
			set
			{
				if (_shutdownOptionRestartApps != value)
				{
					_shutdownOptionRestartApps = value;
					OnPropertyChanged("ShutdownOptionRestartApps");
				}
			}
		}

		/// <summary> 次回ログインしたときにアプリケーションを再開するかどうか </summary>
		private bool _rebootOptionRestartApps;
		/// <summary> 次回ログインしたときにアプリケーションを再開するかどうか </summary>
		public bool RebootOptionRestartApps
		{
			get { return _rebootOptionRestartApps; }
			set
			{
				if (_rebootOptionRestartApps != value)
				{
					_rebootOptionRestartApps = value;
					OnPropertyChanged("RebootOptionRestartApps");
				}
			}
		}

		/// <summary> ログオフ項目の表示 </summary>
		private bool _viewLogoff;
		/// <summary> ログオフ項目の表示 </summary>
		public bool ViewLogoff
		{
			get { return _viewLogoff; }
			set
			{
				if (_viewLogoff != value)
				{
					_viewLogoff = value;
					OnPropertyChanged("ViewLogoff");
				}
			}
		}

		/// <summary> スリープ項目の表示 </summary>
		private bool _viewSuspend;
		/// <summary> スリープ項目の表示 </summary>
		public bool ViewSuspend
		{
			get { return _viewSuspend; }
			set
			{
				if (_viewSuspend != value)
				{
					_viewSuspend = value;
					OnPropertyChanged("ViewSuspend");
				}
			}
		}

		/// <summary> 休止状態項目の表示 </summary>
		private bool _viewHibernate;
		/// <summary> 休止状態項目の表示 </summary>
		public bool ViewHibernate
		{
			get { return _viewHibernate; }
			set
			{
				if (_viewHibernate != value)
				{
					_viewHibernate = value;
					OnPropertyChanged("ViewHibernate");
				}
			}
		}

		/// <summary> ログオン時にアプリケーションを起動するオプション </summary>
		private bool _runOnLogon;
		/// <summary> ログオン時にアプリケーションを起動するオプション </summary>
		public bool RunOnLogon
		{
			get { return _runOnLogon; }
			set
			{
				// Only stores the flag; nothing in this class writes the Run registry value that
				// App.RunOnLogon manages.
				if (_runOnLogon != value)
				{
					_runOnLogon = value;
					OnPropertyChanged("RunOnLogon");
				}
			}
		}

		/// <summary> シャットダウン、再起動、ログオフの前に確認するオプション </summary>
		private bool _isConfirmation;
		/// <summary> シャットダウン、再起動、ログオフの前に確認するオプション </summary>
		public bool IsConfirmation
		{
			get { return _isConfirmation; }
			set
			{
				if (_isConfirmation != value)
				{
					_isConfirmation = value;
					OnPropertyChanged("IsConfirmation");
				}
			}
		}

		/// <summary> 通知領域アイコンの画像 </summary>
		private string _systemIconImageResourcePath;
		/// <summary> 通知領域アイコンの画像 </summary>
		public string SystemIconImageResourcePath
		{
			get { return _systemIconImageResourcePath; }
			set
			{
				// String comparison is by value, so assigning an equal path raises no
				// notification.
				if (_systemIconImageResourcePath != value)
				{
					_systemIconImageResourcePath = value;
					OnPropertyChanged("SystemIconImageResourcePath");
				}
			}
		}

		/// <summary> 左メニューの構成 </summary>
		private MenuCommand _menuCommand;
		/// <summary>
		/// A copy of the given configuration is edited, so Cancel leaves the running menu as it was.
		/// </summary>
		public MenuCommand MenuCommand
		{
			get { return _menuCommand; }
			set
			{
				// value must not be null, since Copy is called on it; unlike the other setters
				// this one always notifies.
				_menuCommand = value.Copy();
				OnPropertyChanged("MenuCommand");
			}
		}

		/// <summary> ローカライズされた表示言語 </summary>
		public ObservableCollection<string> LocaleNameList
		{
			// A new collection is built on every read. Names keep the order of
			// DisplayString.Config, so a position here is the same position LocaleNameIndex and
			// Locale use.
			get { return new ObservableCollection<string>(from i in DisplayString.Config select i.Name); }
		}

		/// <summary> 現在使われている表示言語のインデックス </summary>
		private int _localeNameIndex;
		/// <summary> 現在使われている表示言語のインデックス </summary>
		public int LocaleNameIndex
		{
			get { return _localeNameIndex; }
			set
			{
				// The single store for the language choice; Locale and SelectedDisplayString read
				// and write through it, so a change made through them notifies only
				// LocaleNameIndex.
				if (_localeNameIndex != value)
				{
					_localeNameIndex = value;
					OnPropertyChanged("LocaleNameIndex");
				}
			}
		}

		/// <summary> 現在使われている表示言語のロケール </summary>
		public string Locale
		{
			// Maps the index to a locale through a fresh array of the DisplayString.Config
			// locales; an index outside that array throws.
			get { return (from i in DisplayString.Config select i.Locale).ToArray()[_localeNameIndex]; }
			// Example: with Config locales en-US and ja-JP, setting ja-JP stores index 1; a locale
			// not in the list stores -1.
			set { LocaleNameIndex = ((from i in DisplayString.Config select i.Locale).ToList()).IndexOf(value); }
		}

		/// <summary> 現在使われている表示言語 </summary>
		public DisplayString SelectedDisplayString
		{
			// The same list and index as Locale.
			get { return DisplayString.Config[_localeNameIndex]; }
			// A DisplayString not found in Config gives -1, as with Locale.
			set { LocaleNameIndex = DisplayString.Config.IndexOf(value); }
		}


		/// <summary>
		/// Each label is looked up in DisplayString.Current on every read; no PropertyChanged is
		/// raised for these, so a binding shows a new language only when it reads again.
		/// </summary>
		public string TitleString { get { return DisplayString.Current["Pref_Title"];} }
		public string ShutdownOptionsString { get { return DisplayString.Current["Pref_ShutdownOptions"];} }
		public string RebootOptionsString { get { return DisplayString.Current["Pref_RebootOptions"];} }
		public string MenuOptionsString { get { return DisplayString.Current["Pref_MenuOptions"];} }
		public string OthersString { get { return DisplayString.Current["Pref_Others"];} }
		public string HybridString { get { return DisplayString.Current["Pref_Hybrid"];} }
		public string RestoreAppsString { get { return DisplayString.Current["Pref_RestoreApps"];} }
		public string ViewLogoffString { get { return DisplayString.Current["Pref_ViewLogoff"];} }
		public string ViewSuspendString { get { return DisplayString.Current["Pref_ViewSuspend"];} }
		public string ViewHibernateString { get { return DisplayString.Current["Pref_ViewHibernate"];} }
		public string RunOnLogonString { get { return DisplayString.Current["Pref_RunOnLogon"];} }
		public string LanguageString { get { return DisplayString.Current["Pref_Lang"]; } }
		public string OKString { get {return DisplayString.Current["OK"]; } }
		public string CancelString { get { return DisplayString.Current["Cancel"]; } }
		public string ConfirmationString { get { return DisplayString.Current["Pref_Confirmation"]; } }
		public string MenuTypeString { get { return DisplayString.Current["Pref_MenuType"]; } }
		public string CustomTextString { get { return DisplayString.Current["Pref_CustomText"]; } }


		#region OKCommand

		public ICommand OKCommand { get; private set; }
		/// <summary>
		/// Expects the PreferenceView itself as the command parameter; setting DialogResult to true
		/// ends a ShowDialog call with a true result, and WPF allows that only for a window shown
		/// by ShowDialog.
		/// </summary>
		public void OKCommand_Execute(object parameter)
		{
			(parameter as PreferenceView).DialogResult = true;
			(parameter as PreferenceView).Close();
		}
		public bool OKCommand_CanExecute(object parameter)
		{
			return true;
		}

		#endregion

		/// <summary>
		/// Raised by the property setters with the property's name as a string, so a renamed
		/// property needs its literal changed too.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null) PropertyChanged(this, e);
		}

		/// <summary>
		/// Builds the event arguments from a name and raises the event directly, without going
		/// through the virtual overload.
		/// </summary>
		protected void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
	}
}

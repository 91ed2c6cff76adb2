using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using lanvotro.lib.Language;

namespace lanvotro.app.ShutdownExpress
{
	/// <summary> 確認表示のViewModelクラス </summary>
	internal class ConfirmationViewModel : INotifyPropertyChanged
	{
		/// <summary> コンストラクター </summary>
		public ConfirmationViewModel()
		{
			OKCommand = new Command(OKCommand_Execute, null);
		}

		/// <summary> メッセージ </summary>
		private string _messageText;
		/// <summary> メッセージ </summary>
		public string MessageText
		{
			get { return _messageText; }
			set
			{
				if (_messageText != value)
				{
					_messageText = value;
					OnPropertyChanged("MessageText");
				}
			}
		}

		/// <summary> タイトル </summary>
		private string _titleText;
		/// <summary> タイトル </summary>
		public string TitleText
		{
			get { return _titleText; }
			set
			{
				if (_titleText != value)
				{
					_titleText = value;
					OnPropertyChanged("TitleText");
				}
			}
		}

		/// <summary> メッセージの画像 </summary>
		private ImageSource _messageImage;
		/// <summary> メッセージの画像 </summary>
		public ImageSource MessageImage
		{
			get { return _messageImage; }
			set
			{
				if (_messageImage != value)
				{
					_messageImage = value;
					OnPropertyChanged("MessageImage");
				}
			}
		}

		public string OKString { get { return DisplayString.Current["OK"]; } }
		public string CancelString { get { return DisplayString.Current["Cancel"]; } }

		#region OKCommand

		public ICommand OKCommand { get; private set; }
		/// <summary>
		/// The view must be passed as the command parameter; it closes with DialogResult true.
		/// </summary>
		public void OKCommand_Execute(object parameter)
		{
			(parameter as ConfirmationView).DialogResult = true;
		}

		#endregion

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
	}
}

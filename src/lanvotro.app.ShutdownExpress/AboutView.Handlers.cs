using System.Windows;
using System.Windows.Input;

namespace lanvotro.app.ShutdownExpress
{
	/// <summary> About表示のViewクラス </summary>
	public partial class AboutView : Window
	{
		/// <summary> コンストラクター </summary>
		public AboutView()
		{
			InitializeComponent();
			DataContext = new AboutViewModel();
		}

		/// <summary> Windowの非アクティブ時 </summary>
		private void OnDeactivate(object sender, System.EventArgs e)
		{
			// Closing on deactivation makes the window act as a popup that goes away when focus
			// moves elsewhere.
			Close();
		}

		/// <summary> Windowのクリック時(*コードビハインド) </summary>
		private void OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			Hide(); //※利用しているSkinライブラリの不具合回避 Deactivatedイベントで担わせようとするとQTTabBar上で不具合発生
		}
	}
}

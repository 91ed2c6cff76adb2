using System.Windows;

namespace lanvotro.app.ShutdownExpress
{
	/// <summary> Preference表示のViewクラス </summary>
	public partial class PreferenceView : Window
	{
		/// <summary> コンストラクター </summary>
		public PreferenceView()
		{
			InitializeComponent();
			// Each dialog gets a fresh view model whose options start false and whose language
			// index starts at 0.
			DataContext = new PreferenceViewModel();
		}

		/// <summary> 呼び出し元が用意したViewModelを使うコンストラクター </summary>
		internal PreferenceView(PreferenceViewModel viewModel)
		{
			InitializeComponent();
			DataContext = viewModel;
		}
	}
}

/*
 * About dialog that binds to the supplied AboutViewModel through DataContext; SystemIcon shows it
 * modally, one at a time.
 */
using System.Windows;
using System.Windows.Controls;

namespace lanvotro.app.ShutdownExpress
{
    /// <summary>
    /// AboutView.xaml の相互作用ロジック
    /// </summary>
    public partial class AboutView : Window
    {
        internal AboutView(AboutViewModel viewModel)
        {
            InitializeComponent();

            this.DataContext = viewModel;
        }
    }
}

/*
 * Confirmation dialog bound to the given view model; SystemIcon fills its message, title and
 * image, then reads ShowDialog's result.
 */
using System.Windows;
using System.Windows.Controls;

namespace lanvotro.app.ShutdownExpress
{
    /// <summary>
    /// ConfirmationView.xaml の相互作用ロジック
    /// </summary>
    public partial class ConfirmationView : Window
    {
        internal ConfirmationView(ConfirmationViewModel viewModel)
        {
            InitializeComponent();

            this.DataContext = viewModel;
        }
    }
}

/*
 * Window class that only loads its empty XAML markup and holds no logic.
 */
using System.Windows;

namespace lanvotro.app.ShutdownExpress
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the main window; it only loads the XAML-defined content.
 */
using System.Windows;

namespace IXVEVO.Omen.TencentSdkAgent
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}

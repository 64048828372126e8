/*
 * Code-behind for the MyGamesWidgetControl view; it only loads its XAML content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.GameLauncher.Views
{
    /// <summary>
    /// Interaction logic for MyGamesWidgetControl.xaml
    /// </summary>
    public partial class MyGamesWidgetControl : UserControl
    {
        public MyGamesWidgetControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * User control whose constructor only loads the content declared in its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views
{
    public partial class GameBoosterCustomizeListView : UserControl
    {
        public GameBoosterCustomizeListView()
        {
            InitializeComponent();
        }
    }
}

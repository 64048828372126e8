/*
 * User control whose constructor only loads its XAML content, with no further code-behind logic.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views
{
    /// <summary>
    /// GameBoosterControl.xaml 的互動邏輯
    /// </summary>
    public partial class GameBoosterControl : UserControl
    {
        public GameBoosterControl()
        {
            InitializeComponent();
        }
    }
}

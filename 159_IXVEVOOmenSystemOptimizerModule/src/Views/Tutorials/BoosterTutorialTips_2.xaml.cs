/*
 * Code-behind for the second tutorial tip view; it holds no logic beyond loading its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views.Tutorials
{
    /// <summary>
    /// BoosterTutorialTips_2.xaml 的交互逻辑
    /// </summary>
    public partial class BoosterTutorialTips_2 : UserControl
    {
        public BoosterTutorialTips_2()
        {
            InitializeComponent();
        }
    }
}

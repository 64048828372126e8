/*
 * A launcher tutorial tip panel whose code only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for LauncherTutorialTips_1.xaml
    /// </summary>
    public partial class LauncherTutorialTips_1 : UserControl
    {
        public LauncherTutorialTips_1()
        {
            // This call builds the control's visual tree from the paired markup.
            InitializeComponent();
        }
    }
}

/*
 * A launcher tutorial tip panel that adds no behaviour beyond the markup it loads.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for LauncherTutorialTips_3.xaml
    /// </summary>
    public partial class LauncherTutorialTips_3 : UserControl
    {
        public LauncherTutorialTips_3()
        {
            // Builds the control from its XAML; skipping this leaves the panel blank.
            InitializeComponent();
        }
    }
}

/*
 * A second launcher tip panel, with all of its visuals and layout held in XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for LauncherTutorialTips_2.xaml
    /// </summary>
    public partial class LauncherTutorialTips_2 : UserControl
    {
        public LauncherTutorialTips_2()
        {
            // Loads the XAML content; the constructor does nothing beyond this call.
            InitializeComponent();
        }
    }
}

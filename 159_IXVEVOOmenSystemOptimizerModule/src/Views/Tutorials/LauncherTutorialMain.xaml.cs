/*
 * A launcher tutorial page as a WPF user control, with all content described in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for LauncherTutorialMain.xaml
    /// </summary>
    public partial class LauncherTutorialMain : UserControl
    {
        public LauncherTutorialMain()
        {
            // Loads the paired markup; any named elements become usable only after this.
            InitializeComponent();
        }
    }
}

/*
 * Launcher user control; the constructor only loads its XAML, with no other code-behind.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views
{
    public partial class OptimizerLauncherControl : UserControl
    {
        public OptimizerLauncherControl()
        {
            InitializeComponent();
        }
    }
}

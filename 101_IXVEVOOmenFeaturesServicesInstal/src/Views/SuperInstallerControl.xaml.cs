/*
 * Code-behind for the view that SuperInstallerModule places in "EntireRegion"; it only loads its
 * XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Install.Installer.Module.Views
{
    /// <summary>
    /// Interaction logic for SuperInstallerControl.xaml
    /// </summary>
    public partial class SuperInstallerControl : UserControl
    {
        public SuperInstallerControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the uninstall confirmation dialog; it derives from ScaledDialog and only loads
 * its markup.
 */
namespace IXVEVO.Omen.Features.Services.Launch.Module.Views
{
    using IXVEVO.Omen.Core.Common.DPI;

    /// <summary>
    /// Interaction logic for ConfirmUninstall.xaml
    /// </summary>
    public partial class ConfirmUninstall : ScaledDialog
    {
        public ConfirmUninstall()
        {
            this.InitializeComponent();
        }
    }
}

/*
 * Dialog that hosts a ProfilesViewV2 as its content and gives it this dialog's DataContext.
 */
using IXVEVO.Omen.Core.Common.DPI;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Views
{
    public partial class ProfilesView : ScaledDialog
    {
        public ProfilesView()
        {
            InitializeComponent();
            UserControl content = new ProfilesViewV2();
            ProfileViewContent.Content = content;
            // A local value replaces the inherited one, so the child keeps the DataContext present
            // now.
            content.DataContext = DataContext;
        }
    }
}

/*
 * Dialog that builds its XAML content and then attaches a new UploadNotificationViewModel as its
 * DataContext, so its bindings resolve against it.
 */
using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload;

/// <summary>
///     Interaction logic for UploadNotificationView.xaml
/// </summary>
public partial class UploadNotificationView : ScaledDialog
{
    public UploadNotificationView()
    {
        InitializeComponent();
        DataContext = new UploadNotificationViewModel();
    }
}

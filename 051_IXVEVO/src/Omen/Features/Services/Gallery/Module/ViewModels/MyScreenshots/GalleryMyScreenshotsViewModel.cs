/*
 * Prism view model deriving from BindableBase, so properties added here can raise change
 * notifications.
 */
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.MyScreenshots;

public class GalleryMyScreenshotsViewModel : BindableBase
{
    public GalleryMyScreenshotsViewModel(IRegionManager regionManager) : base()
    {
    }
}

/*
 * Avatar chooser view that gives its AvatarBottomRegion control a scoped region manager created
 * from the injected one, so the region is kept apart from the parent's regions. While the view is
 * loaded it shows an animated loader GIF taken from the OCCLoaderGif application resource, and the
 * GIF is reset on Unloaded.
 */
using CommonServiceLocator;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using Prism.Regions;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Login.Modal.Views;

/// <summary>
/// Interaction logic for ChooseAvatarView.xaml.
/// </summary>
public partial class ChooseAvatarView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ChooseAvatarView"/> class.
    /// </summary>
    public ChooseAvatarView(IRegionManager regionManager)
    {
        InitializeComponent();

        // Each instance builds its own scoped manager, so the region name is registered in it
        // rather than in the injected manager.
        var newRegionManager = regionManager.CreateRegionManager();
        if (newRegionManager.Regions.Any(r => r.Name == Constants.AvatarBottomRegionName))
        {
            newRegionManager.Regions.Remove(Constants.AvatarBottomRegionName);

            RegionManager.SetRegionName(AvatarBottomRegion, Constants.AvatarBottomRegionName);
            RegionManager.SetRegionManager(AvatarBottomRegion, newRegionManager);
        }
        else
        {
            RegionManager.SetRegionName(AvatarBottomRegion, Constants.AvatarBottomRegionName);
            RegionManager.SetRegionManager(AvatarBottomRegion, newRegionManager);
        }
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        // FindResource throws if the resource is missing; its value is passed on in its string
        // form.
        XamlAnimatedGifHelper.SetAnimatedGifUrl(ProgressImage, Application.Current.FindResource("OCCLoaderGif").ToString());
    }

    private void UserControl_Unloaded(object sender, RoutedEventArgs e) 
    {
        XamlAnimatedGifHelper.ResetAnimateGifUrl(ProgressImage);
    }
}

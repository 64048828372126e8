using IXVEVO.Omen.Features.Services.Login.Modal.ViewModels;
using IXVEVO.Omen.Features.Services.Login.Modal.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace IXVEVO.Omen.Features.Services.Login.Modal;

/// <summary>
/// Defines the <see cref="LoginModalModule" />
/// </summary>
public class LoginModalModule : IModule
{

    /// <summary>
    /// Method to call on container provider is ready.
    /// </summary>
    /// <param name="containerProvider">
    /// The <see cref="IContainerProvider" />
    /// </param>
    public void OnInitialized(IContainerProvider containerProvider)
    {

        var regionManager = containerProvider.Resolve<Prism.Regions.IRegionManager>();
        // AvatarSelectView is created automatically whenever a region with this name appears, such
        // as the one ChooseAvatarView sets up.
        regionManager.RegisterViewWithRegion(Constants.AvatarBottomRegionName, typeof(AvatarSelectView));

    }

    /// <summary>
    /// Register types delegate to register types.
    /// </summary>
    /// <param name="containerRegistry">
    /// The <see cref="IContainerRegistry" />
    /// </param>
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // BaseModalView is the only dialog window. The views registered for navigation below are
        // shown inside its region rather than as separate dialogs.
        containerRegistry.RegisterDialog<BaseModalView, BaseModalViewModel>();
        containerRegistry.RegisterForNavigation<ErrorModalView>();
        containerRegistry.RegisterForNavigation<SignOutModalView>();
        containerRegistry.RegisterForNavigation<ChooseAvatarView>();
        containerRegistry.RegisterForNavigation<AvatarSelectView>();
    }
}

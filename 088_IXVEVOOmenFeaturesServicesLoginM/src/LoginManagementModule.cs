/*
 * Prism module that wires the account management screens into the shell: RegisterTypes makes the
 * views navigable, and OnInitialized attaches them to named regions once the container is ready.
 */
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Login.Management.ViewModels;
using IXVEVO.Omen.Features.Services.Login.Management.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace IXVEVO.Omen.Features.Services.Login.Management;

/// <summary>
/// Register Settings dependencies
/// </summary>
public class LoginManagementModule : IModule
{
    #region IModule

    /// <inheritdoc />
    public void OnInitialized(IContainerProvider containerProvider)
    {
        var regionManager = containerProvider.Resolve<Prism.Regions.IRegionManager>();
        regionManager.RegisterViewWithRegion(CommonRegionConsts.FeatureRegion, typeof(LoginManagementControl));
        // The read-only and edit account panels are both registered into the same details region,
        // so that region holds two views.
        regionManager.RegisterViewWithRegion(Constants.AccountManagementDetailsRegion, typeof(AccountPanelView));
        regionManager.RegisterViewWithRegion(Constants.AccountManagementDetailsRegion, typeof(AccountPanelEditView));
    }

    /// <inheritdoc />
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // Only LoginManagementControl is paired with a view model here; the two panels are
        // registered without one.
        containerRegistry.RegisterForNavigation<LoginManagementControl, LoginManagementControlViewModel>();
        containerRegistry.RegisterForNavigation<AccountPanelView>();
        containerRegistry.RegisterForNavigation<AccountPanelEditView>();
    }

    #endregion
}

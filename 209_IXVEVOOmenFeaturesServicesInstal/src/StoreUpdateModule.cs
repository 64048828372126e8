/*
 * Prism module for the store updater screens: RegisterTypes pairs each of the five update views
 * with its view model for region navigation, and OnInitialized sends a UI activity analytics event
 * carrying the module's class name.
 */
using Prism.Ioc;
using Prism.Modularity;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Views;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.StoreUpdater;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module
{
  public class StoreUpdateModule : IModule
  {
    public void OnInitialized(IContainerProvider containerProvider)
    {
      var moduleName = GetType().Name;
      VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {moduleName}");
    }

    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
      // Prism calls RegisterTypes before OnInitialized, so all five views are registered before
      // the initialization event is sent.
      containerRegistry.RegisterForNavigation<UpdateProgressView, UpdateProgressViewModel>();
      containerRegistry.RegisterForNavigation<UpdateRequiredView, UpdateRequiredViewModel>();
      containerRegistry.RegisterForNavigation<UpdateFromStore, UpdateFromStoreViewModel>();
      containerRegistry.RegisterForNavigation<UpdateRetryView, UpdateRetryViewModel>();
      containerRegistry.RegisterForNavigation<UpdateRebootView, UpdateRebootViewModel>();
    }
  }
}

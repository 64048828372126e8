/*
 * Registers the app's services with the dependency container through two extension methods.
 * ConfigureOmenContainer walks a fixed table of service, implementation and reuse entries and
 * registers each one directly on the DryIoc container. RegisterStartupTypes registers singletons
 * through Prism's container extension. It then resolves the config source to build the config
 * access instance, so that source has to be registered before the resolve.
 */
using IXVEVO.Omen.Application.Foreground.App.Views;
using IXVEVO.Omen.Core.Common.Analytics;
using IXVEVO.Omen.Core.Common.AppCenter;
using IXVEVO.Omen.Core.Common.PowerShellWrapper;
using IXVEVO.Omen.Core.Common.ProcessWrapper;
using IXVEVO.Omen.Core.UI.Browser;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Notification;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Games.Common.Pipe;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.Features.Services.Profiles.Common.GameProfile;
using IXVEVO.Omen.OmenBroadcastModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using System;
using DryIoc;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Services.Dialogs;
using Prism.Regions;
using IXVEVO.Omen.Core.UI.Common.Views;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;


namespace IXVEVO.Omen.Application.Foreground.App.Internal
{
  internal static class ContainerRegistry
  {
    /// <summary>
    /// Each entry pairs a service type with its implementation and a DryIoc reuse. All five entries
    /// are singletons, so adding a row here is enough to register another service.
    /// </summary>
    private static readonly (Type type, Type impl, IReuse reuse)[] _registrations =
    {
      (typeof(IGamesPipeClient), typeof(GamesPipeClient), Reuse.Singleton),
      (typeof(IGameProfileStore), typeof(GameProfileStore), Reuse.Singleton),
      (typeof(ISystemOptimizerModel), typeof(SystemOptimizerModel), Reuse.Singleton),
      (typeof(IAppCenterProvider), typeof(AppCenterProvider), Reuse.Singleton),
      (typeof(IOmenBroadcastModel), typeof(OmenBroadcastModel), Reuse.Singleton),
    };

    internal static void ConfigureOmenContainer(this IContainer container)
    {
      foreach ((Type type, Type impl, IReuse reuse) in _registrations)
      {
        container.Register(type, impl, reuse);
      }
    }

    internal static void RegisterStartupTypes(this IContainerExtension containerExtension)
    {
      containerExtension.RegisterSingleton<IAnalyticsProvider, AnalyticsProvider>();
      containerExtension.RegisterSingleton<IConfigSource, ForegroundConfigSource>();
      containerExtension.RegisterSingleton<IEmbargoCheck, ForegroundEmbargoCheck>();
      containerExtension.RegisterSingleton<IOCCCommonStore, OCCCommonStore>();
      containerExtension.RegisterSingleton<IPolicyAccess, ForegroundPolicyAccess>();
      containerExtension.RegisterSingleton<IShell, MainWindowV2>();
      containerExtension.RegisterSingleton<ISystemInfoUtil, SystemInfoUtil>();
      containerExtension.RegisterSingleton<IThemeSelector, ThemeSelector>();
      containerExtension.RegisterSingleton<IProcessWrapper, ProcessWrapper>();
      containerExtension.RegisterSingleton<IPowerShellWrapper, PowerShellWrapper>();
      containerExtension.RegisterSingleton<INotificationsSettingsProvider, NotificationsSettingsRegistry>();
      containerExtension.RegisterSingleton<IOmenCommandCenterSettingsProvider, OmenCommandCenterSettingsProvider>();

      // This resolve creates the ForegroundConfigSource singleton right away, which is why its
      // registration above must come first. The wrapped result is registered as a ready-made
      // instance, not as a type.
      IConfigSource config = containerExtension.Resolve<IConfigSource>();
      containerExtension.RegisterInstance<IConfigAccess>(ConfigAccess.Create(config));
    }
  }

}

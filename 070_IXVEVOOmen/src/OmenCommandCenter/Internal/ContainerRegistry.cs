/*
 * Extension that fills a DryIoc container with the app's services. It adds a factory delegate for
 * IGamesRepository and then one registration for each interface-to-implementation row in a static
 * table.
 */
namespace IXVEVO.Omen.OmenCommandCenter.Internal;

using System;
using Features.Services.Profiles.Common.GameProfile;
using DryIoc;
using Core.Common.ConsentManager;
using Core.Common.Analytics;
using Core.Common.AppCenter;
using Core.Model.DataRepository.Repository.Devices;
using GamesCommonLib.Pipe;
using GamesCommonLib.Repository;
using OmenBroadcastModule.Models;
using Shell;
using SystemOptimizerModule.Models;
using OmenCommandCenter.Views;

/// <summary> DryIoc registrations for <see cref="OmenApp.Current.IocContainer"/></summary>
internal static class ContainerRegistry
{
    /// <summary> Register any other dependencies requiring a resolved DeviceCapability service. </summary>
    internal static void ConfigureOmenContainer(this IContainer container)
    {
        // No reuse is passed here, so the container's default reuse applies. Each resolve can
        // therefore get a fresh GamesLiteRepository from the factory, unlike the table rows.
        container.RegisterDelegate<IGamesRepository>(GamesRepositoryFactory);

        // Rows are registered in array order. To add a service, add a row to the table below.
        // Every row uses Reuse.Singleton, so each service has one instance per container.
        foreach (var (from, to, reuse) in _registrations)
            container.Register(from, to, reuse);
    }

    /// <summary>
    /// Factory passed to RegisterDelegate; it builds a new repository on every call.
    /// </summary>
    private static IGamesRepository GamesRepositoryFactory() => new GamesLiteRepository();

    // using ValueTuple<T1,T2,IReuse> and not IEnumerable<IRegistration> to make duplicate registrations stand out
    private static readonly (Type From, Type To, IReuse Reuse)[] _registrations =
    {
        (typeof(IGamesPipeClient), typeof(GamesPipeClient), Reuse.Singleton),
        (typeof(IConsentDataStore), typeof(ConsentDataStore), Reuse.Singleton),
        (typeof(IGameProfileStore), typeof(GameProfileStore), Reuse.Singleton),
        (typeof(IShell), typeof(MainWindowV2), Reuse.Singleton),
        (typeof(ISystemOptimizerModel), typeof(SystemOptimizerModel), Reuse.Singleton),
        (typeof(IAnalyticsProvider), typeof(AnalyticsProvider), Reuse.Singleton),
        (typeof(IAppCenterProvider), typeof(AppCenterProvider), Reuse.Singleton),
        (typeof(IOmenBroadcastModel), typeof(OmenBroadcastModel), Reuse.Singleton)
    };
}

using System;
using System.Windows.Markup;

namespace IXVEVO.Omen.Xaml.Markup;

/// <summary>
/// Typed access to the services a XAML service provider offers to markup extensions.
/// </summary>
internal static class ServiceProviderExtensions
{
    internal static TService? GetService<TService>(IServiceProvider serviceProvider) where TService : class => serviceProvider.GetService(typeof(TService)) as TService;

    internal static IProvideValueTarget? GetProvideValueTarget(this IServiceProvider serviceProvider) => GetService<IProvideValueTarget>(serviceProvider);
}

/*
 * Wraps a Prism RegionManager so that failed navigations get logged. Every RequestNavigate
 * overload ends in the one that takes a Uri, a callback and parameters. That overload puts a
 * logging callback ahead of the caller's callback. Region access and view registration pass
 * straight to the inner manager. CreateRegionManager returns another wrapper, so scoped managers
 * log failures too.
 */
using System;
using IXVEVO.Omen.Core.Common.Utilities;
using Prism.Regions;
using Trace = IXVEVO.Omen.Logger.Trace;

namespace IXVEVO.Omen.Application.Foreground.App;

internal sealed class OmenRegionManager : IRegionManager
{
    private readonly IRegionManager _regionManager = new RegionManager();
    /// <summary>
    /// Shared no-op for overloads with no callback, because the main overload rejects a null
    /// callback.
    /// </summary>
    private static readonly Action<NavigationResult> EmptyNavigationResultCallback = _ => { };

    public IRegionCollection Regions => _regionManager.Regions;

    public IRegionManager CreateRegionManager() => new OmenRegionManager();
    public IRegionManager AddToRegion(string regionName, object view) => _regionManager.AddToRegion(regionName, view);
    public IRegionManager RegisterViewWithRegion(string regionName, Type viewType) => _regionManager.RegisterViewWithRegion(regionName, viewType);
    public IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate) => _regionManager.RegisterViewWithRegion(regionName, getContentDelegate);

    public void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback) => RequestNavigate(regionName, source, navigationCallback, null);
    public void RequestNavigate(string regionName, Uri source) => RequestNavigate(regionName, source, EmptyNavigationResultCallback);

    public void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback)
    {
        var requestNavigateMessageBase = $"RequestNavigate - Region: {regionName} Source: {(string.IsNullOrEmpty(source) ? "<none>" : source)} -";
        if (source == null)
        {
            LogRequestNavigate(requestNavigateMessageBase);
            throw new ArgumentNullException(nameof(source));
        }
        RequestNavigate(regionName, new Uri(source, UriKind.RelativeOrAbsolute), navigationCallback);
    }

    public void RequestNavigate(string regionName, string source) => RequestNavigate(regionName, source, EmptyNavigationResultCallback);

    public void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
    {
        // Base text used for every log entry about this request. Failure details are appended to
        // it.
        var requestNavigateMessageBase = $"{nameof(RequestNavigate)} - Region: {regionName} Uri: {source} -";
        if (navigationCallback == null)
        {
            LogRequestNavigate($"{requestNavigateMessageBase} navigationCallback was null");
            throw new ArgumentNullException(nameof(navigationCallback));
        }

        // The inner overload is picked by whether parameters were given, so null is never passed
        // on as parameters.
        if (navigationParameters == null)
        {
            // The delegates run in the order they were combined, so the failure log is written
            // before the caller's callback runs.
            _regionManager.RequestNavigate(regionName, source, LogRequestNavigateResult(requestNavigateMessageBase) + navigationCallback);
        }
        else
        {
            _regionManager.RequestNavigate(regionName, source, LogRequestNavigateResult(requestNavigateMessageBase) + navigationCallback, navigationParameters);
        }
    }

    /// <summary>
    /// A null target throws from the Uri constructor here, with no log entry, unlike the string
    /// overload that takes only a callback.
    /// </summary>
    public void RequestNavigate(string regionName, string target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters) =>
        RequestNavigate(regionName, new Uri(target, UriKind.RelativeOrAbsolute), navigationCallback, navigationParameters);

    public void RequestNavigate(string regionName, Uri source, NavigationParameters navigationParameters) => RequestNavigate(regionName, source, EmptyNavigationResultCallback, navigationParameters);

    public void RequestNavigate(string regionName, string target, NavigationParameters navigationParameters) => RequestNavigate(regionName, new Uri(target, UriKind.RelativeOrAbsolute), navigationParameters);

    /// <summary>
    /// Logs only when Result is false or null. GetValueOrDefault turns a null result into false, so
    /// it counts as a failure.
    /// </summary>
    private static Action<NavigationResult> LogRequestNavigateResult(string requestNavigateMessageBase) => navigationResult =>
    {
        if (!navigationResult.Result.GetValueOrDefault())
        {
            LogRequestNavigate($"{requestNavigateMessageBase} NavigationResult: {navigationResult.Error}");
        }
    };

    /// <summary>
    /// Entries carry the "OmenRegionManager::" prefix so they can be told apart in the shared log.
    /// </summary>
    private static void LogRequestNavigate(string message) => OMENEventSource.Log.Info(nameof(OmenRegionManager) + "::" + message);
}

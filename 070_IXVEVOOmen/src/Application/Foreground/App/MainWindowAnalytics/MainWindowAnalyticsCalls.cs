/*
 * Sends one navigation analytics event when the hamburger icon is clicked, using the builder
 * obtained from ModuleAnalyticsBase.
 */
using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Analytics.Infrastructure;

namespace IXVEVO.Omen.Application.Foreground.App.MainWindowAnalytics;

internal class MainWindowAnalyticsCalls : ModuleAnalyticsBase
{
  /// <summary>
  /// The event name is taken from the property's own name, so renaming it changes the reported
  /// event.
  /// </summary>
  private static string HamburgerIconClicked => nameof(HamburgerIconClicked);

  internal static Task TrackHamburgerIconClicked()
  {
    IAnalyticsBuilder analyticsBuilder =
      GetOrCreateBuilder(SharedEventCategoryNames.Navigation.ToString(), HamburgerIconClicked, SharedAnalyticsConstants.StepLabel);
    return analyticsBuilder.SendAsync();
  }
}

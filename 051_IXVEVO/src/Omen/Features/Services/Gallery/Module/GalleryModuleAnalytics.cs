/*
 * Sends gallery widget analytics. Event tracking builds an event under the gallery widget category
 * with the caller's action and label. Screen tracking builds a view hit for the gallery widget
 * screen. Both cast the base class's builder to IAnalyticsBuilder and return its SendAsync task
 * without awaiting it.
 */
using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Analytics.Infrastructure;

namespace IXVEVO.Omen.Features.Services.Gallery.Module
{
    internal class GalleryModuleAnalytics : ModuleAnalyticsBase
    {
        internal static Task TrackGalleryWidgetEvent(string action, string label)
        {
            IAnalyticsBuilder builder = (IAnalyticsBuilder)GetOrCreateBuilder(
                Constants.GalleryWidgetEventCategory,
                action,
                label);

            return builder.SendAsync();
        }

        internal static Task TrackGalleryWidgetScreenEvent()
        {
            IAnalyticsBuilder builder = (IAnalyticsBuilder)SetViewAnalytics(
                Constants.GalleryWidgetScreenView);

            return builder.SendAsync();
        }
    }
}

namespace IXVEVO.Omen.Features.Services.Gallery.Module
{
    using System;
    using System.Threading.Tasks;
    using IXVEVO.Omen.Core.Common.Events;

    using Prism.Events;

    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Core.Common;

    /// <summary>
    /// Class for functions that will need to be called from a different DLL
    /// </summary>
    public static class GalleryCommon
    {
        /// <summary>
        /// Process-wide and unsynchronized. It starts as null, while ClearWallPaperId leaves an
        /// empty string, so "nothing pending" can be either.
        /// </summary>
        private static string Id { get; set; }
        public static void SetWallpaperId(string id)
        {
            Id = id;
        }

        public static string GetWallpaperId()
        {
            return Id;
        }

        public static void ClearWallPaperId()
        {
            Id = string.Empty;
        }
        /// <summary>
        /// Function to navigate to the wallpaper gallery, used primarly for notifications
        /// </summary>
        public static async Task NavigateToWallaper(string id)
        {
            // Stored before the await, so the id is in place before the navigation event is
            // published.
            SetWallpaperId(id);
            var countryCode = await FeatureToggle.Instance.GetCountryCodeAsync();
            // Only "us", in any letter case, uses the US toggle. Every other code, including null,
            // uses the worldwide one.
            var shouldEnableUserGallery = string.Equals(countryCode, "us", StringComparison.InvariantCultureIgnoreCase) ? FeatureToggle.Instance.ShouldEnableGalleryUserUploads() : FeatureToggle.Instance.ShouldEnableGalleryWorldWideUserUploads();
            Mediator.EventAggregator.GetEvent<FeatureInitiatedNavigationEvent>().Publish(new FeatureInitiatedNavigationEventArgs(shouldEnableUserGallery ? "ImageGalleryControlV2" : "ImageGalleryControl", ""));
        }
    }
}

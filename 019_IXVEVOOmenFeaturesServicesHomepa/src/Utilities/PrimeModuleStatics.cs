/*
 * Read-only strings shared across the module: menu labels, tutorial tip names and three
 * supported-platform JSON locations.
 */
namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Utilities
{
    public static class PrimeModuleStatics
    {
        /// <summary>
        /// Menu labels are stored in upper case. Default .NET string equality is ordinal and
        /// case-sensitive, so comparisons must match this casing exactly.
        /// </summary>
        public static readonly string MyGamesMenuLabel = "MY GAMES";
        public static readonly string DealsMenuLabel = "DEALS";
        public static readonly string GalleryMenuLabel = "GALLERY";
        public static readonly string OptimizerMenuLabel = "OPTIMIZER";
        public static readonly string MyPCMenuLabel = "MY PC";
        public static readonly string TutorialButtonLabel = "Tutorial";
        /// <summary>
        /// Tip names are mixed case with no spaces, and each begins with "Tutorial", unlike the
        /// menu labels.
        /// </summary>
        public static readonly string TutorialMyGamesTipName = "TutorialMyGames";
        public static readonly string TutorialDealsTipName = "TutorialDeals";
        public static readonly string TutorialGalleryTipName = "TutorialGallery";
        public static readonly string TutorialOptimizerTipName = "TutorialOptimizer";
        public static readonly string TutorialDeviceTipName = "TutorialDevice";
        public static readonly string TutorialInfoTipName = "TutorialInfo";
        public static readonly string TutorialOmenAiTipName = "TutorialOmenAi";
        /// <summary>
        /// Three environment variants, dev, staging and production, of the same JSON path. Nothing
        /// here selects among them; the caller makes that choice.
        /// </summary>
        public static readonly string SupportedPlatformsLinkDev = "https://dev-content.platforms.example/gamePlatform/supportedPlatforms.json";
        public static readonly string SupportedPlatformsLinkStg = "https://staging-content.platforms.example/gamePlatform/supportedPlatforms.json";
        public static readonly string SupportedPlatformsLinkProd = "https://content.platforms.example/gamePlatform/supportedPlatforms.json";
    }
}

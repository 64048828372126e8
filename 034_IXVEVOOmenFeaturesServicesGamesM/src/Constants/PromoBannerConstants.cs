/*
 * Two string constants that give promotional banners fixed text identifiers.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Constants
{
    internal class PromoBannerConstants
    {
        public const string GEFORCE_ID = "GeForceNow";
        public const string XBOX_ID = "Xbox";
    }
}

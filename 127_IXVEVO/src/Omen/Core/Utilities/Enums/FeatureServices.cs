/*
 * Numbers the app's feature services from Dummy at 0 through SinZone at 11, each value explicit
 * and none repeated.
 */
namespace IXVEVO.Omen.Core.Utilities.Enums
{
    public enum FeatureServices
    {
        Dummy=0,
        GameLauncher=1,
        GameStore=2,
        ImageGallery=3,
        LightSyncModule=4,
        SystemOptimizer=5,
        WeGame=6,
        OmenBroadcast=7,
        MarketPlace=8,
        Deals=9,
        // Menu features the home tutorial (019) points at.
        Booster=10,
        SinZone=11
    }
}

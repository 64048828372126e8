/*
 * Holds the menu name that the Oasis widget view model filters services by.
 */
namespace IXVEVO.Omen.Features.Services.Launch.Module
{
    public class Constants
    {
        public static class OasisLiveRegister
        {
            public const string LIVE_MENU_ITEM_NAME = "OASIS LIVE";
        }
    }
}

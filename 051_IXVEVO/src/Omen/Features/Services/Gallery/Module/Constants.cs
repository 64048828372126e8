/*
 * Holds the gallery widget's analytics screen name, event category and navigate action, plus a
 * static settable login-view flag starting false.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Module
{
    internal class Constants
    {
        public static string GalleryWidgetScreenView => "/GalleryWidget";
        public static string GalleryWidgetEventCategory => "GalleryWidget";
        public static string GalleryWidgetNavigateAction => "NavigateToImageDetails";
        public static bool LoginViewIsShown
        {
            get; set;
        } = false;
    }
}

/*
 * Names promoted pages at two levels; most second-level members carry their first-level page as a
 * prefix, but EDIT_UPLOAD and WELCOME do not.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utility
{
    public enum PromotedPage
    {
        HOME,
        MY_GAMES,
        GALLERY,
        FRIENDS,
        SYSTEM_OPTIMIZER,
        RELEASE_NOTES
    }

    public enum PromotedPageSecondLevel
    {
        MY_GAMES_LAUNCHER,
        MY_GAMES_GAME_TIME,
        GALLERY_HOME,
        GALLERY_UPLOAD,
        FRIENDS_FRIENDS,
        FRIENDS_REQUESTS,
        SYSTEM_OPTIMIZER_CLEANER,
        EDIT_UPLOAD,
        WELCOME
    }
}

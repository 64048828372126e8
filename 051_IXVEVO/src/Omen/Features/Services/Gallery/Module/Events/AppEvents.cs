/*
 * Declares the gallery module's Prism events, which publishers and subscribers fetch from an
 * IEventAggregator with GetEvent<T>() so views and view models can signal each other without
 * holding references. No class adds members of its own, and SeeAllWallpapersEvent alone nests a
 * type. The generic argument of a PubSubEvent<T> is the payload every subscriber receives:
 * wallpaper or download view models, GalleryUploadData, collections, Prism NavigationParameters,
 * or plain strings, flags, numbers and arrays. The non-generic classes carry no data, so only the
 * fact of publishing reaches subscribers.
 */
using IXVEVO.Omen.Features.Services.Gallery.Module.Models;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using Prism.Events;
using Prism.Regions;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Events
{
    public class WallpaperSaveEvent : PubSubEvent<WallpaperViewModel> { }

    public class WallpaperApplyEvent : PubSubEvent<WallpaperViewModel> { }

    public class WallpaperApplyCancelEvent : PubSubEvent { }

    public class WallpaperApplyDownloadCompleteEvent : PubSubEvent { }

    public class WallpaperInfoEvent : PubSubEvent<WallpaperViewModel> { }

    public class WallpaperClickedEvent : PubSubEvent<WallpaperViewModel> { }

    public class WallpaperLikeEvent : PubSubEvent<WallpaperViewModel> { }

    public class ImageDetailsEvent : PubSubEvent<WallpaperViewModel> { }

    public class SearchResultDetailsEvent : PubSubEvent<WallpaperViewModel> { }

    /// <summary>
    /// Download-related events carry the DownloadProgressViewModel of the affected entry, so
    /// subscribers act on that one entry.
    /// </summary>
    public class GoToFolderEvent : PubSubEvent<DownloadProgressViewModel> { }

    public class CancelDownloadEvent : PubSubEvent<DownloadProgressViewModel> { }

    public class RemoveDownloadEntryEvent : PubSubEvent<DownloadProgressViewModel> { }

    public class WallpaperUploadEvent : PubSubEvent { }

    public class NetworkRetryEvent : PubSubEvent { }

    /// <summary>
    /// The payload is a single bool, so subscribers get only the new flag and no further user
    /// details.
    /// </summary>
    public class UserLoginChangeEvent : PubSubEvent<bool> { }

    /// <summary>
    /// WallpaperCollectionModel's command publishes this event with the clicked collection instance
    /// itself as the payload.
    /// </summary>
    public class WallpaperCollectionClickEvent : PubSubEvent<WallpaperCollectionModel> { }

    public class SearchResultCollectionEvent : PubSubEvent<WallpaperCollectionModel> { }

    public class WallpaperPreviewLikeCount : PubSubEvent<WallpaperViewModel> { }

    public class WallpaperPreviewLeftScrollClick : PubSubEvent<WallpaperViewModel> { }

    public class WallpaperBackToGridClick : PubSubEvent { }

    public class WallpaperBackToMainGrid : PubSubEvent<string> { }

    public class WallpaperPreviewRightScrollClick : PubSubEvent<WallpaperViewModel> { }

    /// <summary>
    /// The int payload is passed through unchanged; this declaration attaches no range or meaning
    /// to it.
    /// </summary>
    public class ArtWorkWallpaperSeeMoreFolderedCachingEvent : PubSubEvent<int> { }

    public class FeatureCollectionWallpaperSeeMoreFolderedCachingEvent : PubSubEvent { }

    public class GlobalpaperSeeMoreFolderedCachingEvent : PubSubEvent<int> { }

    public class GalleryKeywordSearchEvent : PubSubEvent<string> { }

    public class GalleryQuitSearchEvent : PubSubEvent { }

    public class GalleryBackToSearchResultEvent : PubSubEvent { }

    public class GalleryBackToFeatureCollectionSearchResultEvent : PubSubEvent { }

    public class WallpapersGridRefreshedEvent : PubSubEvent { }

    public class AuthorListRefreshedEvent : PubSubEvent { }

    public class ClosePopUpEvent : PubSubEvent { }

    public class GuideLinePopUpEvent : PubSubEvent { }

    public class UploadFailureDialogCloseEvent : PubSubEvent { }

    public class ImageUploadGridEvent : PubSubEvent { }

    public class ImageUploadGridResetEvent : PubSubEvent { }

    public class ImageUploadBorderCollapseEvent : PubSubEvent { }

    public class ImageUploadBorderResetEvent : PubSubEvent { }

    /// <summary>
    /// Upload-related events pass the GalleryUploadData item itself, so a subscriber that changes
    /// it changes the object the publisher holds.
    /// </summary>
    public class UploadImageDetailsEvent : PubSubEvent<GalleryUploadData> { }

    public class LikeUserImageEvent : PubSubEvent<GalleryUploadData> { }

    public class YesDeleteDialogEvent : PubSubEvent { }

    public class ShowDeleteConfirmationDialogEvent : PubSubEvent<GalleryUploadData> { }

    public class CloseDeleteDialogEvent : PubSubEvent { }

    public class ShowUploadImageWithoutDefaultViewEvent : PubSubEvent<string> { }

    public class TagSelectionChanged : PubSubEvent<TagButton> { }

    public class CancelUploadEvent : PubSubEvent { }

    public class UploadFailureEvent : PubSubEvent<string> { }

    /// <summary>
    /// Prism NavigationParameters is a key-value bag, so publisher and subscriber must agree on the
    /// keys they read and write.
    /// </summary>
    public class UploadNewWallpaperEvent : PubSubEvent<NavigationParameters> { }

    public class NavigateFromUploadNewWallpaperEvent : PubSubEvent { }

    public class NavigateFromMultipleUploadNewWallpaperEvent : PubSubEvent { }

    public class NavigateFromEditWallpaperEvent : PubSubEvent { }

    public class YesDialogEvent : PubSubEvent { }

    public class GotoMyUploadPageEvent : PubSubEvent { }

    public class ErrorInUploadEvent : PubSubEvent<NavigationParameters> { }

    public class BrowseForImageEvent : PubSubEvent<NavigationParameters> { }

    public class ShowWarningDialogEvent : PubSubEvent { }

    /// <summary>
    /// The section enum is nested here, so code names its members as
    /// SeeAllWallpapersEvent.WallpaperSection, while the event payload itself stays a plain string.
    /// </summary>
    public class SeeAllWallpapersEvent : PubSubEvent<string>
    {
        /// <summary>
        /// The gallery sections; the payload and the repository queries use the member names.
        /// </summary>
        public enum WallpaperSection { COMMUNITY_ARTWORK, FEATURE_COLLECTION, GLOBAL }
    }

    public class BackToWallpaperSectionEvent : PubSubEvent<string> { }

    public class SendNavigationDetailsEvent : PubSubEvent<string> { }

    /// <summary>
    /// The payload is a string array, which the event passes on as given with no check for null or
    /// empty.
    /// </summary>
    public class DropMultipleImageUploadEvent : PubSubEvent<string[]> { }

    public class EditImageDetailsEvent : PubSubEvent<GalleryUploadData> { }

    public class BackToFeaturedCollectionEvent : PubSubEvent { }

    /// <summary>
    /// The payload is a string-to-string dictionary, handed to subscribers by reference.
    /// </summary>
    public class SaveSortingUIChangesEvent : PubSubEvent<Dictionary<string, string>> { }

    public class ToAuthorInfoEvent : PubSubEvent<AuthorInfoViewModel> { }

    public class GalleryBackToAuthorInfoEvent : PubSubEvent { }

    public class GalleryBackToMyPageEvent:PubSubEvent { }

    public class GalleryVisitAllWallpapers:PubSubEvent { }

    public class ShowGallerySearchBarEvent : PubSubEvent<bool> { }
}

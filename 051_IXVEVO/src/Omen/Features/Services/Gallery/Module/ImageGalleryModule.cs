/*
 * Registers the image gallery's Prism navigation views and dialogs, choosing between two sets at
 * registration time. A feature toggle, picked by the machine's country code, decides whether the
 * V1 home control or the V2 home control with the upload pages and dialogs is registered. Views
 * shared by both sets, such as wallpaper collections, spotlight, search results, creator details
 * and My Page, are registered either way. The string constants hold region, sub-region and page
 * names. SetUp separately sends a launch message over a named secure pipe on a background task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views.HomeV1;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views.HomeV2;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views.Search;
using IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.HomeV2;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Search;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;


namespace IXVEVO.Omen.Features.Services.Gallery.Module
{
    public class ImageGalleryModule : IModule
    {
        internal static readonly string FEATURE_REGION = "FeatureRegion";
        internal static readonly string FEATURE_SUB_REGION_MAIN_PANEL_V1 = "ImageGalleryMainPanelV1";
        internal static readonly string FEATURE_SUB_REGION_MAIN_PANEL_V2 = "ImageGalleryMainPanelV2";
        internal static readonly string FEATURE_SUB_REGION_GALLERY_SEARCH = "GallerySearchPanel";
        internal static readonly string FEATURE_SUB_REGION_UPLOAD_PANEL = "ImageGalleryUploadPanel";

        internal static readonly string GALLERY_MYPAGE = "MyPage";

        /// <summary>
        /// This is virtual so a subclass can supply another region manager. By default it resolves
        /// one from the Prism container.
        /// </summary>
        internal virtual IRegionManager GetRegionManager(IContainerProvider containerProvider) =>
            containerProvider.Resolve<IRegionManager>();
        /// <summary>
        /// Returns the disabled-feature names from the gallery config. It is virtual so it can be
        /// overridden.
        /// </summary>
        internal virtual ICollection<string> GetGalleryDisabledFeatures() => ImageGalleryConfig.GalleryDisabledFeatures();


        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // RegisterTypes is synchronous, so the thread blocks here until the async country-code
            // lookup has finished.
            string countryCode = FeatureToggle.Instance.GetCountryCodeAsync().GetAwaiter().GetResult();
            // Both branches below always overwrite this initial true.
            bool ssp3SetToWorldWideStg = true;
            // The comparison ignores case, so "US" also takes the US toggle. A null code, or any
            // other code such as "de", falls to the worldwide toggle.
            if (string.Equals(countryCode, "us", System.StringComparison.InvariantCultureIgnoreCase))
            {
                // Handle US-specific logic here
                ssp3SetToWorldWideStg = FeatureToggle.Instance.ShouldEnableGalleryUserUploads();
            }
            else
            {
                // Handle non-US country code logic here
                ssp3SetToWorldWideStg = FeatureToggle.Instance.ShouldEnableGalleryWorldWideUserUploads();
            }
            // False registers only the V1 navigation set. True registers the V2 home control, the
            // upload pages and every upload-related dialog.
            if (ssp3SetToWorldWideStg == false)
            {
                this.LogInfo("RegisterTypes adding V1 Stuff");

                // Registers the HomeV1 gallery control and its view model as a navigation target,
                // keyed by the control's type name.
                containerRegistry.RegisterForNavigation<IXVEVO.Omen.Features.Services.Gallery.Module.Views.HomeV1.ImageGalleryControl, IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.ImageGalleryControlViewModel>();
                containerRegistry.RegisterForNavigation<CommonWallpapersView, CommonWallpapersViewModel>();
                containerRegistry.RegisterForNavigation<SpotlightCollectionView, SpotlightCollectionViewModel>();

                containerRegistry.RegisterForNavigation<SearchResultGridView, SearchResultGridViewModel>();
                containerRegistry.RegisterForNavigation<CreatorDetailView, AuthorInfoViewModel>();
                containerRegistry.RegisterForNavigation<MyPageView, MyPageViewModel>();
            }
            else
            {


                this.LogInfo("RegisterTypes adding GALLERY_UPLOADS", "RegisterTypes");

                // The V2 home control takes the place of the V1 control. The next four lines add
                // My Uploads, new-upload, upload-control and edit-upload navigation targets.
                containerRegistry.RegisterForNavigation<ImageGalleryControlV2, ImageGalleryControlViewModelV2>();
                containerRegistry.RegisterForNavigation<MyUploadsPage, MyUploadsViewModel>();
                containerRegistry.RegisterForNavigation<UploadNewWallpaperView, UploadNewWallpaperViewModel>();
                containerRegistry.RegisterForNavigation<ImageUploadControl, ImageUploadControlViewModel>();
                containerRegistry.RegisterForNavigation<EditUpload, EditUploadViewModel>();
                // These go through RegisterDialog, so they are opened by name through Prism's
                // dialog service rather than navigated to in a region.
                containerRegistry.RegisterDialog<UploadImageDialog, UploadImageDialogViewmodel>();
                containerRegistry.RegisterDialog<UploadFailureShellDialog, UploadFailureViewModel>();
                containerRegistry.RegisterDialog<UploadFailureShellDialogV2, UploadFailureViewModelV2>();
                containerRegistry.RegisterDialog<MultipleUploadFailureShellDialog, MultipleUploadFailureViewModel>();
                containerRegistry.RegisterDialog<MutilpleImagesUploadedShellDialog, MultipleImagesUploadedDialogViewModel>();
                containerRegistry.RegisterDialog<MultipleUploadMetaFailureDialog, MultipleUploadMetaFailureDialogViewModel>();
                containerRegistry.RegisterDialog<ImageCropShellDialog, ImageCropViewModel>();
                containerRegistry.RegisterDialog<DeleteShellDialog, DeleteShellViewModel>();
                containerRegistry.RegisterDialog<CancelDialog, CancelDialogViewModel>();
                containerRegistry.RegisterDialog<WallpaperDetailsShellDialog, WallpaperDetailsShellViewModel>();
                containerRegistry.RegisterDialog<UploadNotificationView, UploadNotificationViewModel>();
                // These five registrations repeat the end of the V1 branch. Navigation to
                // collections, spotlight, search results, creator details and My Page therefore
                // resolves under either toggle.
                containerRegistry.RegisterForNavigation<CommonWallpapersView, CommonWallpapersViewModel>();
                containerRegistry.RegisterForNavigation<SpotlightCollectionView, SpotlightCollectionViewModel>();
                containerRegistry.RegisterForNavigation<SearchResultGridView, SearchResultGridViewModel>();
                containerRegistry.RegisterForNavigation<CreatorDetailView, AuthorInfoViewModel>();
                containerRegistry.RegisterForNavigation<MyPageView, MyPageViewModel>();
            }
        }

        /// <summary>
        /// Starts a background task that sends an empty object over a secure pipe named for the
        /// background image-gallery UI launch. It returns true at once without awaiting the send,
        /// so the result does not show whether the message was delivered.
        /// </summary>
        public static bool SetUp()
        {
            _ = Task.Run(async () =>
            {
                // Each call creates a new pipe client.
                var client = new SecurePipeClient("IXVEVO.Omen.Background.ImageGalleryStrUILaunch");
                await client.SendMsgAsync(new object());
            });
            return true;
        }
    }
}

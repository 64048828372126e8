/*
 * Avatar selection dialog. On construction, it attaches its AvatarBottomRegion element to the
 * region manager taken from the service locator, under the name "AvatarBottomRegion". When a
 * region of that name already exists, the old registration is removed first so the name points at
 * this dialog's element. When loaded, the dialog sets its save spinner to the loader GIF from
 * application resources and loops it forever.
 */
using IXVEVO.UnifiedLogin.DPI;
using Prism.Regions;
using System;
using System.Linq;
using System.Windows;
using XamlAnimatedGif;

namespace IXVEVO.UnifiedLogin.Views
{
    public partial class AvatarSelectionModal : DPI.ScaledDialog
    {
        public AvatarSelectionModal(IRegionManager regionManager)
        {
            InitializeComponent();

            var regionManagerForAvatar = CommonServiceLocator.ServiceLocator.Current.GetInstance<IRegionManager>();
            if (!regionManagerForAvatar.Regions.Any(r => r.Name == "AvatarBottomRegion"))
            {
                RegionManager.SetRegionName(AvatarBottomRegion, "AvatarBottomRegion");
                RegionManager.SetRegionManager(AvatarBottomRegion, regionManagerForAvatar);
            }
            else
            {
                // Removing the existing entry lets the name be registered again for this
                // instance's element, so views navigated into the region appear in the dialog now
                // being shown.
                regionManagerForAvatar.Regions.Remove("AvatarBottomRegion");
                RegionManager.SetRegionName(AvatarBottomRegion, "AvatarBottomRegion");
                RegionManager.SetRegionManager(AvatarBottomRegion, regionManagerForAvatar);
            }
        }
        #region Handlers

        /// <summary>
        /// Same loader lookup as the other dialogs: the resource value must parse as an absolute
        /// URI and the key must exist.
        /// </summary>
        void ScaledDialog_Loaded(object sender, RoutedEventArgs e)
        {
            AnimationBehavior.SetSourceUri(AvatarModalSaveSpinnerImage, new Uri(Application.Current.FindResource("Unified_OCCLoaderGif").ToString()));
            AnimationBehavior.SetRepeatBehavior(AvatarModalSaveSpinnerImage, System.Windows.Media.Animation.RepeatBehavior.Forever);
        }
        #endregion
    }
}

/*
 * Stands in a fixed desktop-mode entry in the profile game list in place of a real game. The
 * constructor builds its own App node, and the overrides keep HasProfile false and replace the
 * icon with a packaged image. Because HasProfile stays false, the base Selected setter never
 * forces selection off for this entry.
 */
using System;
using System.Windows.Media.Imaging;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Profiles.Module.Utilities;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Model
{
    public class UnassignedProfileMyGame : MyGame
    {
        private BitmapImage _appIcon;
        private Uri _iconSource = new Uri(@"pack://application:,,,/IXVEVO.Omen.Features.Services.Profiles.Module;component/Images/desktop_icon.png", UriKind.RelativeOrAbsolute);

        public UnassignedProfileMyGame()
        {
            // The built-in MyGame constructor has already run by now, so the labels it set are
            // overwritten with empty text below.
            gameNode = new App
            {
                ID = ProfileUtilities.DesktopGameId,
                FriendlyName = Properties.Resources.Desktop_mode,
                AppInstallPath = "UnassignedProfileMyGame",
                NodeType = NodeType.root,
                Launcher = Platform.custom,
                ProcessNameToTrack = string.Empty,
                LaunchString = "UnassignedProfileMyGame",
                LastModifiedDate = -1,
                FullIconPath = "UnassignedProfileMyGame",
                AppType = "game"
            };
            HasProfile = false;
            lastUsedDate = string.Empty;
            lastUsedLabel = string.Empty;
            addedLabel = string.Empty;
            Favorite = false;           
        }

        /// <summary>
        /// The setter ignores the value given to it and always stores false.
        /// </summary>
        public override bool HasProfile
        {
            get
            {
                return base.HasProfile;
            }
            set
            {
                base.HasProfile = false;
            }
        }

        /// <summary>
        /// Overriden Get/set the app icon
        /// </summary>
        public override BitmapImage AppIcon
        {
            get
            {
                // This has its own backing field, so the base loader, which reads a cached icon by
                // app ID, never runs for this entry.
                if (_appIcon == null)
                {
                    LoadIcon();
                }

                return _appIcon;
            }

            set { SetProperty(ref _appIcon, value); }
        }

        /// <summary>
        /// Override load icon for Unassigned Profile
        /// </summary>
        private void LoadIcon()
        {
            // Assigned to the field directly, so the AppIcon getter calls below see a non-null
            // image and don't call LoadIcon again.
            _appIcon = new BitmapImage();
            AppIcon.BeginInit();
            
            AppIcon.UriSource = _iconSource;
            AppIcon.CacheOption = BitmapCacheOption.OnLoad;  // to avoid holding the image and causing a resource lock
            AppIcon.EndInit();
            // Freezing after EndInit makes the WPF image read-only, so it can be shared across
            // threads.
            AppIcon.Freeze();

            // release stream
            using (var stream = AppIcon.StreamSource)
            {
            }
        }
    }
}

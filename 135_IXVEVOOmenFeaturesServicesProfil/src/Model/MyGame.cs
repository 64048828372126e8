using System;
using System.Windows.Media.Imaging;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.Icons;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Profiles.Module.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Model
{
    /// <summary>
    /// Interface for a game in the profile game selection
    /// </summary>
    public interface IMyGame
    {
        /// <summary>
        /// Add added date label
        /// </summary>
        string addedLabel { get; set; }

        /// <summary>
        /// Get/set the app icon
        /// </summary>
        BitmapImage AppIcon { get; set; }

        /// <summary>
        /// Favorites status
        /// </summary>
        bool Favorite { get; set; }

        /// <summary>
        /// Game node data
        /// </summary>
        App gameNode { get; set; }

        /// <summary>
        /// Whether it has a profile.
        /// Sometimes this is needed to check for custom overrides. 
        /// Can't call gameNode.GetGameProfile({bool}) in XAML code.
        /// </summary>
        bool HasProfile { get; set; }

        /// <summary>
        /// In default profile
        /// </summary>
        bool InDefaultProfile { get; set; }

        /// <summary>
        /// Last time game was played
        /// </summary>
        string lastUsedDate { get; set; }

        /// <summary>
        /// Last used label
        /// </summary>
        string lastUsedLabel { get; set; }

        /// <summary>
        /// Check whether app has been selected
        /// </summary>
        bool Selected { get; set; }

        /// <summary>
        /// Menu option to open the "game selected" page for the profile
        /// </summary>
        DelegateCommand SelectedCommand { get; set; }
    }

    /// <summary>
    /// Normal game implementation of IMyGame.
    /// </summary>
    public class MyGame : BindableBase, IMyGame
    {
        private readonly Uri _defaultIconSource;
        private BitmapImage _AppIcon;
        private IEventAggregator _eventAggregator;
        private bool _Favorite;
        private bool _HasProfile;
        private bool _inDefaultProfile;
        private bool _Selected;

        private string _lastUsedDate = string.Empty;

        /// <summary>
        /// Runs on every construction, so each instance reads the shared event aggregator and tries
        /// to build the placeholder icon URI itself.
        /// </summary>
        public MyGame()
        {
            _eventAggregator = Mediator.EventAggregator;
            SelectedCommand = new DelegateCommand(SelectedExecute);
            lastUsedLabel = Resources.LastPlayed;
            addedLabel = Resources.Added;

            // On failure _defaultIconSource stays null, and games without a cached icon then get a
            // BitmapImage with no source.
            if (!Uri.TryCreate(GamesCommonLibStatics.AppPlaceholderImagePath, UriKind.RelativeOrAbsolute, out _defaultIconSource))
            {
                this.LogError("Failed to create default icon source.");
            }
        }

        /// <summary>
        /// Add added date label
        /// </summary>
        public string addedLabel { get; set; }

        /// <summary>
        /// Get/set the app icon
        /// </summary>
        public virtual BitmapImage AppIcon
        {
            get
            {
                // The icon is loaded lazily on first read, so building many MyGame items does not
                // touch the icon cache until the view binds AppIcon.
                if (_AppIcon == null)
                {
                    loadIcon();
                }

                return _AppIcon;
            }

            set { SetProperty(ref _AppIcon, value); }
        }

        /// <summary>
        /// Favorites status
        /// </summary>
        public bool Favorite
        {
            get
            {
                return _Favorite;
            }
            set { SetProperty(ref _Favorite, value); }
        }

        /// <summary>
        /// Game node data
        /// </summary>
        public virtual App gameNode { get; set; }

        /// <summary>
        /// Whether it has a profile.
        /// Sometimes this is needed to check for custom overrides. 
        /// Can't call gameNode.GetGameProfile({bool}) in XAML code.
        /// </summary>
        public virtual bool HasProfile
        {
            get { return _HasProfile; }
            set
            {
                SetProperty(ref _HasProfile, value);
            }
        }

        /// <summary>
        /// In default profile
        /// </summary>
        public bool InDefaultProfile
        {
            get
            {
                return _inDefaultProfile;
            }
            set { SetProperty(ref _inDefaultProfile, value); }
        }

        /// <summary>
        /// Last time game was played
        /// </summary>
        public string lastUsedDate
        {
            get
            {
                // Don't fetch date if we already have some value (need to call set of lastUsedDate).
                if (gameNode != null && _lastUsedDate == string.Empty)
                {
                    // A negative timestamp means no play date. Nothing is cached in that case, so
                    // the check runs again on every read.
                    if (gameNode.LastUsedDate < 0)
                        return string.Empty;

                    // Assigning through the property rather than the field raises PropertyChanged,
                    // so bindings refresh after this lazy fill.
                    lastUsedDate = DateTimeUtil.EpochSecondsToDateTime(gameNode.LastUsedDate).ToShortDateString();
                }

                return _lastUsedDate;
            }
            set { SetProperty(ref _lastUsedDate, value); }
        }

        /// <summary>
        /// Last used label
        /// </summary>
        public string lastUsedLabel { get; set; }

        /// <summary>
        /// Whether a game is selected
        /// 
        /// A game that already has a profile is always set to not selected.
        /// </summary>
        public bool Selected
        {
            get
            {
                return _Selected;
            }
            set
            {
                // A game that already has a profile can never be selected. Any value written while
                // HasProfile is true is forced to false.
                if (HasProfile)
                {
                    SetProperty(ref _Selected, false);
                    return;
                }
                SetProperty(ref _Selected, value);
            }
        }

        /// <summary>
        /// Menu option to open the "game selected" page for the profile
        /// </summary>
        public DelegateCommand SelectedCommand { get; set; }

        private void loadIcon()
        {
            // With no game node there is no ID to look up, so _AppIcon stays null and the next
            // read tries again.
            if (gameNode == null)
                return;

            // The setter stores the new image in _AppIcon, so the AppIcon reads below all refer to
            // this same instance.
            AppIcon = new BitmapImage();
            AppIcon.BeginInit();
            string cachePath = IconUtilities.GetCachedIconPathByAppId(gameNode.ID, true);

            if (string.IsNullOrEmpty(cachePath))
            {
                // No cached icon: fall back to the placeholder image.
                AppIcon.UriSource = _defaultIconSource;
            }
            else
            {
                AppIcon.UriSource = new Uri(cachePath);
            }
            // OnLoad must be set before EndInit for the file to be read fully into memory at that
            // point.
            AppIcon.CacheOption = BitmapCacheOption.OnLoad;  // to avoid holding the image and causing a resource lock
            AppIcon.EndInit();
            // Freezing makes the image read-only and usable from threads other than the one that
            // created it.
            AppIcon.Freeze();

            // release stream
            using (var stream = AppIcon.StreamSource)
            {
            }
        }

        private void SelectedExecute()
        {
            // The toggle runs through the Selected setter, so a game with a profile stays
            // unselected and is still published.
            Selected = !Selected;
            // Subscribers receive this instance and read its Selected value after the toggle.
            _eventAggregator.GetEvent<GameSelectedInProfileEvent>().Publish(this);
        }
    }
}

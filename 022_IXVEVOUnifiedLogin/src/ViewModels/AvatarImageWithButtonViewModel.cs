/*
 * Shows the current avatar image and opens the avatar selection dialog on command. The image
 * starts as the default resource. A background task then reads the saved avatar name from the
 * account settings, and BroadcastSavedAvatarImageName events replace the image whenever a new name
 * is published. Both paths go through SetCurrentAvatarName, so whichever arrives last wins.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    class AvatarImageWithButtonViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Static, so every instance shares one store and its AvatarBasePath.
        /// </summary>
        private static CommonStore _store = new CommonStore();
        private readonly IDialogService _dialogService;
        IEventAggregator _eventAggregator;
        string _avatarName;
        ImageSource _avatarImageSource;

        public DelegateCommand AvatarModalCommand { get; set; }

        public string AvatarName
        {
            get => _avatarName;
            set => SetProperty(ref _avatarName, value);
        }

        public ImageSource AvatarImageSource
        {
            get => _avatarImageSource;
            set => SetProperty(ref _avatarImageSource, value);
        }
        public virtual AppSettingsHelper AppSettingsHelper { get; set; } = new AppSettingsHelper();

        public AvatarImageWithButtonViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            _dialogService = dialogService;
            _eventAggregator = eventAggregator;

            // Unsubscribing first keeps this instance's handler registered at most once.
            _eventAggregator.GetEvent<BroadcastSavedAvatarImageName>().Unsubscribe(SetCurrentAvatarName);
            _eventAggregator.GetEvent<BroadcastSavedAvatarImageName>().Subscribe(SetCurrentAvatarName);

            AvatarImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(Application.Current.FindResource("Unified_AvatarDefaultImageMediumUri").ToString()));
            AvatarName = "AvatarDefaultImage";

            AvatarModalCommand = new DelegateCommand(HandleOpenAvatarModal);

            // Settings are read off the UI thread. The task is discarded, so nothing observes its
            // outcome or any exception it throws.
            _ = Task.Run(() =>
              {
                  var appSettingsAvatarName = AppSettingsHelper.GetAccountInfo()?.AvatarName;
                  if (!string.IsNullOrEmpty(appSettingsAvatarName))
                  {
                      SetCurrentAvatarName(appSettingsAvatarName);
                  }
              });
        }

        /// <summary>
        /// Can be called from any thread; it moves to the dispatcher because the new BitmapImage
        /// and the bound properties belong to the UI. The name "AvatarDefaultImage" maps to the
        /// resource URI, and any other name is joined to the base path, e.g. "cat.png" becomes
        /// AvatarBasePath\cat.png, which must form an absolute URI.
        /// </summary>
        void SetCurrentAvatarName(string avatarImageName)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var newAvatarImageSourceUrl = avatarImageName == "AvatarDefaultImage" ? Application.Current.FindResource("Unified_AvatarDefaultImageMediumUri").ToString() : Path.Combine(_store.AvatarBasePath, avatarImageName);

                AvatarImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(newAvatarImageSourceUrl));
                AvatarName = avatarImageName;
            });
        }

        void HandleOpenAvatarModal()
        {
            var avatarSelectionModalParams = new DialogParameters
            {
                { "AvatarName", AvatarName }
            };
            // Passes the current name to the dialog; the null callback means this class ignores
            // the dialog result.
            _dialogService.ShowDialog("AvatarSelectionModal", avatarSelectionModalParams, null);
        }

        #region Regions

        public void OnNavigatedTo(NavigationContext navigationContext)
        { }

        /// <summary>
        /// Returning true makes the region reuse this instance for every navigation request.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        { }
        #endregion Regions
    }
}

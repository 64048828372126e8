/*
 * Shows a dismissible error banner for the friends widget. It listens on the UI thread for
 * SetFriendsErrorBannerTextAndOpen, shows the received text followed by a localised retry hint,
 * and starts a delay after which the banner collapses. Clicking close cancels that delay and
 * collapses the banner at once. Hover, press and hover-leave commands swap the close button among
 * three images that all instances share.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

using IXVEVO.UnifiedLogin.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.Properties;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    internal class ErrorBannerViewModel : BindableBase
    {
        private IEventAggregator _eventAggregator;
        
        /// <summary>
        /// Static, so each image is loaded once from the assembly's embedded resources through a
        /// pack URI and shared by every banner instance.
        /// </summary>
        private static ImageSource CloseBannerDefaultImageSource = new BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/icon-error-close-default.png"));
        private static ImageSource CloseBannerHoverImageSource = new BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/icon-error-close-hover.png"));
        private static ImageSource CloseBannerPressedImageSource = new BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/icon-error-close-pressed.png"));
        private ImageSource _closeBannerImage = CloseBannerDefaultImageSource;
        /// <summary>
        /// Replaced with a new source each time a message arrives; the close click cancels
        /// whichever source is current.
        /// </summary>
        internal CancellationTokenSource CloseDelayCancellationToken;

        private Visibility _errorBannerVisibility = Visibility.Collapsed;
        private string _errorBannerTextBlock;
        private bool _transitionOut;

        /// <summary>
        /// Static and internally settable, so a change affects the auto-hide delay of every
        /// instance.
        /// </summary>
        internal static int DelayInMilliSeconds { get; set; } = 3000;
        public Visibility ErrorBannerVisibility
        {
            get
            {
                return _errorBannerVisibility;
            }
            set
            {
                SetProperty(ref _errorBannerVisibility, value);
            }
        }

        public ImageSource CloseBannerImage
        {
            get
            {
                return _closeBannerImage;
            }
            set
            {
                SetProperty(ref _closeBannerImage, value);
            }
        }

        public bool TransitionOut
        {
            get
            {
                return _transitionOut;
            }
            set
            {
                SetProperty(ref _transitionOut, value);
            }
        }

        public string ErrorBannerTextBlock
        {
            get
            {
                return _errorBannerTextBlock;
            }

            set
            {
                SetProperty(ref _errorBannerTextBlock, value);
            }
        }

        public DelegateCommand HandledCloseClickCommand { get; set; }
        public DelegateCommand HandleCloseHoverCommand { get; set; }
        public DelegateCommand HandleClosePressedCommand { get; set; }
        public DelegateCommand HandleCloseHoverLeaveCommand { get; set; }

        public ErrorBannerViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            HandledCloseClickCommand = new DelegateCommand(HandleClosingClick);
            HandleCloseHoverCommand = new DelegateCommand(HandleCloseHover);
            HandleClosePressedCommand = new DelegateCommand(HandleClosePress);
            HandleCloseHoverLeaveCommand = new DelegateCommand(HandleCloseHoverLeave);
            // Removing before adding keeps one subscription for this handler;
            // ThreadOption.UIThread makes SetErrorText run on the dispatcher thread, where the
            // bound properties are set.
            _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Unsubscribe(SetErrorText);
            _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Subscribe(SetErrorText, ThreadOption.UIThread);
        }

        private void HandleCloseHoverLeave()
        {
            CloseBannerImage = CloseBannerDefaultImageSource;
        }

        private void HandleClosePress()
        {
            CloseBannerImage = CloseBannerPressedImageSource;
        }

        private void HandleCloseHover()
        {
            CloseBannerImage = CloseBannerHoverImageSource;
        }

        private void SetErrorText(string ErrorText)
        {
            // For an incoming message "X" the banner reads "X " followed by the
            // ErrorPleaseTryAgain resource.
            ErrorBannerTextBlock = ErrorText + " " + Resources.ErrorPleaseTryAgain;
            ErrorBannerVisibility = Visibility.Visible;
            CloseDelayCancellationToken = new CancellationTokenSource();
            // HandleLoaded only schedules the delay, so the Task.Run call returns almost at once.
            Task.Run(() => { HandleLoaded(); });
        }

        private void HandleClosingClick()
        {
            CloseDelayCancellationToken.Cancel();
            HandleCloseBanner();
        }

        internal virtual void HandleLoaded()
        {
            // ContinueWith is given no options, so it runs whether the delay completes or is
            // cancelled; a cancelled delay also collapses the banner via the dispatcher.
            Task.Delay(DelayInMilliSeconds, CloseDelayCancellationToken.Token).ContinueWith((_) =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    HandleCloseBanner();
                });
            });
        }
        /// <summary>
        /// Only the visibility changes; the text stays until the next message overwrites it.
        /// </summary>
        internal virtual void HandleCloseBanner()
        {
            ErrorBannerVisibility = Visibility.Collapsed;
        }
    }
}

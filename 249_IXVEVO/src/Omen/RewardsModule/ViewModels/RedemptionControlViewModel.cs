using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.RewardsCommonLib.Enums;
using IXVEVO.Omen.RewardsModule.Events;
using IXVEVO.Omen.RewardsModule.Models;
using IXVEVO.Omen.RewardsModule.Utilities;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.RewardsModule.ViewModels
{
    /// <summary>
    /// This is the ViewModel for the Redemption Control.
    /// </summary>
    public sealed class RedemptionControlViewModel : BindableBase, INavigationAware, IDisposable
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly RewardsResourceUtility _resourceUtility = new RewardsResourceUtility();
        private readonly object _downloadTimeLock = new object();
        private readonly IRegionManager _regionManager;
        private ChallengeItem _challengeItem;
        private Brush _challengeTypeBackgroundColor;
        private string _challengeTypeImageSource = string.Empty;
        private string _challengeTypeText = string.Empty;
        private long _downloadTime;
        private int _imageCount;
        private List<string> _images = new List<string>();
        private Visibility _pinVisibility;
        private Visibility _redeemButtonVisibility;
        private Visibility _tokenVisibility;
        /// <summary>
        /// Uses the shared mediator's event aggregator. The internal overload lets tests supply
        /// their own.
        /// </summary>
        public RedemptionControlViewModel(IRegionManager regionManager)
            : this(IXVEVO.Omen.Core.Common.Events.Mediator.EventAggregator, regionManager)
        { }

        internal RedemptionControlViewModel(IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            _regionManager = regionManager ?? throw new ArgumentNullException(nameof(regionManager));

            BackCommand = new DelegateCommand(ExecuteBack);
            ClickToCopyCommand = new DelegateCommand<string>(ExecuteClickToCopy);
            RedeemCommand = new DelegateCommand(ExecuteRedeem);

            // This is a static system event that holds a reference to this instance. Dispose must
            // run to unhook it, or the view model stays alive.
            SystemEvents.UserPreferenceChanged += OnUserPreferenceChanged;
        }

        /// <summary>
        /// The back button command.
        /// </summary>
        public DelegateCommand BackCommand { get; }

        /// <summary>
        /// The <see cref="ChallengeItem"/> for this control.
        /// </summary>
        public ChallengeItem ChallengeItem
        {
            get => _challengeItem;
            internal set => SetProperty(ref _challengeItem, value);
        }

        /// <summary>
        /// The challenge type background color.
        /// </summary>
        public Brush ChallengeTypeBackgroundColor
        {
            get => _challengeTypeBackgroundColor;
            private set => SetProperty(ref _challengeTypeBackgroundColor, value);
        }

        /// <summary>
        /// The challenge type image source.
        /// </summary>
        public string ChallengeTypeImageSource
        {
            get => _challengeTypeImageSource;
            private set => SetProperty(ref _challengeTypeImageSource, value);
        }

        /// <summary>
        /// The challenge type text.
        /// </summary>
        public string ChallengeTypeText
        {
            get => _challengeTypeText;
            private set => SetProperty(ref _challengeTypeText, value);
        }

        /// <summary>
        /// The click to copy command.
        /// </summary>
        public DelegateCommand<string> ClickToCopyCommand { get; }

        /// <summary>
        /// A summation of the image download time for all of the images.
        /// </summary>
        public long DownloadTime
        {
            get => _downloadTime;
            set
            {
                // Image loads may report from several threads. The lock keeps the count and the
                // running sum consistent.
                lock (_downloadTimeLock)
                {
                    // With no images, each report only resets the counters.
                    if (Images == null || Images.Count == 0)
                    {
                        ResetCountAndTime();

                        return;
                    }

                    // The sum of the previous set stays readable until the next set begins.
                    if (_imageCount == 0)
                    {
                        _downloadTime = 0;
                    }

                    // A value of -1 marks an image that failed to download. It adds no time but
                    // still counts toward completion.
                    if (value != -1)
                    {
                        _downloadTime += value;
                    }

                    // Each report counts one image. When the count reaches the number of images,
                    // the sum is published and the count goes back to zero for the next set. For
                    // example, with 3 images, reports of 120, -1 and 80 give a sum of 200.
                    _imageCount++;

                    if (_imageCount == Images?.Count)
                    {
                        _imageCount = 0;
                        RaisePropertyChanged(nameof(DownloadTime));
                    }
                }
            }
        }

        /// <summary>
        /// A list of image urls to be displayed by the control.
        /// </summary>
        public List<string> Images
        {
            get => _images;
            set => SetProperty(ref _images, value);
        }

        /// <summary>
        ///     Pin visibility.
        /// </summary>
        public Visibility PinVisibility
        {
            get => _pinVisibility;
            private set => SetProperty(ref _pinVisibility, value);
        }

        /// <summary>
        ///     Redeem button visibility.
        /// </summary>
        public Visibility RedeemButtonVisibility
        {
            get => _redeemButtonVisibility;
            private set => SetProperty(ref _redeemButtonVisibility, value);
        }

        /// <summary>
        /// The redeem command.
        /// </summary>
        public DelegateCommand RedeemCommand { get; }
        /// <summary>
        ///     Token visibility.
        /// </summary>
        public Visibility TokenVisibility
        {
            get => _tokenVisibility;
            private set => SetProperty(ref _tokenVisibility, value);
        }

        /// <summary>
        /// Disposes the ViewModel.
        /// </summary>
        public void Dispose()
        {
            SystemEvents.UserPreferenceChanged -= OnUserPreferenceChanged;
        }

        /// <summary>
        /// A method that indicates whether or not the current view supports navigation to a navigation request.
        /// </summary>
        /// <param name="navigationContext">The <see cref="NavigationContext"/>.</param>
        /// <returns><see langword="true"/> indicating whether or not the current view supports navigation to the navigation request.</returns>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        /// <summary>
        /// This method is invoked prior to navigating away.
        /// </summary>
        /// <param name="navigationContext">The <see cref="NavigationContext"/>.</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// This method is invoked after navigating.
        /// </summary>
        /// <param name="navigationContext">The <see cref="NavigationContext"/>.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent.SetCurrentViewAndTrackView("Rewards", RewardsAnalytics.RewardsClaimPrizeView).ConfigureAwait(false);
            // The item is shallow-cloned, so setting properties on the clone leaves the navigation
            // parameter's item unchanged. Nested objects are still shared.
            ChallengeItem = navigationContext.Parameters.GetValue<ChallengeItem>("ChallengeItemKey")
                .ShallowClone();
            _eventAggregator.GetEvent<RewardViewed>().Publish(ChallengeItem);

            // This is called without a null check. A navigation that has no ChallengeItemKey would
            // fail here.
            UpdateTextAndResources();

            // A missing item or missing image info leaves Images null. DownloadTime treats null as
            // empty.
            Images = ChallengeItem?.PrizeImageInfo?.Select(prizeImageInfo => prizeImageInfo.PrizeUri.AbsoluteUri).ToList();
            TokenVisibility = string.IsNullOrEmpty(ChallengeItem?.Challenge?.Prize?.Token) ? Visibility.Collapsed : Visibility.Visible;
            PinVisibility = string.IsNullOrEmpty(ChallengeItem?.Challenge?.Prize?.Pin) ? Visibility.Collapsed : Visibility.Visible;
            RedeemButtonVisibility = string.IsNullOrEmpty(ChallengeItem?.Challenge?.Prize?.RedemptionUrl) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// The colour, image and text all come from the challenge type. This is run again when
        /// accessibility settings change.
        /// </summary>
        internal void UpdateTextAndResources()
        {
            (Brush, string, string) typeBrushAndImageSourceAndText = _resourceUtility.UpdateTextAndResources(ChallengeItem.TypeOfChallenge);
            (ChallengeTypeBackgroundColor, ChallengeTypeImageSource, ChallengeTypeText) = typeBrushAndImageSourceAndText;
        }

        private void ExecuteBack()
        {
            _regionManager.RequestNavigate(CommonRegionConsts.FeatureRegion, "RewardsV3");
        }

        private void ExecuteClickToCopy(string data)
        {
            Clipboard.SetText(data);
        }

        private void ExecuteRedeem()
        {
            var redeemRewardId = ChallengeItem.Challenge.DisplayName + "_" + ChallengeItem.RewardDisplayName;
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent.RewardsRedeemRewardClicked(redeemRewardId).ConfigureAwait(false);
            string redemptionUrl = ChallengeItem.Challenge.Prize.RedemptionUrl;
            // Only absolute http or https links are opened. Anything else, such as a file path or
            // another scheme, is silently ignored, though the click is still tracked.
            if (!Uri.TryCreate(redemptionUrl, UriKind.Absolute, out Uri redemptionUri) ||
                (redemptionUri.Scheme != Uri.UriSchemeHttp && redemptionUri.Scheme != Uri.UriSchemeHttps))
            {
                return;
            }

            // Passing a URL to Process.Start opens it with the shell's default handler, usually
            // the browser.
            Process.Start(new ProcessStartInfo(redemptionUri.AbsoluteUri) { UseShellExecute = true });
        }

        private void OnUserPreferenceChanged(object sender,
            UserPreferenceChangedEventArgs userPreferenceChangedEventArgs)
        {
            // Only accessibility changes reload the resources, for example a switch to high
            // contrast. Other preference categories are ignored.
            if (userPreferenceChangedEventArgs.Category == UserPreferenceCategory.Accessibility)
            {
                UpdateTextAndResources();
            }
        }

        private void ResetCountAndTime()
        {
            _imageCount = 0;
            _downloadTime = 0;
        }
    }
}

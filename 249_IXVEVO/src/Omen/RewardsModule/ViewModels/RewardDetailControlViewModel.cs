/*
 * Backs the reward detail page. On navigation it receives a prize-challenge bundle, fills an image
 * list, and gets the challenge-type colour, image and text from a resource helper. It subscribes
 * to system preference changes and pipe notifications while the page is shown, and unsubscribes on
 * leaving. A join-challenge response either sends errors to a shared handler or, for a claimable
 * prize, subscribes once to a history refresh and sends a claim event. The refresh handler then
 * unsubscribes itself and runs the claim command for the first matching won challenge. Per-image
 * download times are summed per batch under a lock.
 */
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsCommonLib.Enums;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Event;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Notify;
using IXVEVO.Omen.RewardsModule.Models;
using IXVEVO.Omen.RewardsModule.Utilities;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.RewardsModule.ViewModels
{
    /// <summary>
    /// This is VM to Rewards Detail Control
    /// </summary>
    public sealed class RewardDetailControlViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// These are the fields.
        /// </summary>
        readonly IDialogService _dialogService;
        readonly IEventAggregator _eventAggregator;
        readonly IRegionManager _regionManager;
        /// <summary>
        /// Guards _imageCount and _downloadTime, which the DownloadTime setter reads and updates
        /// together.
        /// </summary>
        readonly object _downloadTimeLock = new object();
        AvailablePrizeChallenges _availablePrizeChallenges;
        readonly RewardsResourceUtility _resourceUtility = new RewardsResourceUtility();
        Brush _challengeTypeBackgroundColor;
        string _challengeTypeImageSource;
        string _challengeTypeText;
        long _downloadTime;
        /// <summary>
        /// Images counted so far in the current batch; it returns to zero when it reaches
        /// Images.Count.
        /// </summary>
        int _imageCount;
        ObservableCollection<string> _images = new ObservableCollection<string>();

        /// <summary>
        /// Construct rewards detail control view model
        /// </summary>
        /// <param name="dialogService">dialog service</param>
        /// <param name="eventAggregator">event aggregator</param>
        /// <param name="regionManager">region manager</param>
        /// <exception cref="ArgumentNullException">ArgumentNullException</exception>
        public RewardDetailControlViewModel(IDialogService dialogService, IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            // Stored without a check; OnBackExecute uses it, and the claim path passes it to each
            // ChallengeItem it creates.
            _regionManager = regionManager;

            BackCommand = new DelegateCommand(OnBackExecute);
        }

        public AvailablePrizeChallenges AvailablePrizeChallenges
        {
            get
            {
                return _availablePrizeChallenges;
            }
            internal set
            {
                // SetProperty raises change notification only when the new value differs from the
                // stored one.
                SetProperty(ref _availablePrizeChallenges, value);
            }
        }

        public DelegateCommand BackCommand { get; }

        public Brush ChallengeTypeBackgroundColor
        {
            get
            {
                return _challengeTypeBackgroundColor;
            }
            private set
            {
                SetProperty(ref _challengeTypeBackgroundColor, value);
            }
        }

        public string ChallengeTypeImageSource
        {
            get
            {
                return _challengeTypeImageSource;
            }
            private set
            {
                SetProperty(ref _challengeTypeImageSource, value);
            }
        }

        public string ChallengeTypeText
        {
            get
            {
                return _challengeTypeText;
            }
            private set
            {
                SetProperty(ref _challengeTypeText, value);
            }
        }

        public long DownloadTime
        {
            get => _downloadTime;
            set
            {
                // Each set counts one image toward the current batch; the value is a per-image
                // time, not a total. Passing -1 still counts the image but adds no time. Example
                // with 3 images: sets of 120, -1 and 80 leave a sum of 200, which stays readable
                // until the next batch begins.
                lock (_downloadTimeLock)
                {
                    //if no images or empty, reset and abort
                    if (Images == null || Images.Count == 0)
                    {
                        // Resetting here lets a later batch start from zero even if time was added
                        // before Images was emptied or replaced.
                        ResetCountAndTime();
                        return;
                    }

                    //The sum of the previous batch is cleared when the next batch begins
                    if (_imageCount == 0)
                        _downloadTime = 0;

                    //Only don't add if set prefetch -1
                    if (value != -1)
                        _downloadTime += value;

                    //Increment image count
                    ++_imageCount;

                    //if final finish image, publish the sum and prep for next
                    if (_imageCount == Images?.Count)
                    {
                        _imageCount = 0;
                        // The change is raised once per batch, after the last image's time is
                        // added, so bindings see the full sum rather than partial totals; the
                        // field itself is written directly without notification.
                        RaisePropertyChanged(nameof(DownloadTime));
                    }
                }
            }
        }

        public ObservableCollection<string> Images
        {
            get => _images;
            set => SetProperty(ref _images, value);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance on each navigation to the view, which is
            // why OnNavigatedFrom clears the images and removes handlers.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Without this, the next OnNavigatedTo would append its images to the previous ones on
            // the reused instance.
            Images.Clear();
            SystemEvents.UserPreferenceChanged -= OnUserPreferenceChanged;

            RewardsNotifyPipeManager.OnJoinChallenge -= OnJoinChallenge;
            // Also removes the one-shot refresh handler in case a claim was sent but no refresh
            // arrived before leaving.
            RewardsNotifyPipeManager.OnNotifyRefreshHistoryChallenges -= OnNotifyRefreshHistoryChallenges;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Handlers are attached before the parameter check, so they are in place even when no
            // bundle arrives; OnNavigatedFrom removes them either way.
            SystemEvents.UserPreferenceChanged += OnUserPreferenceChanged;
            RewardsNotifyPipeManager.OnJoinChallenge += OnJoinChallenge;

            // A missing key or a null value leaves all properties as they were; nothing is tracked
            // or loaded.
            if (!navigationContext.Parameters.TryGetValue("AVAILABLE_PRIZE_CHALLENGES_KEY", out AvailablePrizeChallenges availablePrizeChallenge) || availablePrizeChallenge == null)
            {
                return;
            }

            // The tracking task is not awaited, so navigation goes on without waiting for it.
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent.SetCurrentViewAndTrackView("Rewards", RewardsAnalytics.RewardsDetailsView).ConfigureAwait(false);

            // Invoke runs the collection and property updates on the UI thread and blocks until
            // they finish.
            Application.Current.Dispatcher.Invoke(() =>
            {
                AvailablePrizeChallenges = availablePrizeChallenge;

                // The main image goes first, then the extra pictures, so with 4 picture URLs
                // Images.Count is 5, and that is the batch size DownloadTime counts toward.
                Images.Add(AvailablePrizeChallenges.Prize.ImageUrl);
                Images.AddRange(AvailablePrizeChallenges.Prize.PictureUrls);

                UpdateTextAndResources();
            });
        }

        internal void UpdateTextAndResources()
        {
            (Brush challengeTypeBackgroundColor, string challengeTypeImageSource, string challengeTypeText) = _resourceUtility.UpdateTextAndResources(AvailablePrizeChallenges.ChallengeType);

            // The helper maps the challenge type to these three display values; this method runs
            // again when accessibility preferences change.
            ChallengeTypeBackgroundColor = challengeTypeBackgroundColor;
            ChallengeTypeImageSource = challengeTypeImageSource;
            ChallengeTypeText = challengeTypeText;
        }

        private ChallengeItem FindChallengeItemOrDefault(IRewardsChallenge rewardsChallenge)
        {
            // Linear search on ChallengeStructureId that returns the first match, or null if none;
            // callers handle the null with ?. and ??.
            for (int i = 0; i < AvailablePrizeChallenges.Challenges.Count; ++i)
            {
                ChallengeItem challengeItem = AvailablePrizeChallenges.Challenges[i];
                if (challengeItem.Challenge.ChallengeStructureId == rewardsChallenge.ChallengeStructureId)
                {
                    return challengeItem;
                }
            }

            return null;
        }

        private void OnBackExecute()
        {
            // Navigates the feature region back to the "RewardsV3" view.
            _regionManager.RequestNavigate(CommonRegionConsts.FeatureRegion, "RewardsV3");
        }

        /// <summary>
        /// Handles the join challenge response and requests the prize claim for a claimable prize
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="rewardsCallbackResult"></param>
        private void OnJoinChallenge(object sender, RewardsCallbackResult<IRewardsChallenge> rewardsCallbackResult)
        {
            // Responses that arrive before any bundle is loaded are ignored.
            if (AvailablePrizeChallenges == null)
                return;

            ChallengeItem findChallengeItem = FindChallengeItemOrDefault(rewardsCallbackResult.Result);

            //Step process Response of join challenge.
            if (rewardsCallbackResult.HasError)
            {
                // Errors go to the shared handler, and no claim is attempted.
                RewardsUtility.OnChallengeJoinResponse(_eventAggregator, _dialogService, rewardsCallbackResult);
                return;
            }

            // For Completed and Claimable Prize, Auto Claim after completed Challenge
            if (findChallengeItem?.IsClaimablePrize == true)
            {
                // The handler is attached just before the claim event is sent so that the history
                // refresh that follows is caught.
                RewardsNotifyPipeManager.OnNotifyRefreshHistoryChallenges += OnNotifyRefreshHistoryChallenges;

                //-- Trigger the event --//
                RewardsEventPipeUtility.SendEvent(RewardsSupportedEvents.ClaimPrizeEvent, 1).ConfigureAwait(false);
            }
        }

        private async void OnNotifyRefreshHistoryChallenges(object sender, RewardsCallbackResult<List<IRewardsChallenge>> rewardsCallbackResult)
        {
            // Removing the handler first makes it one-shot, so later refreshes are ignored until
            // another claimable join attaches it again.
            RewardsNotifyPipeManager.OnNotifyRefreshHistoryChallenges -= OnNotifyRefreshHistoryChallenges;
            if (AvailablePrizeChallenges == null)
            {
                return;
            }

            for (int i = 0; i < rewardsCallbackResult.Result.Count; i++)
            {
                IRewardsChallenge rewardsChallenge = rewardsCallbackResult.Result[i];

                ChallengeItem findChallengeItem = FindChallengeItemOrDefault(rewardsChallenge);
                bool isClaimable = findChallengeItem?.IsClaimablePrize ?? false;
                RewardsPrizeStatus status = RewardsUtility.GetChallengeStatus(rewardsChallenge);
                // Only the first challenge that matches a claimable item and has Won status is
                // claimed. For a result of A (Won, not claimable), B (Won, claimable), C (Won,
                // claimable), only B is claimed.
                if (isClaimable && status == RewardsPrizeStatus.Won)
                {
                    // Awaiting the dispatcher operation means the loop breaks only after the claim
                    // command has run on the UI thread.
                    await Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        new Action(() =>
                        {
                            // A fresh ChallengeItem wraps the refreshed challenge, rather than
                            // reusing the matched item, and runs its claim command.
                            ChallengeItem challengeItem = new ChallengeItem(rewardsChallenge, _regionManager);
                            challengeItem.ClaimPrizeCommand.Execute();
                        }));
                    break;
                }
            }
        }

        private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs userPreferenceChangedEventArgs)
        {
            // Only accessibility changes refresh the display values, and only once a bundle is
            // loaded, since UpdateTextAndResources reads its ChallengeType.
            if (userPreferenceChangedEventArgs.Category == UserPreferenceCategory.Accessibility && AvailablePrizeChallenges != null)
            {
                UpdateTextAndResources();
            }
        }

        private void ResetCountAndTime()
        {
            // Called only from the DownloadTime setter, inside _downloadTimeLock.
            _imageCount = 0;
            _downloadTime = 0;
        }
    }
}

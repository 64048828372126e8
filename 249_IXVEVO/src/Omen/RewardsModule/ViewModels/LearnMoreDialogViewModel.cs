/*
 * Drives a dialog that shows one rewards challenge in detail. When the dialog opens,
 * OnDialogOpened takes a shallow clone of the ChallengeItem passed in the dialog parameters.
 * ChallengeUpdated then sets the text, visibility and enabled properties for its prize status,
 * GetPrizeImages fills Images from its prize image info, and UpdateTextAndResources sets the type
 * colour, image and label. Buttons act through commands that mostly forward to the challenge
 * item's own commands. Closing, from the close button or from a LearnMoreDialogClosedEvent,
 * unsubscribes, publishes LearnMoreEvent with the update flag and raises RequestClose.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsModule.Events;
using IXVEVO.Omen.RewardsModule.Models;
using IXVEVO.Omen.RewardsModule.Properties;
using IXVEVO.Omen.RewardsModule.Utilities;
using Enums = IXVEVO.Omen.RewardsCommonLib.Enums;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.RewardsModule.ViewModels
{
    public sealed class LearnMoreDialogViewModel : DialogAwareBindableBase
    {
        #region Constructors

        public LearnMoreDialogViewModel()
        {
            // The close button always passes isUpdating false; only LearnMoreDialogClosedEvent can
            // hand ExecuteClose another value.
            CloseCommand = new DelegateCommand(() =>
            {
                ExecuteClose(isUpdating: false);
            });
            NextImageCommand = new DelegateCommand(ExecuteNextImage);
            PreviousImageCommand = new DelegateCommand(ExecutePreviousImage);
            ResendPrizeEmailCommand = new DelegateCommand(ExecuteResendPrizeEmail);
            StartChallengeCommand = new DelegateCommand(ExecuteStartChallenge);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Taken from the shared Mediator when the instance is built; both dialog events are looked
        /// up on this aggregator each time their properties are read.
        /// </summary>
        private readonly IEventAggregator _eventAggregator = Mediator.EventAggregator;
        private readonly RewardsResourceUtility _resourceUtility = new RewardsResourceUtility();

        /// <summary>
        /// Bound list of prize image URI strings; GetPrizeImages clears and refills this same
        /// collection instance rather than replacing it.
        /// </summary>
        private ObservableCollection<string> _images = new ObservableCollection<string>();
        private bool _isResendPrizeEmailEnabled;
        private bool _isStartChallengeEnabled;
        private Brush _challengeTypeBackgroundColor;
        private string _challengeTypeImageSource;
        private string _challengeTypeText;
        /// <summary>
        /// These starting values stay in effect when the prize status matches none of the branches
        /// in ChallengeUpdated.
        /// </summary>
        private Visibility _challengeDescriptionDetailVisibility = Visibility.Collapsed;
        private string _challengeDetailInfo = string.Empty;
        private Visibility _challengeDetailInfoVisibility = Visibility.Collapsed;
        private string _challengeTimeText = string.Empty;
        private Visibility _challengeTimeTextVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts Hidden, but ChallengeUpdated first sets it Collapsed and then Visible in every
        /// status branch except New.
        /// </summary>
        private Visibility _closeButtonVisibility = Visibility.Hidden;
        private Visibility _congratsVisibility = Visibility.Collapsed;
        private string _displayName = string.Empty;
        private string _how = string.Empty;
        private Visibility _resendPrizeEmailButtonVisibility = Visibility.Hidden;
        private Visibility _startChallengeButtonVisibility = Visibility.Hidden;
        private Visibility _sweepstakesNoResendVisibility = Visibility.Hidden;
        private string _trophyTitleText = string.Empty;
        private string _what = string.Empty;

        #endregion

        #region Override properties

        /// <summary>
        /// Raised only by ExecuteClose, with an empty DialogResult, which tells the Prism dialog
        /// service to close the window.
        /// </summary>
        public override event Action<IDialogResult> RequestClose;

        #endregion

        #region Properties

        public Brush ChallengeTypeBackgroundColor
        {
            get => _challengeTypeBackgroundColor;
            private set => SetProperty(ref _challengeTypeBackgroundColor, value);
        }

        public string ChallengeTypeImageSource
        {
            get => _challengeTypeImageSource;
            private set => SetProperty(ref _challengeTypeImageSource, value);
        }

        public string ChallengeTypeText
        {
            get => _challengeTypeText;
            private set => SetProperty(ref _challengeTypeText, value);
        }

        /// <summary>
        /// Returns early with no challenge, leaving the type colour, image and text null. Otherwise
        /// the utility maps TypeOfChallenge to a tuple whose three parts are assigned through the
        /// property setters, so each raises its own change notification.
        /// </summary>
        internal void UpdateTextAndResources ()
        {
            if(ChallengeItem ==null)
            {
                return;
            }
            (ChallengeTypeBackgroundColor, ChallengeTypeImageSource, ChallengeTypeText) = _resourceUtility.UpdateTextAndResources(ChallengeItem.TypeOfChallenge);
        }

        public Visibility ChallengeDescriptionDetailVisibility
        {
            get => _challengeDescriptionDetailVisibility;
            private set => SetProperty(ref _challengeDescriptionDetailVisibility, value);
        }

        public string ChallengeDetailInfo
        {
            get => _challengeDetailInfo;
            private set => SetProperty(ref _challengeDetailInfo, value);
        }

        public Visibility ChallengeDetailInfoVisibility
        {
            get => _challengeDetailInfoVisibility;
            private set => SetProperty(ref _challengeDetailInfoVisibility, value);
        }

        /// <summary>
        /// Auto-property without change notification; ChallengeUpdated raises PropertyChanged for
        /// it by hand after the item has been updated.
        /// </summary>
        public ChallengeItem ChallengeItem { get; private set; }

        public string ChallengeTimeText
        {
            get => _challengeTimeText;
            private set => SetProperty(ref _challengeTimeText, value);
        }

        public Visibility ChallengeTimeTextVisibility
        {
            get => _challengeTimeTextVisibility;
            private set => SetProperty(ref _challengeTimeTextVisibility, value);
        }

        public Visibility CloseButtonVisibility
        {
            get => _closeButtonVisibility;
            private set => SetProperty(ref _closeButtonVisibility, value);
        }

        public DelegateCommand CloseCommand { get; }

        public Visibility CongratsVisibility
        {
            get => _congratsVisibility;
            private set => SetProperty(ref _congratsVisibility, value);
        }

        public string DisplayName
        {
            get => _displayName;
            private set => SetProperty(ref _displayName, value);
        }

        public string How
        {
            get => _how;
            private set => SetProperty(ref _how, value);
        }

        /// <summary>
        /// Always false, so the in-progress branch of ChallengeUpdated always picks RewardDetail as
        /// the title, collapses the time text and the detail info, and shows the description.
        /// </summary>
        public bool IsJoined => false;

        public bool IsResendPrizeEmailEnabled
        {
            get => _isResendPrizeEmailEnabled;
            private set => SetProperty(ref _isResendPrizeEmailEnabled, value);
        }

        public bool IsStartChallengeEnabled
        {
            get => _isStartChallengeEnabled;
            private set => SetProperty(ref _isStartChallengeEnabled, value);
        }

        public DelegateCommand NextImageCommand { get; }

        public DelegateCommand PreviousImageCommand { get; }

        public Visibility ResendPrizeEmailButtonVisibility
        {
            get => _resendPrizeEmailButtonVisibility;
            private set => SetProperty(ref _resendPrizeEmailButtonVisibility, value);
        }

        public DelegateCommand ResendPrizeEmailCommand { get; }

        public Visibility StartChallengeButtonVisibility
        {
            get => _startChallengeButtonVisibility;
            private set => SetProperty(ref _startChallengeButtonVisibility, value);
        }

        public DelegateCommand StartChallengeCommand { get; }

        public Visibility SweepstakesNoResendVisibility
        {
            get => _sweepstakesNoResendVisibility;
            private set => SetProperty(ref _sweepstakesNoResendVisibility, value);
        }

        public override string Title => "Learn More";

        public string TrophyTitleText
        {
            get => _trophyTitleText;
            private set => SetProperty(ref _trophyTitleText, value);
        }

        public string What
        {
            get => _what;
            private set => SetProperty(ref _what, value);
        }

        /// <summary>
        /// Unlike the other properties the setter is public; assigning a new collection raises
        /// change notification, while GetPrizeImages edits the existing one in place.
        /// </summary>
        public ObservableCollection<string> Images
        {
            get => _images;
            set => SetProperty(ref _images, value);
        }

        /// <summary>
        /// Prism returns the same event instance per type from one aggregator, so subscribing here
        /// and unsubscribing in ExecuteClose reach the same event.
        /// </summary>
        private LearnMoreDialogClosedEvent LearnMoreDialogClosedEvent => _eventAggregator.GetEvent<LearnMoreDialogClosedEvent>();

        private LearnMoreEvent LearnMoreEvent => _eventAggregator.GetEvent<LearnMoreEvent>();

        #endregion

        #region Methods

        /// <summary>
        /// Order matters: ChallengeItem must be set before ChallengeUpdated, GetPrizeImages and
        /// UpdateTextAndResources read it, and TrackRewardsDetailsClick runs after ChallengeUpdated
        /// so that DisplayName is already filled.
        /// </summary>
        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // If the parameter yields null, ChallengeItem stays null: the status branches and type
            // resources are skipped and Images is left empty.
            ChallengeItem = parameters.GetValue<ChallengeItem>("ChallengeItemKey")?.ShallowClone();
            // Lets other code close this dialog by publishing LearnMoreDialogClosedEvent; its bool
            // payload becomes isUpdating.
            LearnMoreDialogClosedEvent.Subscribe(ExecuteClose);

            // Publishes true on opening; ExecuteClose publishes again on closing with the
            // isUpdating value, which is false from the close button.
            LearnMoreEvent.Publish(true);
            ChallengeUpdated(ChallengeItem);

            GetPrizeImages(ChallengeItem);
            UpdateTextAndResources();
            // The tasks returned by both analytics calls are not awaited, so opening does not wait
            // for them; the null-conditional skips tracking when no AnaLibTrackEvent is set.
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.TrackRewardsDetailsClick(DisplayName)
                .ConfigureAwait(false);
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView("Rewards", RewardsAnalytics.RewardsDetailsView)
                .ConfigureAwait(false);
        }

        private void GetPrizeImages(ChallengeItem challengeItem)
        {
            // Clearing first means a challenge without image info leaves the list empty instead of
            // keeping earlier images.
            Images.Clear();

            if (challengeItem == null || challengeItem.PrizeImageInfo == null)
            {
                return;
            }

            foreach (var info in challengeItem?.PrizeImageInfo)
            {
                Images.Add(info.PrizeUri.ToString());
            }
        }

        /// <summary>
        /// Sets every bound text and visibility from the prize status. The branches are tried in
        /// the order New, InProgress, Won or Pending, Lost, and any other status leaves the field
        /// defaults in place apart from CloseButtonVisibility.
        /// </summary>
        private void ChallengeUpdated(ChallengeItem challengeItem)
        {
            CloseButtonVisibility = Visibility.Collapsed;
            // OnDialogOpened passes ChallengeItem itself, so the item is updated from its own
            // Challenge; when ChallengeItem is null the null-conditional also skips reading
            // challengeItem.Challenge.
            ChallengeItem?.Update(challengeItem.Challenge);

            if (IsChallengeNew())
            {
                What = Resources.WhatDoIWin;
                How = Resources.HowDoIWin;
                DisplayName = ChallengeItem?.RewardDisplayName;
                // Start is enabled only in this branch; ExecuteStartChallenge turns it off after
                // one press.
                IsStartChallengeEnabled = true;
                StartChallengeButtonVisibility = Visibility.Visible;
                SweepstakesNoResendVisibility = Visibility.Hidden;
                ResendPrizeEmailButtonVisibility = Visibility.Hidden;
                ChallengeTimeText = Resources.ChallengeTimeText;
                ChallengeTimeTextVisibility = Visibility.Collapsed;
                TrophyTitleText = Resources.RewardDetail;
                CongratsVisibility = Visibility.Collapsed;
                ChallengeDescriptionDetailVisibility = Visibility.Visible;
                ChallengeDetailInfoVisibility = Visibility.Collapsed;
            }
            else if (IsChallengeInProgress())
            {
                What = Resources.WhatDoIWin;
                How = Resources.HowDoIWin;
                DisplayName = ChallengeItem?.RewardDisplayName;
                StartChallengeButtonVisibility = Visibility.Hidden;
                SweepstakesNoResendVisibility = Visibility.Hidden;
                ResendPrizeEmailButtonVisibility = Visibility.Hidden;
                CloseButtonVisibility = Visibility.Visible;
                TrophyTitleText = IsJoined ? Resources.ChallengeActivated : Resources.RewardDetail;
                ChallengeTimeTextVisibility = IsJoined ? Visibility.Visible : Visibility.Collapsed;
                // The start time is formatted with the culture's full pattern and inserted into
                // the StartedOn resource format string.
                ChallengeTimeText = string.Format(Resources.StartedOn, ChallengeItem?.StartTime.ToString(GetDateTimeFormat()));
                ChallengeDescriptionDetailVisibility = IsJoined ? Visibility.Collapsed : Visibility.Visible;
                ChallengeDetailInfoVisibility = IsJoined ? Visibility.Visible : Visibility.Collapsed;
                ChallengeDetailInfo = Resources.TrackTheProgress;
            }
            else if (IsChallengeWon() || IsChallengePending())
            {
                What = Resources.WhatDidIWin;
                How = Resources.HowDidIWin;
                StartChallengeButtonVisibility = Visibility.Hidden;
                CongratsVisibility = Visibility.Visible;
                // Comparing with true makes a null item count as not a sweepstakes. Sweepstakes
                // wins show the SweepstakesEntry text instead of the reward name and show the
                // no-resend notice instead of the resend button.
                if (ChallengeItem?.IsSweepstakes == true)
                {
                    IsResendPrizeEmailEnabled = false;
                    DisplayName = Resources.SweepstakesEntry;
                    ResendPrizeEmailButtonVisibility = Visibility.Hidden;
                    SweepstakesNoResendVisibility = Visibility.Visible;
                }
                else
                {
                    IsResendPrizeEmailEnabled = true;
                    DisplayName = ChallengeItem?.RewardDisplayName;
                    SweepstakesNoResendVisibility = Visibility.Hidden;
                    ResendPrizeEmailButtonVisibility = Visibility.Visible;
                }
                CloseButtonVisibility = Visibility.Visible;
                TrophyTitleText = Resources.YouWon;
                ChallengeTimeTextVisibility = Visibility.Visible;
                // Won and pending share this text, so both show WonOn with WonTime.
                ChallengeTimeText = string.Format(Resources.WonOn, ChallengeItem?.WonTime.ToString(GetDateTimeFormat()));
                ChallengeDescriptionDetailVisibility = Visibility.Visible;
                ChallengeDetailInfoVisibility = Visibility.Collapsed;
            }
            else if (IsChallengeLost())
            {
                What = Resources.WhatDidILose;
                DisplayName = ChallengeItem?.RewardDisplayName;
                How = Resources.HowDidILose;
                StartChallengeButtonVisibility = Visibility.Hidden;
                CloseButtonVisibility = Visibility.Visible;
                TrophyTitleText = Resources.YouLostUC;
                SweepstakesNoResendVisibility = Visibility.Hidden;
                ResendPrizeEmailButtonVisibility = Visibility.Hidden;
                ChallengeTimeTextVisibility = Visibility.Collapsed;
                // The expiration time is formatted here while the time line stays collapsed, so
                // the message shown in this state is ChallengeIncompletedUC.
                ChallengeTimeText = ChallengeItem?.ExpirationTime.ToString(GetDateTimeFormat());
                ChallengeDescriptionDetailVisibility = Visibility.Collapsed;
                ChallengeDetailInfoVisibility = Visibility.Visible;
                ChallengeDetailInfo = Resources.ChallengeIncompletedUC;
            }

            // ChallengeItem has no notifying setter, so bindings to its members refresh only
            // through this notice.
            RaisePropertyChanged(nameof(ChallengeItem));
        }

        /// <summary>
        /// Unsubscribing first stops the event from calling back into a closed dialog.
        /// LearnMoreEvent then carries isUpdating, and RequestClose, if anyone listens, closes the
        /// dialog with an empty result.
        /// </summary>
        private void ExecuteClose(bool isUpdating)
        {
            LearnMoreDialogClosedEvent.Unsubscribe(ExecuteClose);
            LearnMoreEvent.Publish(isUpdating);
            RequestClose?.Invoke(new DialogResult());
        }

        /// <summary>
        /// Image scrolling is handled by the challenge item; this view model keeps no image index
        /// and leaves Images unchanged.
        /// </summary>
        private void ExecuteNextImage()
        {
            ChallengeItem?.ScrollBackward();
        }

        private void ExecutePreviousImage()
        {
            ChallengeItem?.ScrollForward();
        }

        /// <summary>
        /// Disables the button before running the item's command, and nothing in this class
        /// re-enables it, so it works once per opening.
        /// </summary>
        private void ExecuteResendPrizeEmail()
        {
            IsResendPrizeEmailEnabled = false;           
            ChallengeItem?.ResendEmailCommand.Execute();
        }

        /// <summary>
        /// Same pattern as resend: the button is disabled before the item's start command runs and
        /// stays disabled in this class.
        /// </summary>
        private void ExecuteStartChallenge()
        {
            IsStartChallengeEnabled = false;
            ChallengeItem?.StartChallengeCommand.Execute();
        }

        /// <summary>
        /// Read from the current culture on each call; for en-US the pattern is "dddd, MMMM d, yyyy
        /// h:mm:ss tt".
        /// </summary>
        private string GetDateTimeFormat() => CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern;

        /// <summary>
        /// The "in progress" state in this dialog is the InProgress prize status. "New" to the user
        /// corresponds to New, which IsChallengeNew checks.
        /// </summary>
        private bool IsChallengeInProgress() => IsChallengeState(Enums.RewardsPrizeStatus.InProgress);

        private bool IsChallengeLost() => IsChallengeState(Enums.RewardsPrizeStatus.Lost);

        private bool IsChallengeNew() => IsChallengeState(Enums.RewardsPrizeStatus.New);

        private bool IsChallengePending() => IsChallengeState(Enums.RewardsPrizeStatus.Pending);

        /// <summary>
        /// A null ChallengeItem gives a null status, which equals no enum value, so every Is check
        /// returns false.
        /// </summary>
        private bool IsChallengeState(Enums.RewardsPrizeStatus prizeStatus) => ChallengeItem?.PrizeStatus == prizeStatus;

        private bool IsChallengeWon() => IsChallengeState(Enums.RewardsPrizeStatus.Won);

        #endregion
    }
}

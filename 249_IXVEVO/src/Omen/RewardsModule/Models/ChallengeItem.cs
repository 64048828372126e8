/*
 * Wraps one IRewardsChallenge as a bindable WPF item that drives a challenge card, its prize image
 * carousel and its claim, learn-more, resend and navigation actions. Update is the single entry
 * point: it stores the challenge and recomputes every cached display property (times, progress,
 * sweepstakes data, visibilities, challenge type) from static helpers that each read the
 * challenge. Constructors chain into the parameterless one, which runs Update(null) and builds the
 * commands, and then into Update with the real challenge. The carousel methods share _imageIndex
 * and PrizeImageInfo, which GetPrizeInfo() resets. Equality is based on challenge structure and
 * instance ids, not on reference.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsCommonLib.Enums;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Notify;
using IXVEVO.Omen.RewardsModule.Events;
using IXVEVO.Omen.RewardsModule.Properties;
using IXVEVO.Omen.RewardsModule.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace IXVEVO.Omen.RewardsModule.Models
{
    public sealed class ChallengeItem : BindableBase, IEquatable<ChallengeItem>
    {
        #region Constants

        /// <summary>
        /// Region manager and dialog service come only from the constructors; the parameterless
        /// constructor leaves both null.
        /// </summary>
        private readonly IRegionManager _regionManager;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Taken from the static Mediator.EventAggregator in the parameterless constructor, so
        /// every item shares the same aggregator.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// The enum values are added directly to _imageIndex, so Forwards moves one image right and
        /// Backwards one image left.
        /// </summary>
        private enum IndexScrollDirection
        {
            Forwards = 1,
            Backwards = -1
        }

        #endregion

        #region Commands

        public DelegateCommand ClickCommand { get; }

        public DelegateCommand ClaimPrizeCommand { get; }

        public DelegateCommand LearnMoreCommand { get; }

        public DelegateCommand ResendEmailCommand { get; }

        public DelegateCommand StartChallengeCommand { get; }

        public DelegateCommand ShowAllNewCommand { get; }

        public DelegateCommand ShowAllInProgressCommand { get; }

        public DelegateCommand ShowAllCompletedCommand { get; }

        public DelegateCommand LocationCommand { get; }

        public DelegateCommand TooYoungCommand { get; }

        #endregion

        #region Properties

        /// <summary>
        /// Replaced by a new collection on each GetPrizeInfo() call, and the setter does not raise
        /// change notification, so GetPrizeInfo raises PrizeImageInfo itself.
        /// </summary>
        public ObservableCollection<PrizeInfo> PrizeImageInfo { get; private set; }

        private Visibility _dotsVisibility = Visibility.Hidden;
        public Visibility DotsVisibility
        {
            get => _dotsVisibility;
            set => SetProperty(ref _dotsVisibility, value);
        }

        private Visibility _backVisibility = Visibility.Hidden;
        public Visibility BackVisibility
        {
            get => _backVisibility;
            set => SetProperty(ref _backVisibility, value);
        }

        private Visibility _forwardVisibility = Visibility.Hidden;
        public Visibility ForwardVisibility
        {
            get => _forwardVisibility;
            set => SetProperty(ref _forwardVisibility, value);
        }

        #endregion

        #region Property helpers

        #region Sweepstakes
        /// <summary>
        /// Assigned at the end of Update from GetTypeOfChallenge.
        /// </summary>
        public ChallengeType TypeOfChallenge
        {
            get => _challengeType;
            set => SetProperty(ref _challengeType, value);
        }

        #endregion
        public string CoverImageUrl
        {
            get
            {
                // Falls back to a packaged asset when the challenge has no cover image URL.
                return string.IsNullOrEmpty(Challenge.CoverImageUrl) ?
                    "/IXVEVO.Omen.Core.UI.Common;component/Assets/OGH_challenge@3x.png" : Challenge.CoverImageUrl;
            }
        }

        #endregion

        /// <summary>
        /// Builds an item with no dialog service by chaining to the three-argument constructor with
        /// null.
        /// </summary>
        public ChallengeItem(IRewardsChallenge rewardsChallenge, IRegionManager regionManager) : this(rewardsChallenge, null, regionManager)
        {
        }

        /// <summary>
        /// this() runs first, so the commands exist and the event aggregator is set before the
        /// services are stored and Update fills the properties from the challenge.
        /// </summary>
        public ChallengeItem(IRewardsChallenge rewardsChallenge, IDialogService dialogService, IRegionManager regionManager) : this()
        {
            _regionManager = regionManager;
            _dialogService = dialogService;
            Update(rewardsChallenge);
        }
        /// <summary>
        /// Creates a new item over the same challenge object and services; Update recomputes all
        /// derived state instead of copying fields.
        /// </summary>
        public ChallengeItem ShallowClone()
        {
            return new ChallengeItem(Challenge, _dialogService, _regionManager);
        }
        #region Ctor

        public ChallengeItem()
        {
            
            _eventAggregator = Mediator.EventAggregator;
            // With null, Update only clears Challenge, so the remaining properties keep their
            // field defaults until a real challenge arrives.
            Update(null);
            // Resend stays collapsed and close hidden until Update decides otherwise.
            EnableResendRedemption = Visibility.Collapsed;
            EnableClose = Visibility.Hidden;

            ClaimPrizeCommand = new DelegateCommand(ExecuteClaimPrize);
            LearnMoreCommand = new DelegateCommand(LearnMoreCommandExecute);
            ResendEmailCommand = new DelegateCommand(ResendEmailExecute);
            StartChallengeCommand = new DelegateCommand(StartChallengeExecute);
            LocationCommand = new DelegateCommand(LocationNeededCommandExecute);
            TooYoungCommand = new DelegateCommand(RewardsTooYoungCommandExecute);
        }

        #endregion

        #region Commands

        private void StartChallengeExecute()
        {
            // Delegates the whole start flow to RewardsUtility, passing this item along with the
            // aggregator and dialog service.
            RewardsUtility.StartChallenge(_eventAggregator, _dialogService, this);
        }

        private void ResendEmailExecute()
        {
            // The handler is attached just before the request is sent so it is listening when the
            // notify pipe reports back.
            RewardsNotifyPipeManager.OnResendPrizeEmail += RewardsNotifyPipeManager_OnResendPrizeEmail;
            RewardsCommandPipeUtility.ResendPrizeEmail(Challenge.Prize);
        }

        private void RewardsNotifyPipeManager_OnResendPrizeEmail(object sender, RewardsCallbackResult e)
        {
            // Detaches itself on the first callback, so each subscription handles one result.
            RewardsNotifyPipeManager.OnResendPrizeEmail -= RewardsNotifyPipeManager_OnResendPrizeEmail;
            if (Challenge != null)
            {
                // The analytics action name is chosen by whether the callback reports an error.
                var result = e.HasError ? RewardsAnalytics.EventActionNames.RewardChallengeResendEmailError : RewardsAnalytics.EventActionNames.RewardChallengeResendEmail;
                RewardsAnalytics.TrackRewardsChallengeStateChange(Challenge.DisplayName, result).ConfigureAwait(false);
            }
        }

        #endregion Commands

        #region Properties
        private string _timeRemaining = "";
        private string _expiresAt = "";
        private string _expiredOn = string.Empty;
        private string _progress = "0%";
        private Visibility _enableResendRedemtion = Visibility.Collapsed;
        private Visibility _enableClose = Visibility.Hidden;
        private Visibility _lostIconVisibility = Visibility.Hidden;
        private Visibility _wonTextVisibility = Visibility.Hidden;
        private Visibility _lostTextVisibility = Visibility.Hidden;
        private Visibility _showAllNewVisibility = Visibility.Hidden;
        private Visibility _showAllInProgressVisibility = Visibility.Hidden;
        private Visibility _showAllCompletedVisibility = Visibility.Hidden;

        /// <summary>
        /// Only Update assigns it; every derived property reads from it.
        /// </summary>
        public IRewardsChallenge Challenge { get; private set; }

        public bool IsClaimablePrize
        {
            get
            {
                // True when the challenge lists the claim-prize event among its event names.
                return Challenge.EventNames.Contains(RewardsSupportedEvents.ClaimPrizeEvent);
            }
        }

        public string PrizeName
        {
            get
            {
                if (Challenge?.Prize == null) return String.Empty;
                return Challenge.Prize.DisplayName;
            }
        }

        public BitmapImage BrandLogoImage
        {
            get
            {
                // A new BitmapImage is built on each read; with no prize an empty image is
                // returned.
                return Challenge?.Prize == null ? new BitmapImage() : ReturnBitmapIfHasValue(Challenge.Prize.LogoUrl);
            }
        }

        #region Challenge Progress
        /// <summary>
        /// Parses the progress string and clamps it to 0..100; for example "150" gives 100 and "-5"
        /// gives 0. Null or empty input and text that int.Parse rejects, such as "abc" or "50.5",
        /// give 0 because the exception is swallowed.
        /// </summary>
        public static int GetChallengeProgressFromChallenge(IRewardsChallenge challenge)
        {
            var progress = 0;
            try
            {
                if (!string.IsNullOrEmpty(challenge?.Progress))
                {
                    progress = int.Parse(challenge.Progress);
                    if (progress < 0)
                    {
                        progress = 0;
                    }
                    else if (progress > 100)
                    {
                        progress = 100;
                    }
                }
            }
            catch (Exception)
            {

            }
            return progress;
        }

        private int _challengeProgress;
        public int ChallengeProgress
        {
            get => _challengeProgress;
            set
            {
                SetProperty(ref _challengeProgress, value);
                // Keeps the text form in step with the number, so 42 becomes "42%".
                Progress = string.Empty + _challengeProgress.ToString() + "%";
            }
        }
        #endregion

        private void LearnMoreCommandExecute()
        {
            // The event is published with true before the dialog opens.
            _eventAggregator.GetEvent<LearnMoreDialogClosedEvent>().Publish(true);

            // The dialog receives this item under "ChallengeItemKey", so it reads challenge
            // details from the same instance.
            var parameters = new DialogParameters
            {
                { "ChallengeItemKey", this }
            };

            _dialogService.ShowDialog("LearnMoreDialog", parameters, OnDialogClosed);
        }

        private void OnDialogClosed(IDialogResult result)
        {

        }

        private void LocationNeededCommandExecute()
        {
            // Both navigation commands target "RewardsRegion" and differ only in the view name.
            _regionManager.RequestNavigate("RewardsRegion", "RewardsLocationControl");
           
        }

        private void RewardsTooYoungCommandExecute()
        {
            _regionManager.RequestNavigate("RewardsRegion", "RewardsTooYoungControl");
        }

        public RewardsPrizeStatus PrizeStatus
        {
            get
            {
                // Each read recomputes the status and also reapplies the won and lost visibility
                // properties as a side effect.
                return GetRewardsPrizeStatus(Challenge);
            }

        }

        private static RewardsPrizeStatus GetRewardsPrizeStatusFromChallenge(IRewardsChallenge rewardsChallenge)
        {
            return RewardsUtility.GetChallengeStatus(rewardsChallenge);
        }

        /// <summary>
        /// Sets the won, lost and learn-more visibilities from the status and returns that status.
        /// Icons use Hidden, which keeps their layout space, while text uses Collapsed, which
        /// removes it. Update calls this only for those visibility effects and ignores the return
        /// value.
        /// </summary>
        private RewardsPrizeStatus GetRewardsPrizeStatus(IRewardsChallenge rewardsChallenge)
        {
            var status = GetRewardsPrizeStatusFromChallenge(rewardsChallenge);
            
            if (status == RewardsPrizeStatus.Won)
            {
                WonIconVisibility = Visibility.Visible;
                WonTextVisibility = Visibility.Visible;
                LostIconVisibility = Visibility.Hidden;
                LostTextVisibility = Visibility.Collapsed;
                LearnMoreVisibility = Visibility.Visible;
            }
            else if (status == RewardsPrizeStatus.Lost)
            {
                // Lost is the only status that collapses learn-more.
                WonIconVisibility = Visibility.Hidden;
                WonTextVisibility = Visibility.Collapsed;
                LostIconVisibility = Visibility.Visible;
                LostTextVisibility = Visibility.Visible;
                LearnMoreVisibility = Visibility.Collapsed;   
            }
            else
            {
                // Any other status hides both won and lost markers and shows learn-more.
                WonIconVisibility = Visibility.Hidden;
                WonTextVisibility = Visibility.Collapsed;
                LostIconVisibility = Visibility.Hidden;
                LostTextVisibility = Visibility.Collapsed;
                LearnMoreVisibility = Visibility.Visible;
            }

            return status;
        }

        public string ChallengeDisplayName
        {
            get
            {
                // The display strings below return empty text when there is no challenge or prize,
                // and GetStringOrDefault turns a null field into empty text.
                return Challenge == null ? string.Empty : GetStringOrDefault(Challenge.DisplayName);
            }
        }

        public bool IsGameInstalled { get; set; }

        public string ChallengeDescription
        {
            get
            {
                return Challenge == null ? string.Empty : GetStringOrDefault(Challenge.DisplayShortDescription);
            }
        }

        public string RewardDisplayName
        {
            get
            {
                // The prize name is upper-cased, which matters in ExecuteClaimPrize where it is
                // compared against the challenge name.
                return Challenge?.Prize == null ? string.Empty : GetStringOrDefault(Challenge.Prize.DisplayName.ToUpper());
            }
        }

        public string RewardDescription
        {
            get
            {
                return Challenge?.Prize == null ? string.Empty : GetStringOrDefault(Challenge.Prize.DisplayDescription);
            }
        }

        #region Challenge Start time
        /// <summary>
        /// Converts the start time to local time and falls back to default(DateTime) when there is
        /// no challenge or when the conversion throws.
        /// </summary>
        private static DateTime GetStartTimeFromChallenge(IRewardsChallenge challenge)
        {
            if (challenge == null) return default(DateTime);

            try
            {
                var dateTime = challenge.StartedAt;
                dateTime = dateTime.ToLocalTime();
                return dateTime;
            }
            catch
            {
                return default(DateTime);
            }
        }

        private DateTime _startTime;
        public DateTime StartTime
        {
            get => _startTime;
            set => SetProperty(ref _startTime, value);
        }
        #endregion

        #region Challenge Won time
        private static DateTime GetWonTimeFromChallenge(IRewardsChallenge challenge)
        {
            // Uses CompletedAt when it has a value and default(DateTime) otherwise; unlike the
            // start and expiration times, it is not converted to local time.
            return challenge?.CompletedAt ?? default(DateTime);
        }

        private DateTime _wonTime;
        public DateTime WonTime
        {
            get => _wonTime;
            set => SetProperty(ref _wonTime, value);
        }
        #endregion

        #region Challenge expiration time
        /// <summary>
        /// Returns the expiry in local time and default(DateTime) for a null challenge; the
        /// remaining-time helpers below all build on it.
        /// </summary>
        private static DateTime GetExpirationTimeFromChallenge(IRewardsChallenge challenge)
        {
            if (challenge == null) return default(DateTime);

            var time = challenge.ExpiresAt;
            return time.ToLocalTime();
        }

        private DateTime _expirationTime;
        public DateTime ExpirationTime
        {
            get => _expirationTime;
            set => SetProperty(ref _expirationTime, value);
        }

        /// <summary>
        /// Produces the hours or days left text. An expiry already reached gives 0 hours. 20 hours
        /// left means TotalDays of about 0.83, so the hours branch gives 20. 30 hours left means
        /// TotalDays 1.25, so the days branch truncates it to 1. Exactly one day left still takes
        /// the hours branch and gives 24.
        /// </summary>
        private static string GetExpiresAtFromChallenge(IRewardsChallenge challenge)
        {
            var remainingDays = 0;
            var expirationTime = GetExpirationTimeFromChallenge(challenge);
            var currentTime = DateTime.Now;
            if (expirationTime <= currentTime)
            {
                return string.Format(Resources.HoursRemaining, 0.ToString());
            }

            var timeSpan = expirationTime.Subtract(currentTime);
            if (timeSpan.TotalDays <= 1)
            {
                remainingDays = (int)timeSpan.TotalHours;
                return string.Format(Resources.HoursRemaining, remainingDays.ToString());
            }

            remainingDays = (int)timeSpan.TotalDays;
            return string.Format(Resources.DaysRemainingAlt, remainingDays.ToString());
        }

        private static string GetExpiredOnFromChallenge(IRewardsChallenge challenge)
        {
            var date = GetExpirationTimeFromChallenge(challenge);
            try
            {
                // If ToShortDateString throws, the fallback writes the date as day/month/year.
                return string.Format(Resources.ExpiredOn, date.ToShortDateString());
            }
            catch
            {
                return string.Format(Resources.ExpiredOn, string.Format("{0}/{1}/{2}", date.Day, date.Month, date.Year));
            }
        }

        /// <summary>
        /// Turns negative once the expiry has passed; GetTimeRemainingString and ExpiringToday both
        /// handle that case.
        /// </summary>
        internal static TimeSpan GetTimeRemainingFromChallenge(IRewardsChallenge challenge)
        {
            var expirationTime = GetExpirationTimeFromChallenge(challenge);
            var currentTime = DateTime.Now;
            return expirationTime.Subtract(currentTime);
        }

        /// <summary>
        /// Negative spans are clamped to zero. Under 24 hours the span is formatted as
        /// days:hours:minutes, so 5h30m gives "00:05:30". Otherwise the whole days are rounded by
        /// "{0:0}", so 2.6 days gives "3" with the plural label. Exactly 24 hours gives "1" with
        /// the singular label, because TotalDays &gt; 1 is false, while 1.4 days gives "1" with the
        /// plural label.
        /// </summary>
        internal static string GetTimeRemainingString(TimeSpan remainingTime)
        {
            if (remainingTime.TotalSeconds < 0)
            {
                remainingTime = new TimeSpan(0);
            }

            if (remainingTime.TotalHours < 24)
            {
                return remainingTime.ToString("dd\\:hh\\:mm");
            }

            var days = remainingTime.TotalDays > 1 ? Resources.Days : Resources.Day;

            return string.Format("{0:0} {1}", remainingTime.TotalDays, days);
        }

        #endregion

        public string TimeRemaining
        {
            get => _timeRemaining;
            set
            {
                SetProperty(ref _timeRemaining, value);
            }
        }

        public string ExpiresAt
        {
            get => _expiresAt;
            set
            {
                SetProperty(ref _expiresAt, value);
            }
        }

        public string ExpiredOn
        {
            get => _expiredOn;
            set
            {
                SetProperty(ref _expiredOn, value);
            }
        }


        public string Progress
        {
            get => _progress;
            set
            {
                SetProperty(ref _progress, value);
            }
        }

        #region Sweepstakes

        /// <summary>
        /// Needs a prize before asking GetTypeOfChallenge, so a challenge without a prize is never
        /// reported as sweepstakes here.
        /// </summary>
        private static bool GetIsSweepStakesFromChallenge(IRewardsChallenge challenge)
        {

            if (challenge?.Prize == null)
            {
                return false;
            }

            return GetTypeOfChallenge(challenge) == ChallengeType.Sweepstake;
        }


        /// <summary>
        /// Returns the raw draw date string, which GetTimeUntilDrawing then parses; empty when any
        /// link in the prize and drawing chain is missing.
        /// </summary>
        private static string GetSweepStakesDrawingDateAndTimeFromChallenge(IRewardsChallenge challenge)
        {
           if(string.IsNullOrEmpty(challenge?.Prize?.Drawing?.DrawDate))
           {
                return string.Empty;
           }

            return challenge.Prize.Drawing.DrawDate;
        }

        private string _sweepstakesDrawingDate;

        /// <summary>
        /// A parsable draw date is formatted as full month name, two-digit day and four-digit year;
        /// an unparsable one is returned unchanged.
        /// </summary>
        private static string GetSweepStakesDrawingDateFromChallenge(IRewardsChallenge challenge)
        {
            if (challenge?.Prize?.Drawing == null || string.IsNullOrEmpty(challenge.Prize.Drawing.DrawDate))
            {
                return string.Empty;
            }

            if(DateTime.TryParse(challenge.Prize.Drawing.DrawDate, out var drawingDate))
            {
                return drawingDate.ToString("MMMM dd, yyyy");
            }

            return challenge.Prize.Drawing.DrawDate;
        }


        public bool ExpiringToday
        {
            get => _expiringToday;
            set => SetProperty(ref _expiringToday, value);
        }


        public bool IsSweepstakes
        {
            get => _isSweepstakes;
            set => SetProperty(ref _isSweepstakes, value);
        }

        public string SweepstakesDrawingDate
        {
            get => _sweepstakesDrawingDate;
            set => SetProperty(ref _sweepstakesDrawingDate, value);
        }

        private string _sweepstakesDrawingDateAndTime;
        public string SweepstakesDrawingDateAndTime
        {
            get => _sweepstakesDrawingDateAndTime;
            set => SetProperty(ref _sweepstakesDrawingDateAndTime, value);
        }

        private string _timeUntilDrawing;
        public string TimeUntilDrawing
        {
            get => _timeUntilDrawing;
            set => SetProperty(ref _timeUntilDrawing, value);
        }

        /// <summary>
        /// The remaining time comes from TimeUtility; a draw time already reached is shown as zero.
        /// Only the Days, Hours and Minutes components are passed to the format, so seconds are
        /// dropped. A null UntilDrawing resource yields empty text.
        /// </summary>
        internal static string GetTimeUntilDrawing(string drawingDate)
        {
            if (string.IsNullOrEmpty(drawingDate))
            {
                return string.Empty;
            }

            var remainingTime = Core.UI.Common.Utilities.TimeUtility.GetRemainingTimeAsTimeSpan(drawingDate);

            if (remainingTime.TotalMilliseconds <= 0)
            {
                remainingTime = new TimeSpan(0);
            }

            return string.Format(Resources.UntilDrawing ?? "", remainingTime.Days, remainingTime.Hours, remainingTime.Minutes);
        }

        private bool _expiringToday;
        private bool _isSweepstakes;
        private ChallengeType _challengeType;
        /// <summary>
        /// Current carousel position in PrizeImageInfo; GetPrizeInfo() resets it to 0 and
        /// ScrollIndex moves it.
        /// </summary>
        private int _imageIndex;



        /// <summary>
        /// 1 gives "1 " plus the singular label; any other count, including 0, uses the plural
        /// label.
        /// </summary>
        private static string GetAmountOfEntriesWithLabel(int entries = 1)
        {
            return entries.ToString() + " " + (entries == 1 ? Resources.Entry : Resources.Entries);
        }

        private int _entries;
        public int Entries
        {
            get => _entries;
            set
            {
                // The label is refreshed before the count is stored, so both update on the same
                // assignment.
                EntriesString = GetAmountOfEntriesWithLabel(value);
                SetProperty(ref _entries, value);
            }
        }

        private string _entriesString;
        public string EntriesString
        {
            get => _entriesString;
            private set => SetProperty(ref _entriesString, value);
        }

        /// <summary>
        /// Only a challenge whose status is New can be started; a null challenge cannot.
        /// </summary>
        private static bool GetEnableStartChallengeFromChallenge(IRewardsChallenge challenge)
        {
            if (challenge == null)
            {
                return false;
            }

            return GetRewardsPrizeStatusFromChallenge(challenge) == RewardsPrizeStatus.New;
        }

        private bool _enableStartChallenge;
        public bool EnableStartChallenge
        {
            get { return _enableStartChallenge; }
            set { SetProperty(ref _enableStartChallenge, value); }
        }


        /// <summary>
        /// A challenge that is not sweepstakes but is Won and has no Prize is not treated as
        /// sweepstakes, as GetIsSweepStakesFromChallenge also needs a Prize.
        /// </summary>
        private static ChallengeType GetTypeOfChallenge(IRewardsChallenge challenge)
        {
            // The checks run in order: the explicit sweepstakes flag comes first, then a won prize
            // with no instance id, then the in-game test. Anything left is treated as instant win.
            if (challenge.IsSweepstakesChallenge)
            {
                return ChallengeType.Sweepstake;
            }

            if (RewardsUtility.GetChallengeStatus(challenge) == RewardsPrizeStatus.Won &&
                    challenge.Prize != null && string.IsNullOrEmpty(challenge.Prize.ChallengeInstanceId))
            {
                return ChallengeType.Sweepstake;            
            }

           
            if (RewardsUtility.IsInGameChallenge(challenge))
            {
                return ChallengeType.InGame;
            }
            else
            {
                return ChallengeType.InstantWin;
            }
        }
        public string ChallengeDescriptionDetail
        {
            get
            {
                return Challenge == null ? string.Empty : GetStringOrDefault(Challenge.DisplayLongDescription);
            }
        }

        public string PrizeRedemptionDetails
        {
            get
            {
                return GetStringOrDefault(Challenge?.Prize?.DisplayRedemptionProcedure);
            }
        }

        /// <summary>
        /// A new list is built on each read with one bitmap per picture URL; empty or invalid URLs
        /// become empty bitmaps, so the count always matches PictureUrls.
        /// </summary>
        public List<BitmapImage> LargePrizeImage
        {
            get
            {
                var images = new List<BitmapImage>();
                if (Challenge?.Prize?.PictureUrls != null)
                {
                    foreach (var url in Challenge.Prize.PictureUrls)
                    {
                        images.Add(ReturnBitmapIfHasValue(url));
                    }
                }

                return images;
            }
        }

        /// <summary>
        /// A won challenge with a prize qualifies; without a prize the result is false.
        /// </summary>
        public static bool GetEnableResendRedemptionFromChallenge(IRewardsChallenge challenge)
        {
            if (challenge == null || challenge.Prize == null)
            {
                return false;
            }

            // show for all won but sweepstakes
            return GetRewardsPrizeStatusFromChallenge(challenge) == RewardsPrizeStatus.Won &&
                !GetIsSweepStakesFromChallenge(challenge);
        }

        private Visibility _wonIconVisibility;

        private Visibility _learnMoreVisibility;
        private System.Uri _prizeImage;

        public Uri PrizeImage { get => _prizeImage; set => SetProperty(ref _prizeImage, value); }

        public Visibility EnableResendRedemption
        {
            get { return _enableResendRedemtion; }
            set { SetProperty(ref _enableResendRedemtion, value); }
        }

        public Visibility EnableClose
        {
            get { return _enableClose; }
            set { SetProperty(ref _enableClose, value); }
        }

        public Visibility LostIconVisibility
        {
            get { return _lostIconVisibility; }
            set { SetProperty(ref _lostIconVisibility, value); }
        }

        public Visibility WonIconVisibility
        {
            get { return _wonIconVisibility; }
            set { SetProperty(ref _wonIconVisibility, value); }
        }

        public Visibility WonTextVisibility
        {
            get {  return _wonTextVisibility; }
            set
            {
                SetProperty(ref _wonTextVisibility, value);
            }
        }

        public Visibility LostTextVisibility
        {
            get { return _lostTextVisibility; }
            set { SetProperty(ref _lostTextVisibility, value); }
        }

        public Visibility LearnMoreVisibility
        {
            get { return _learnMoreVisibility; }
            set { SetProperty(ref _learnMoreVisibility, value); }
        }

        public Visibility ShowAllNewVisibility
        {
            get { return _showAllNewVisibility; }
            set { SetProperty(ref _showAllNewVisibility, value); }
        }

        public Visibility ShowAllInProgressVisibility
        {
            get { return _showAllInProgressVisibility; }
            set { SetProperty(ref _showAllInProgressVisibility, value); }
        }

        public Visibility ShowAllCompletedVisibility
        {
            get { return _showAllCompletedVisibility; }
            set { SetProperty(ref _showAllCompletedVisibility, value); }
        }

        private void ExecuteClaimPrize()
        {
            // Sends the click to analytics as the challenge name and the upper-cased prize name
            // joined by an underscore.
            Core.Analytics.AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.RewardsClaimPrizeClicked(Challenge.DisplayName + "_" + RewardDisplayName).ConfigureAwait(false);

            // The comparison is case-insensitive because RewardDisplayName is upper-cased while
            // DisplayName keeps its original case.
            if (Challenge.DisplayName.ToLowerInvariant() == RewardDisplayName.ToLowerInvariant())
            {
                // Need to track events for successful trials.
                Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(Guid.NewGuid().ToString(), "DevDx", "Rewards_613236", Challenge.DisplayName, 0L, false);
            }

            // The target view receives this item under "ChallengeItemKey".
            var parameters = new NavigationParameters { 
               { "ChallengeItemKey", this }
            };
            // Phone verification is required only when the prize says so explicitly; a missing
            // prize or flag leads to RedemptionControl.
            var viewToNavigateTo = Challenge?.Prize?.IsPhoneVerificationRequired == true ? "PhoneAuth" : "RedemptionControl";
            _regionManager.RequestNavigate(Core.UI.Common.CommonRegionConsts.FeatureRegion, viewToNavigateTo, parameters);
        }

        #endregion

        #endregion

        #region Helpers

        /// <summary>
        /// An empty URL gives a null PrizeUri. A non-empty one goes through new Uri, which throws
        /// for strings that are not absolute URIs.
        /// </summary>
        private PrizeInfo GetPrizeInfo(string url, bool selected)
        {
            return new PrizeInfo
            {
                PrizeUri = string.IsNullOrEmpty(url) ? null : new Uri(url),
                IsSelected = selected
            };
        }

        /// <summary>
        /// Clears the selection on the old image, moves the index, shows and selects the new image,
        /// then recomputes the arrows. Calls must keep the index within 0..Count-1;
        /// SetArrrowVisibility hides the arrow for any step that would leave that range.
        /// </summary>
        private void ScrollIndex(IndexScrollDirection direction)
        {
            PrizeImageInfo[_imageIndex].IsSelected = false;
            _imageIndex += (int)direction;
            PrizeImage = PrizeImageInfo[_imageIndex].PrizeUri;
            PrizeImageInfo[_imageIndex].IsSelected = true;
            
            SetArrrowVisibility();
        }

        public void ScrollForward()
        {
            ScrollIndex(IndexScrollDirection.Forwards);
        }

        public void ScrollBackward()
        {
            ScrollIndex(IndexScrollDirection.Backwards);
        }

        /// <summary>
        /// With three images, index 0 shows only forward, index 1 shows both and index 2 shows only
        /// back. With an empty collection, 0 &lt; -1 is false, so both arrows stay hidden.
        /// </summary>
        private void SetArrrowVisibility()
        {
            var back = Visibility.Hidden;
            var forward = Visibility.Hidden;
            

            if (PrizeImageInfo.Count > 1 && _imageIndex > 0)
            {
                back = Visibility.Visible;
            }

            if (_imageIndex < PrizeImageInfo.Count - 1)
            {
                forward = Visibility.Visible;
            }

            BackVisibility = back;
            ForwardVisibility = forward;
        }

        private void GetPrizeInfo()
        {
            // The collection is replaced, not cleared, and the image index starts again at the
            // first image.
            _imageIndex = 0;
            PrizeImageInfo = new ObservableCollection<PrizeInfo>();
            if(Challenge.Prize != null)
            {
                // This local entry only supplies the first PrizeImage; the entry stored in the
                // collection is built separately from the same URL.
                var prizeInfo = new PrizeInfo()
                {
                    PrizeUri = string.IsNullOrEmpty(Challenge.Prize.ImageUrl) ? null : new Uri(Challenge.Prize.ImageUrl),
                    IsSelected = true
                };
                PrizeImage = prizeInfo.PrizeUri;
                PrizeImageInfo.Add(GetPrizeInfo(Challenge.Prize.ImageUrl, true));

                // The main prize image always comes first and is selected, followed by the picture
                // URLs in order and unselected; a null picture list adds nothing.
                var prizeUrls = Challenge.Prize.PictureUrls ?? new string[] { };
                if (prizeUrls.Length > 0)
                {
                    foreach (var url in prizeUrls)
                    {
                        PrizeImageInfo.Add(GetPrizeInfo(url, false));
                    }
                }
            }

            // Dots are only switched on here, never back to Hidden. They rely on their Hidden
            // default when there is at most one image.
            if(PrizeImageInfo.Count > 1)
            {
                DotsVisibility = Visibility.Visible;
                // SetArrrowVisibility on the next line recomputes both arrows from the index
                // anyway.
                ForwardVisibility = Visibility.Visible;
            }
            SetArrrowVisibility();
            RaisePropertyChanged(nameof(PrizeImageInfo));

        }

        public void Update(IRewardsChallenge challenge)
        {
            // Challenge is set before the null check, and GetPrizeInfo and the other members read
            // the property instead of the parameter, so it must be assigned first.
            Challenge = challenge;
            if (challenge == null)
            {
                return;
            }

            // Rebuilds the carousel, resetting it to the first image.
            GetPrizeInfo();

            GetRewardsPrizeStatus(challenge);
            StartTime = GetStartTimeFromChallenge(challenge);
            WonTime = GetWonTimeFromChallenge(challenge);
            ExpirationTime = GetExpirationTimeFromChallenge(challenge);
            ExpiresAt = GetExpiresAtFromChallenge(challenge);
            ExpiredOn = GetExpiredOnFromChallenge(challenge);

            var time = GetTimeRemainingFromChallenge(challenge);
            // A span that is already negative after expiry also counts as expiring today.
            ExpiringToday = time.TotalHours < 24;
            TimeRemaining = GetTimeRemainingString(time);

            IsSweepstakes = GetIsSweepStakesFromChallenge(challenge);
            SweepstakesDrawingDate = GetSweepStakesDrawingDateFromChallenge(challenge);
            SweepstakesDrawingDateAndTime = GetSweepStakesDrawingDateAndTimeFromChallenge(challenge);
            // Depends on SweepstakesDrawingDateAndTime being assigned on the line before.
            TimeUntilDrawing = GetTimeUntilDrawing(SweepstakesDrawingDateAndTime);
            // Called with the default count of 1, so EntriesString reads as one entry while the
            // Entries field is left unchanged.
            EntriesString = GetAmountOfEntriesWithLabel();
            ChallengeProgress = GetChallengeProgressFromChallenge(challenge);
            EnableStartChallenge = GetEnableStartChallengeFromChallenge(challenge);
            // Converts the resend rule into Visible or Collapsed.
            EnableResendRedemption = GetEnableResendRedemptionFromChallenge(challenge) ? Visibility.Visible : Visibility.Collapsed;
            TypeOfChallenge = GetTypeOfChallenge(challenge);
        }

        private static string GetStringOrDefault(string value, string defaultValue = "")
        {
            return value ?? defaultValue;
        }

        /// <summary>
        /// Any empty URL, or one that Uri or BitmapImage rejects, gives an empty bitmap because
        /// exceptions are swallowed.
        /// </summary>
        private BitmapImage ReturnBitmapIfHasValue(string url)
        {
            try
            {
                if (!string.IsNullOrEmpty(url))
                {
                    return new BitmapImage(new Uri(url));
                }
            }
            catch (Exception)
            {

            }
            return new BitmapImage();
        }


        /// <summary>
        /// A null item and an item with no challenge are treated the same by Equals.
        /// </summary>
        private static bool HasChallengeObject(ChallengeItem item)
        {
            return item != null && item.Challenge != null;
        }

        /// <summary>
        /// Determines whether two models are considered equal
        /// </summary>
        public bool Equals(ChallengeItem other)
        {
            // Two items without challenges, including a null other, count as equal.
            if (!HasChallengeObject(this) && !HasChallengeObject(other))
            {
                return true;
            }

            if (HasChallengeObject(this) != HasChallengeObject(other))
            {
                return false;
            }

            // Structure ids are compared with ordinal string equality. Instance ids are compared
            // only when both are non-empty, so the same structure id with one empty instance id
            // still counts as equal.
            var equals = string.Equals(Challenge.ChallengeStructureId, other.Challenge.ChallengeStructureId);

            if (equals && !string.IsNullOrEmpty(Challenge.ChallengeInstanceId) && !string.IsNullOrEmpty(other.Challenge.ChallengeInstanceId))
            {
                equals = string.Equals(Challenge.ChallengeInstanceId, other.Challenge.ChallengeInstanceId);
            }

            return equals;
        }

        #endregion
    }
}

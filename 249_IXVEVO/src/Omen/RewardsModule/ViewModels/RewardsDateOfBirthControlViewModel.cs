/*
 * Drives the rewards date-of-birth screen. Three pickers fill Day, SelectedMonth and Year, and
 * each setter re-runs IsValidDate to set CanContinue; month or year changes also trim or extend
 * Days to the month's length. On load it clears the pickers and asks the age-gate file manager for
 * a stored birth date and consent status. It pre-fills the pickers from that date and hides the
 * picker section when the gate was already passed. Accepting builds the date, checks it against
 * the configured minimum age, stores it with the file manager and navigates to either the auth
 * screen or the too-young screen. The file manager comes from a background task started in the
 * constructor, which both async paths await before using it.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command;
using IXVEVO.Omen.RewardsModule.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Onboarding.AgeGate;

namespace IXVEVO.Omen.RewardsModule.ViewModels
{
    public sealed class RewardsDateOfBirthControlViewModel : BindableBase
    {
        /// <summary>
        /// Number of years offered in the year picker, counting back from the current year.
        /// </summary>
        private const int _century = 100;
        /// <summary>
        /// Length of the longest month; InitializeDays fills Days up to this count.
        /// </summary>
        private const int _maxDays = 31;

        /// <summary>
        /// Assigned only by the constructor's background task; every read comes after awaiting
        /// _ageGateFileManagerTask.
        /// </summary>
        private AgeGateFileManager _ageGateFileManager;
        private readonly Task _ageGateFileManagerTask;
        /// <summary>
        /// Analytics labels: ExecuteLoadedAsync joins them into "DOB and Consent" when the picker
        /// is shown, or sends "Consent" alone.
        /// </summary>
        private const string DATE_OF_BIRTH_SHOWN = "DOB";
        private const string CONSENT_SHOWN = "Consent";
        private const string ANALYTICS_AND = " and ";
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator = Mediator.EventAggregator;
        /// <summary>
        /// Values start at 1, so casting to int gives the calendar month number that
        /// DateTime.DaysInMonth and the DateTime constructor expect.
        /// </summary>
        public enum MonthOfYear
        {
            Jan = 1,
            Feb, 
            Mar,
            Apr,
            May,
            Jun,
            Jul,
            Aug,
            Sep,
            Oct,
            Nov,
            Dec
        }
        /// <summary>
        /// Day numbers for the day picker; it starts as 1..31 and GetDays resizes it to the
        /// selected month, always keeping the sequence 1..Count.
        /// </summary>
        public ObservableCollection<int> Days { get; } = new ObservableCollection<int>();

        /// <summary>
        /// Order matters: IsAgeGlobalAgeGatePassed picks the entry at index Month - 1, so January
        /// must stay first and the months in calendar order.
        /// </summary>
        public ObservableCollection<MonthId> Months { get; } = new ObservableCollection<MonthId>
        {
            new MonthId(Properties.Resources.January, MonthOfYear.Jan),
            new MonthId(Properties.Resources.February, MonthOfYear.Feb),
            new MonthId(Properties.Resources.March, MonthOfYear.Mar),
            new MonthId(Properties.Resources.April, MonthOfYear.Apr),
            new MonthId(Properties.Resources.May, MonthOfYear.May),
            new MonthId(Properties.Resources.June, MonthOfYear.Jun),
            new MonthId(Properties.Resources.July, MonthOfYear.Jul),
            new MonthId(Properties.Resources.August, MonthOfYear.Aug),
            new MonthId(Properties.Resources.September, MonthOfYear.Sep),
            new MonthId(Properties.Resources.October, MonthOfYear.Oct),
            new MonthId(Properties.Resources.November, MonthOfYear.Nov),
            new MonthId(Properties.Resources.December, MonthOfYear.Dec)
        };

        /// <summary>
        /// Filled once by InitializeYears, newest year first.
        /// </summary>
        public ObservableCollection<int> Years { get; } = new ObservableCollection<int>();

        public RewardsDateOfBirthControlViewModel() : this(null) { }

        public RewardsDateOfBirthControlViewModel(IRegionManager regionManager)
        {
            // The file manager is fetched on a worker thread; the load and accept paths await
            // that task before they dereference _ageGateFileManager.
            _ageGateFileManagerTask = Task.Run(() => _ageGateFileManager = AgeUtil.GetFileManager(LogCallback).GetAwaiter().GetResult());
            // Hides the sub-menu while this screen is up; ExecuteUnloaded publishes Visible again.
            SubMenuVisibilityChangeEvent.Publish(Visibility.Hidden);
            // The picker section stays collapsed until ExecuteLoadedAsync decides whether it is
            // needed.
            SelectDOBVisibility = Visibility.Collapsed;
            _regionManager = regionManager;
            AcceptTermsCommand = new DelegateCommand(ExecuteAcceptTerms);
            LoadedCommand = new DelegateCommand(ExecuteLoaded);
            UnloadedCommand = new DelegateCommand(ExecuteUnloaded);
            InitializeYears();
            // Days starts with all 31 entries, so any day can be picked before a month is chosen.
            InitializeDays();
        }

        private void ExecuteLoaded()
        {
            // Runs the load work on a thread-pool thread and blocks that thread, not the UI
            // thread, until it finishes.
            Task.Run(() => ExecuteLoadedAsync().GetAwaiter().GetResult());
        }

        private void ExecuteAcceptTerms()
        {
            // The task is discarded: the command returns at once and the save and navigation
            // finish asynchronously.
            _ = ExecuteAcceptTermsAsync();
        }

        public DelegateCommand AcceptTermsCommand { get; }

        private bool _canContinue;

        /// <summary>
        /// Bound to the Continue button; the three setters keep it equal to IsValidDate, and
        /// IsAgeGlobalAgeGatePassed also sets it true after restoring a stored date.
        /// </summary>
        public bool CanContinue
        {
            get => _canContinue;
            internal set => SetProperty(ref _canContinue, value);
        }

        /// <summary>
        /// Inserts the collection-system resource text into the notice format string.
        /// </summary>
        public string CollectionNoticeForAccessibility =>
            string.Format(Properties.Resources.Text_Versus_Collection_Notice, Properties.Resources.VersusSystemCollection);

        private int? _selectedDay;

        public int? Day
        {
            get => _selectedDay;
            set
            {
                SetProperty(ref _selectedDay, value);
                // Each picker change re-evaluates validity, so CanContinue always reflects the
                // current combination.
                CanContinue = IsValidDate();
            }
        }

        public DelegateCommand LoadedCommand { get; }

        private MonthId _selectedMonth;

        public MonthId SelectedMonth
        {
            get => _selectedMonth;
            set
            {
                SetProperty(ref _selectedMonth, value);
                // Days is resized before the validity check. A Day beyond the new length is not
                // cleared, so IsValidDate rejects it: Day 31 followed by a switch to April gives
                // CanContinue false.
                GetDays();
                CanContinue = IsValidDate();
            }
        }

        public DelegateCommand UnloadedCommand { get; }

        private int? _selectedYear;

        public int? Year
        {
            get => _selectedYear;
            set
            {
                SetProperty(ref _selectedYear, value);

                // Only February's length depends on the year, so other months skip resizing Days.
                if ((SelectedMonth != null) && (SelectedMonth.Id == MonthOfYear.Feb))
                {
                    GetDays();
                }

                CanContinue = IsValidDate();
            }
        }

        private Visibility _selectDOBVisibility;

        public Visibility SelectDOBVisibility
        {
            get => _selectDOBVisibility;
            private set => SetProperty(ref _selectDOBVisibility, value);
        }

        /// <summary>
        /// Resolved from the aggregator on each access rather than cached.
        /// </summary>
        private SubMenuVisibilityChangeEvent SubMenuVisibilityChangeEvent => _eventAggregator.GetEvent<SubMenuVisibilityChangeEvent>();

        /// <summary>
        /// Handles learn more click events for various Versus screens to send analytics data
        /// </summary>
        public void HandleVersusLearnMoreClick()
        {
            // The whole chain is skipped when AnaLibTrackEvent is null; the tracking task is not
            // awaited.
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.TrackVersusLearnMore()
                .ConfigureAwait(false);
        }
        
        /// <summary>
        /// Its UserId property holds the encrypted user id that GetCurrentUserId reads.
        /// </summary>
        private readonly OCCCommonStore _store = new OCCCommonStore();

        /// <summary>
        /// Decrypts the stored user id with the key CryptUtil supplies; the plain id keys every
        /// age-gate read and write below.
        /// </summary>
        private string GetCurrentUserId()
        {
            CryptUtil cryptUtil = new CryptUtil();
            byte[] key = cryptUtil.GetDecrypt16bitKey();
            string inputText = _store.UserId;
            string userId = cryptUtil.DecryptData(key, inputText);
            return userId;
        }

        private async Task ExecuteAcceptTermsAsync()
        {
            // The DateTime constructor throws ArgumentOutOfRangeException for a day past the
            // month's end, a case IsValidDate rules out before CanContinue turns true.
            DateTime dateOfBirth = new DateTime(Year.GetValueOrDefault(), (int)SelectedMonth.Id, Day.GetValueOrDefault());
            string userId = GetCurrentUserId();
            int minAgeToUse = await RewardsConfig.GetMinAge().ConfigureAwait(false);
            bool isValidAge = RewardsUtility.IsDateOfBirthOverAgeCriteria(dateOfBirth, minAgeToUse, DateTime.Now);
            // Waits for the constructor's fetch so _ageGateFileManager is assigned before it is
            // dereferenced.
            await _ageGateFileManagerTask.ConfigureAwait(false);
            // DateTime.MaxValue is treated below as "no date stored yet".
            DateTime previousDob = await _ageGateFileManager.GetUserDateOfBirthAsync(userId);
            bool revertConsent = false;
            
            // revertConsent becomes shouldRaiseDateOfBirthChangedEvent and is true in only two
            // cases. One is no stored date with an under-age entry; the other is a stored
            // under-age date replaced by one that meets the minimum. A stored date followed by an
            // under-age entry leaves it false.
            if (previousDob == DateTime.MaxValue && !isValidAge)
            {
                revertConsent = true;
            }
            else if (previousDob != DateTime.MaxValue && isValidAge)
            {
              revertConsent = !RewardsUtility.IsDateOfBirthOverAgeCriteria(previousDob, minAgeToUse, DateTime.Now);
            }
                // The new date is stored whether or not the user is old enough.
                await _ageGateFileManager.SetUserDateOfBirthAsync(userId, dateOfBirth, shouldRaiseDateOfBirthChangedEvent: revertConsent);

            SendContinueClickAnalytics();

            // Users who meet the minimum age go to the auth screen with the date in the navigation
            // parameters; the rest go to the too-young screen flagged as not eligible.
            if (isValidAge)
            {
                NavigationParameters parameters = RewardsUtility.CreateDateOfBirthNavigationParams(dateOfBirth);
                RewardsUtility.NavigateToRewardsScreen(_regionManager, "VersusAuthControl", parameters);
            }
            else
            {
                NavigationParameters parameters = new NavigationParameters
                {
                    { "NotEligibleNavigationKey", true }
                };

                RewardsUtility.NavigateToRewardsScreen(_regionManager, "RewardsTooYoungControl",
                    parameters);
            }
        }

        /// <summary>
        /// Resizes Days by removing or appending at the end, so existing entries keep their
        /// positions. A missing Year counts as year 1, which is not a leap year, so February gets
        /// 28 days until a year is picked. Example: January (31) to February of a non-leap year
        /// removes 29, 30 and 31; going on to March appends 29, 30 and 31 again.
        /// </summary>
        private void GetDays()
        {
            if (SelectedMonth == null)
            {
                return;
            }

            int year = Year ?? 1;
            int month = (int)SelectedMonth.Id;

            int dayCount = DateTime.DaysInMonth(year, month);

            if (Days.Count > dayCount)
            {
                while (Days.Count > dayCount)
                {
                    Days.RemoveAt(Days.Count - 1);
                }
                return;
            }

            if (Days.Count < dayCount)
            {
                int remainder = dayCount - Days.Count;
                // New numbers continue from the current count, which relies on Days holding
                // 1..Count in order.
                int index = Days.Count + 1;

                for (int i = 1; i <= remainder; i++)
                {
                    Days.Add(index);
                    index++;
                }
            }
        }
        /// <summary>
        /// Passed to AgeUtil.GetFileManager so the file manager's messages reach this class's log
        /// with a prefix.
        /// </summary>
        private void LogCallback(string msg)
        {
            this.LogInfo($"RewardsDateOfBirthControlViewModel AgeGate: {msg}");
        }

        private async Task ExecuteLoadedAsync()
        {
            this.LogInfo($"{nameof(RewardsDateOfBirthControlViewModel)} Loaded");
            SubMenuVisibilityChangeEvent.Publish(Visibility.Hidden);
            // Clearing all three pickers drops any earlier selection and makes CanContinue false;
            // a stored date may refill them below.
            SelectedMonth = null;
            Day = null;
            Year = null;
            
            bool rewardsWasAlreadyOnboarded = await IsAgeGlobalAgeGatePassed().ConfigureAwait(false);
            
            // Users whose gate already passed skip the picker; everyone else sees it.
            SelectDOBVisibility = rewardsWasAlreadyOnboarded ? Visibility.Collapsed : Visibility.Visible;
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?
                .SetCurrentViewAndTrackView("Rewards", RewardsAnalytics.RewardsOnboardingDateOfBirthView).ConfigureAwait(false);
            var onboardingScreenShown = SelectDOBVisibility == Visibility.Visible ? 
                DATE_OF_BIRTH_SHOWN + ANALYTICS_AND + CONSENT_SHOWN :CONSENT_SHOWN;
                SendOnboardingSelectionsShownAnalytics(onboardingScreenShown);
        }
        /// <summary>
        /// Returns true only when GetAgeStatusAsync reports AgeOfConsent; a stored date is copied
        /// into the pickers either way. Any exception is logged and treated as not passed, which
        /// leaves the picker visible.
        /// </summary>
        private async Task<bool> IsAgeGlobalAgeGatePassed()
        {
            try
            {
                string userId = GetCurrentUserId();
                await _ageGateFileManagerTask.ConfigureAwait(false);
                var age = await _ageGateFileManager.GetUserDateOfBirthAsync(userId);
                var consentStatus = await _ageGateFileManager.GetAgeStatusAsync(userId, await RewardsConfig.GetMinAge());
                if (age != DateTime.MaxValue)
                {
                    // The setters raise change notifications and GetDays edits the bound Days
                    // collection, so these updates run on the UI thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // January sits at index 0, so the 1-based month minus one selects the
                        // matching entry.
                        SelectedMonth = Months[age.Month - 1];
                        Day = age.Day;
                        Year = age.Year;
                        // Set after the three setters so that a restored date enables Continue.
                        CanContinue = true;
                        
                    });
                    if (consentStatus == AgeStatus.NotOfAge)
                    {
                        return false;
                    }
                }
                if (consentStatus == AgeStatus.AgeOfConsent)
                {
                    this.LogInfo("Skipping select age control in rewards");
                    return true;
                }
            }
            catch (Exception ex)
            {
                this.LogInfo($"Exception in checking age gate status while navigating to rewards: {ex}");
            }
            return false;
        }
        private void ExecuteUnloaded()
        {
            this.LogInfo($"{nameof(RewardsDateOfBirthControlViewModel)} Unloaded");
            SubMenuVisibilityChangeEvent.Publish(Visibility.Visible);
        }

        /// <summary>
        /// Skips filling when Days already holds 31 entries; otherwise appends 1 through 31.
        /// </summary>
        private void InitializeDays()
        {
            if (Days.Count == _maxDays)
            {
                return;
            }

            for (int i = 1; i <= 31; i++)
            {
                Days.Add(i);
            }
        }

        /// <summary>
        /// Adds the current year and the 99 before it, newest first, so the picker spans a century.
        /// </summary>
        private void InitializeYears()
        {
            int year = DateTime.Now.Year;

            for (int i = year; i > year - _century; i--)
            {
                Years.Add(i);
            }
        }

        /// <summary>
        /// Rejects any missing part, then checks Day against the month's length. The switch
        /// recomputes February from IsLeapYear and sets 30 for April, June, September and November,
        /// matching DaysInMonth; other months keep the DaysInMonth value. Example: Day 29 in
        /// February of a non-leap year gives dayCount 28 and returns false.
        /// </summary>
        private bool IsValidDate()
        {
            if (Year == null || SelectedMonth == null || Day == null)
            {
                return false;
            }

            int dayCount = DateTime.DaysInMonth(Year ?? 1, (int)SelectedMonth.Id);

            switch (SelectedMonth.Id)
            {
                case MonthOfYear.Feb:
                    dayCount = DateTime.IsLeapYear(Year ?? DateTime.Now.Year) ? 29 : 28;
                    break;

                case MonthOfYear.Apr:
                case MonthOfYear.Jun:
                case MonthOfYear.Sep:
                case MonthOfYear.Nov:
                    dayCount = 30;
                    break;
            }

            return Day > 0 && Day <= dayCount;
        }

        private void SendContinueClickAnalytics()
        {
            // Reports the consent Continue click without waiting for the tracking task.
            RewardsAnalytics.VersusConsent().ConfigureAwait(false);
        }

        private void SendOnboardingSelectionsShownAnalytics(string sectionsShown)
        {
            // Reports which onboarding sections appeared; skipped when AnaLibTrackEvent is null.
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?
              .TrackOnboardingSectionsShown(sectionsShown).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Pairs a localized month name with its MonthOfYear; ToString returns the name so a picker
        /// can display it directly, and both values are set only in the constructor.
        /// </summary>
        public sealed class MonthId : BindableBase
        {
            private MonthOfYear _id;

            internal MonthId(string month, MonthOfYear id)
            {
                Month = month;
                Id = id;
            }

            public MonthOfYear Id
            {
                get => _id;
                private set => SetProperty(ref _id, value);
            }

            private string _month;
            public string Month
            {
                get => _month;
                private set => SetProperty(ref _month, value);
            }

            public override string ToString()
            {
                return Month;
            }
        }
    }
}

/*
 * Backs three date-of-birth dropdowns (day, month, year) and saves the chosen date to a shared
 * age-gate file. Every selection setter recomputes CanContinue, and each assignment of CanContinue
 * publishes ToggleOnboardingDOBSaveStatus so other views can enable or disable saving. The Loaded
 * command clears the selections, subscribes to InitiateOnboardingDateOfBirthSave and starts
 * loading any stored date into the dropdowns; the Unloaded command removes the subscription. The
 * save handler writes the selected date for the current user and publishes DateOfBirthFieldSaved.
 * curUserId and _ageGateFileManager are filled during loading and read by the save handler.
 */
#pragma warning disable CS3009
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading.Tasks;

using IXVEVO.Omen.Onboarding.AgeGate;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

using Newtonsoft.Json;

using Windows.Storage;
using System.IO;
using Prism.Logging;
using Windows.Foundation;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    public class DateDropDownsViewModel : BindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        private AgeGateFileManager _ageGateFileManager;

        /// <summary>
        /// With current year Y, Range(Y - 100 + 1, 100) gives Y-99 through Y, and Reverse puts Y
        /// first, so the list holds exactly 100 years, newest at the top.
        /// </summary>
        private const int CENTURY = 100;
        private bool _canContinue;
        private int? _selectedDay;
        private MonthId _selectedMonth;
        private int? _selectedYear;

        private string curUserId;
        private AccountInfoHelper _accountInfoHelper;


        public DateDropDownsViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _accountInfoHelper = new AccountInfoHelper();

            LoadedCommand = new DelegateCommand(ExecuteLoadedAsync);
            UnloadedCommand = new DelegateCommand(ExecuteUnloaded);

            // Days is always 1 to 31 whatever month is chosen; impossible combinations such as 31
            // with month 4 are rejected by IsValidDate instead of being removed from the list.
            Days = new ObservableCollection<int>(Enumerable.Range(1, 31));
            Years = new ObservableCollection<int>(Enumerable.Range(DateTime.Now.Year - CENTURY + 1, CENTURY).Reverse());
        }

        public bool CanContinue
        {
            get
            {
                return _canContinue;
            }

            // The event is published on every assignment, even when SetProperty sees an unchanged
            // value, so listeners receive repeated states.
            internal set
            {
                SetProperty(ref _canContinue, value);
                _eventAggregator.GetEvent<ToggleOnboardingDOBSaveStatus>().Publish(value);
            }
        }

        public int? Day
        {
            get
            {
                return _selectedDay;
            }

            set
            {
                SetProperty(ref _selectedDay, value);
                // Day, SelectedMonth and Year each re-run IsValidDate, so CanContinue turns true
                // only once the last of the three is set to a consistent value.
                CanContinue = IsValidDate();
            }
        }

        public ObservableCollection<int> Days { get; }

        /// <summary>
        ///     Include all calendar months as selectable items.
        /// </summary>
        public ObservableCollection<MonthId> Months { get; } = new ObservableCollection<MonthId>
            {
                new MonthId(Resources.January, 1),
                new MonthId(Resources.February, 2),
                new MonthId(Resources.March, 3),
                new MonthId(Resources.April, 4),
                new MonthId(Resources.May, 5),
                new MonthId(Resources.June, 6),
                new MonthId(Resources.July, 7),
                new MonthId(Resources.August, 8),
                new MonthId(Resources.September, 9),
                new MonthId(Resources.October, 10),
                new MonthId(Resources.November, 11),
                new MonthId(Resources.December, 12)
            };

        public DelegateCommand LoadedCommand { get; }

        public MonthId SelectedMonth
        {
            get
            {
                return _selectedMonth;
            }

            set
            {
                SetProperty(ref _selectedMonth, value);
                CanContinue = IsValidDate();
            }
        }

        public DelegateCommand UnloadedCommand { get; }

        public int? Year
        {
            get
            {
                return _selectedYear;
            }

            set
            {
                SetProperty(ref _selectedYear, value);
                CanContinue = IsValidDate();
            }
        }

        public ObservableCollection<int> Years { get; }

        private void ExecuteLoadedAsync()
        {
            // Each reset fires a CanContinue=false publication, so save is disabled before any
            // stored date is loaded.
            SelectedMonth = null;
            Day = null;
            Year = null;

            // Unsubscribing first keeps a single subscription even when Loaded fires more than
            // once for the same instance.
            _eventAggregator.GetEvent<InitiateOnboardingDateOfBirthSave>().Unsubscribe(HandleDOBSaveEvent);
            _eventAggregator.GetEvent<InitiateOnboardingDateOfBirthSave>().Subscribe(HandleDOBSaveEvent);

            // GetUserDOB is async void and not awaited, so the Loaded handler returns before the
            // age-gate manager exists or the stored date is applied.
            GetUserDOB();
        }

        private void ExecuteUnloaded()
        {
            _eventAggregator.GetEvent<InitiateOnboardingDateOfBirthSave>().Unsubscribe(HandleDOBSaveEvent);
        }

        /// <summary>
        /// Fallback used by the save handler when GetUserDOB has not set curUserId; it only logs
        /// when local storage has no user id.
        /// </summary>
        private void setUserId()
        {
            AccountInfo accountInfo = _accountInfoHelper.GetAccountInfoFromLocalStorage();
            if (!string.IsNullOrEmpty(accountInfo?.UserId))
            {
                curUserId = accountInfo.UserId;
            }
            else
            {
                Log.Info("setUserId(): accountInfo: null");
            }
        }

        /// <summary>
        /// Creates the age-gate manager first, then reads the user's stored date; DateTime.MaxValue
        /// is treated as no stored date, leaving the dropdowns empty.
        /// </summary>
        private async void GetUserDOB()
        {
            _ageGateFileManager = await InitializeAgeGate();

            AccountInfo accountInfo = _accountInfoHelper.GetAccountInfoFromLocalStorage();
            if (!string.IsNullOrEmpty(accountInfo?.UserId))
            {
                curUserId = accountInfo.UserId;
                DateTime userAge = await _ageGateFileManager.GetUserDateOfBirthAsync(curUserId);
                if (userAge != DateTime.MaxValue)
                {
                    Year = userAge.Year;
                    // Months is zero-based while DateTime.Month is 1 to 12, so month 3 selects
                    // Months[2], the March item.
                    SelectedMonth = Months[userAge.Month - 1];
                    Day = userAge.Day;
                }
            }
            else
            {
                Log.Info("DateDropDownViewModel: GetUserDOB(): accountInfo: null");
            }
        }
        /// <summary>
        /// In debug mode the file lives under the roaming AppData folder in "OMEN\SharedTest",
        /// which is created if absent; otherwise it uses the Windows publisher cache folder named
        /// "OMEN". The executing assembly's name and version, Log.Info as the logging callback and
        /// the file name "sharedagegate.json" are all passed to AgeGateFileManager.Create.
        /// </summary>
        private async Task<AgeGateFileManager> InitializeAgeGate()
        {
            Assembly ass = Assembly.GetExecutingAssembly();
            CommonStore CStore = new CommonStore();
            string AgeGateFolder;
            string localFolderName = CStore.IsDebug? "OMEN\\SharedTest" : "OMEN";

            if (CStore.IsDebug)
            {
                AgeGateFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), localFolderName);

                if (!Directory.Exists(AgeGateFolder))
                {
                    Directory.CreateDirectory(AgeGateFolder);
                }
            }
            else
            {
                AgeGateFolder = Windows.Storage.ApplicationData.Current.GetPublisherCacheFolder(localFolderName).Path;
            }
            return await AgeGateFileManager.Create( ass.GetName().Name.ToString(), ass.GetName().Version.ToString(), Log.Info, AgeGateFolder, "sharedagegate.json");
        }

        private void HandleDOBSaveEvent()
        {
            // Runs on the thread pool and expects all three selections to be set and form a valid
            // date (what CanContinue reports), and _ageGateFileManager to have been assigned by
            // GetUserDOB.
            Task.Run(async () =>
            {
                DateTime userAge = new DateTime(Year.Value, SelectedMonth.Id, Day.Value);

                if (string.IsNullOrEmpty(curUserId))
                {
                    Log.Info("DateDropDownViewModel: UpdateDOB(): curUserId: null ,set userId.");
                    setUserId();
                }

                // Without a user id from either GetUserDOB or setUserId, the date is only logged
                // as not saved and DateOfBirthFieldSaved is not published.
                if (!string.IsNullOrEmpty(curUserId))
                {
                    await _ageGateFileManager.SetUserDateOfBirthAsync(curUserId, userAge);
                    _eventAggregator.GetEvent<DateOfBirthFieldSaved>().Publish();

                }
                else
                {
                    Log.Info("DateDropDownViewModel: UpdateDOB(): curUserId still null. DoB not saved.");
                }
            });

        }

        /// <summary>
        /// Returns false while any selection is empty; otherwise the day must lie within
        /// DaysInMonth for the chosen year and month, so day 29 with month 2 passes only when that
        /// year has 29 February days, and day 31 with month 4 fails against 30.
        /// </summary>
        private bool IsValidDate()
        {
            if (!Year.HasValue || SelectedMonth == null || !Day.HasValue)
            {
                return false;
            }
            else
            {
                return Day.Value > 0
                    && Day.Value <= DateTime.DaysInMonth(Year.Value, SelectedMonth.Id);
            }
        }

        /// <summary>
        /// Pairs a localised month name with its 1-based number; the setters are private, so both
        /// are fixed at construction, and ToString returns the name so a plain ComboBox shows it.
        /// </summary>
        public sealed class MonthId : BindableBase
        {
            private int _id;
            private string _month;

            internal MonthId(string month, int id)
            {
                Month = month;
                Id = id;
            }

            public int Id
            {
                get
                {
                    return _id;
                }

                private set
                {
                    SetProperty(ref _id, value);
                }
            }

            public string Month
            {
                get
                {
                    return _month;
                }

                private set
                {
                    SetProperty(ref _month, value);
                }
            }

            public override string ToString()
            {
                return Month;
            }
        }
    }
}

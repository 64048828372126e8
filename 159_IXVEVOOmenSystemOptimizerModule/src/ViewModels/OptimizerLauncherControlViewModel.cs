/*
 * Backs the optimizer launcher page: it builds the menu items for the booster, cleaner and
 * scheduler buttons, keeps the cleaner button in step with cleaner status events, and turns button
 * clicks into navigation events that name the target page. The constructor builds the buttons
 * before it subscribes to status events, because SyncCleanerStatus reads the action table and
 * GotoCleaner2. Each navigation to the page reloads the boost-all setting, the last and next clean
 * times and the scan and clean flags held in application properties, then either starts the
 * tutorial or signals its exit. The boost-all toggle writes the registry, publishes an aggregator
 * event and records analytics.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.Omen.SystemOptimizer;
using IXVEVO.Omen.SystemOptimizerModule.Events;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using IXVEVO.Omen.SystemOptimizerModule.ViewModels.Tutorials;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels
{
    public sealed class OptimizerLauncherControlViewModel : BindableBase, INavigationAware
    {
        private MenuItem _gotoCleaner;
        private MenuItem _gotoCleaner2;
        private MenuItem _gotoScheduler;
        private MenuItem _gotoBooster;
        private string _lastCleanedDay = "-";
        private string _nextCleanedDay = "-";
        /// <summary>
        /// Last cleaner status applied from the table. It starts as status-on so the first cleaner
        /// button is the scan item, and GotoCleanerPageClick reads it to choose which event to
        /// publish.
        /// </summary>
        private ServiceOperator CleanerStatus { get; set; } = ServiceOperator.CLEANER_STATUS_ON;
        /// <summary>
        /// Maps each cleaner status to the button to show. Several statuses share one item: both on
        /// and off show scan, and clean and clean-processing both show cleaning.
        /// </summary>
        private Dictionary<ServiceOperator, MenuItem> _cleanerActionTable = new Dictionary<ServiceOperator, MenuItem>();
        private LauncherTutorialMainViewModel _tutorialVM;
        private readonly IOmenCommandCenterSettingsProvider _omenCommandCenterRegistry;
        private bool _isBoostAllEnabled;

        private ISystemOptimizerModel SystemOptimizerModel { get; }

        private IEventAggregator EventAggregator { get; }
        
        private IAnalyticsService AnalyticsService { get; }

        private IBoostService BoostService { get; }

        public MenuItem GotoCleaner
        {
            get => this._gotoCleaner;
            set => this.SetProperty(ref this._gotoCleaner, value, nameof(GotoCleaner));
        }


        public MenuItem GotoCleaner2
        {
            get => this._gotoCleaner2;
            set => this.SetProperty(ref this._gotoCleaner2, value, nameof(GotoCleaner2));
        }


        public MenuItem GotoScheduler
        {
            get => this._gotoScheduler;
            set => this.SetProperty(ref this._gotoScheduler, value, nameof(GotoScheduler));
        }


        public MenuItem GotoBooster
        {
            get => this._gotoBooster;
            set => this.SetProperty(ref this._gotoBooster, value, nameof(GotoBooster));
        }


        public LauncherTutorialMainViewModel TutorialVM
        {
            get => this._tutorialVM;
            set => this.SetProperty(ref this._tutorialVM, value, nameof(TutorialVM));
        }

        public string LastCleanedDay
        {
            get => this._lastCleanedDay;
            set => this.SetProperty(ref this._lastCleanedDay, value, nameof(LastCleanedDay));
        }

        public string NextCleanedDay
        {
            get => this._nextCleanedDay;
            set => this.SetProperty(ref this._nextCleanedDay, value, nameof(NextCleanedDay));
        }

        public bool IsBoostAllEnabled
        {
            get => this._isBoostAllEnabled;
            // Writes the registry on every assignment, even when SetProperty finds the value
            // unchanged, so loading the value in SetIsBoostAllEnabled writes it straight back.
            set
            {
                this.SetProperty(ref this._isBoostAllEnabled, value, nameof(IsBoostAllEnabled));
                this.BoostService.SetBoostAllRegistryKeyValue(this._isBoostAllEnabled);
            }
        }

        private DelegateCommand<string> _gotoPageClickCommand;

        public DelegateCommand<string> GotoPageClickCommand =>
            this._gotoPageClickCommand ??
            (this._gotoPageClickCommand = new DelegateCommand<string>(GotoPagesClick));

        private DelegateCommand<string> _gotoCleanerPageClickCommand;

        public DelegateCommand<string> GotoCleanerPageClickCommand => this._gotoCleanerPageClickCommand ??
            (this._gotoCleanerPageClickCommand = new DelegateCommand<string>(GotoCleanerPageClick));

        private DelegateCommand<string> _gotoSchedulerClickCommand;

        public DelegateCommand<string> GotoSchedulerClickCommand => this._gotoSchedulerClickCommand ??
            (this._gotoSchedulerClickCommand = new DelegateCommand<string>(GotoSchedulerClick));

        private DelegateCommand _boostAllToggleClickedCommand;

        public DelegateCommand BoostAllToggleClickedCommand =>
            this._boostAllToggleClickedCommand ?? (this._boostAllToggleClickedCommand = new DelegateCommand(BoostAllToggleClicked));

        /// <summary>
        /// Only analyticsService and boostService are checked for null. The model and the
        /// aggregator are stored as given.
        /// </summary>
        public OptimizerLauncherControlViewModel(ISystemOptimizerModel model, IEventAggregator eventAggregator, IAnalyticsService analyticsService, IBoostService boostService)
        {
            this.SystemOptimizerModel = model;
            this.EventAggregator = eventAggregator;
            this.AnalyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
            this.BoostService = boostService ?? throw new ArgumentNullException(nameof(boostService));

            _omenCommandCenterRegistry = new OmenCommandCenterSettingsProvider(new WindowsRegistryService());
            // Must come before the status subscription below, because a status event handled first
            // would index an empty table and a null GotoCleaner2.
            InitializeButtons();
            TutorialVM = new LauncherTutorialMainViewModel();
            SystemOptimizerEvent<ServiceOperator>.Instance.Subscribe(SyncCleanerStatus);

            // The tutorial starter is registered under this class's name, the same name
            // OnNavigatedTo stores as the current page.
            ShareDataControllerModel.Instance.RegisterTutorialPage(GetType().Name, () =>
            {
                TutorialVM.StartTutorialFlow();
            });
            SystemOptimizerEvent<ExitTutorialEventData>.Instance.Subscribe(OnExitTutorialEvent);
            // The helper is launched here and again each time an exit-tutorial event arrives.
            SystemOptimizerModel.LaunchSystemOptimizerHelper();
        }

        /// <summary>
        /// Every value listed here has an entry in _cleanerActionTable. Any other value leaves the cleaner button and
        /// CleanerStatus as they were and only updates GotoCleaner2.
        /// </summary>
        private void SyncCleanerStatus(ServiceOperator obj)
        {
            switch (obj)
            {
                case ServiceOperator.CLEANER_STATUS_OFF:
                case ServiceOperator.CLEANER_STATUS_ON:
                case ServiceOperator.CLEANER_SCAN:
                case ServiceOperator.CLEANER_SCAN_DONE:
                case ServiceOperator.CLEANER_CLEAN:
                case ServiceOperator.CLEANER_CLEAN_DONE:
                case ServiceOperator.CLEANER_CLEAN_PROCESSING:
                    // Swaps in another shared MenuItem rather than editing one, so the GotoCleaner
                    // change notification is what updates the bound button.
                    GotoCleaner = this._cleanerActionTable[obj];
                    CleanerStatus = obj;
                    break;
            }
            // The choose-what-to-clean button shows only right after a scan finishes and is hidden
            // for every other status, listed or not.
            GotoCleaner2.MenuVisibility = obj == ServiceOperator.CLEANER_SCAN_DONE;
        }

        private void InitializeButtons()
        {
            GotoBooster = new MenuItem()
            {
                MenuName = Resources.Text_Configure_UpperCase,
                MenuDescription = string.Format(Resources.Text_Launcher_Begin_Booster, Resources.Text_Booster_UpperCase),
                MenuCommand = GotoPageClickCommand,
                MenuData = "GameBoosterControl"
            };
            // Hidden until SyncCleanerStatus receives scan-done.
            GotoCleaner2 = new MenuItem()
            {
                MenuName = Resources.Text_ChooseWhatToClean_UpperCase,
                MenuDescription = string.Format(Resources.Text_Launcher_Begin_Booster, Resources.Text_Booster_UpperCase),
                MenuCommand = GotoPageClickCommand,
                MenuData = "SystemCleanerControl",
                MenuVisibility = false,
                MenuAutomationId = nameof(GotoCleaner2)
            };
            // Opens the cleaner page as well, but through GotoSchedulerClick, which first
            // publishes a live-update status.
            GotoScheduler = new MenuItem()
            {
                MenuName = Resources.Text_Scheduler,
                MenuCommand = GotoSchedulerClickCommand,
                MenuData = "SystemCleanerControl"
            };
            // The five cleaner items differ only in their label and share the command that reads
            // CleanerStatus when clicked.
            MenuItem scan = GetGoToCleanerMenuSequence(Resources.Text_ScanNow_UpperCase);
            MenuItem scan_processing = GetGoToCleanerMenuSequence(Resources.Text_Scanning_UpperCase);
            MenuItem clean = GetGoToCleanerMenuSequence(Resources.Text_CleanNow_UpperCase);
            MenuItem clean_processing = GetGoToCleanerMenuSequence(Resources.Text_Cleaning_UpperCase);
            MenuItem clean_done = GetGoToCleanerMenuSequence(Resources.Text_SeeReport_UpperCase);
            this._cleanerActionTable.Add(ServiceOperator.CLEANER_STATUS_OFF, scan);
            this._cleanerActionTable.Add(ServiceOperator.CLEANER_STATUS_ON, scan);
            this._cleanerActionTable.Add(ServiceOperator.CLEANER_SCAN, scan_processing);
            this._cleanerActionTable.Add(ServiceOperator.CLEANER_SCAN_DONE, clean);
            this._cleanerActionTable.Add(ServiceOperator.CLEANER_CLEAN, clean_processing);
            this._cleanerActionTable.Add(ServiceOperator.CLEANER_CLEAN_DONE, clean_done);
            this._cleanerActionTable.Add(ServiceOperator.CLEANER_CLEAN_PROCESSING, clean_processing);
            // With the starting status this picks the scan item.
            GotoCleaner = this._cleanerActionTable[CleanerStatus];
        }

        private MenuItem GetGoToCleanerMenuSequence(string showString)
        {
            return new MenuItem()
            {
                MenuName = showString,
                MenuDescription = Resources.Text_Launcher_Begin_Cleaner,
                MenuCommand = GotoCleanerPageClickCommand,
                MenuData = "SystemCleanerControl"
            };
        }

        public void SetLastCleanTime()
        {
            // A missing time shows a dash. Otherwise the time is formatted with the en-US culture
            // whatever the user's culture is, so the date is written month first.
            DateTime? lastTimeOpt = SystemOptimizerModel.GetLastCleanTime();
            if (lastTimeOpt == null)
            {
                LastCleanedDay = "-";
                return;
            }
            DateTime lastTime = (DateTime)lastTimeOpt;
            LastCleanedDay = lastTime.ToString(new CultureInfo("en-US"));
        }

        public void SetNextCleanTime()
        {
            // Reset first, so the dash stays when the scheduler is off or no next time comes back.
            NextCleanedDay = "-";
            if (SystemOptimizerModel.GetSchedulerOnOff())
            {
                DateTime? time = SystemOptimizerModel.GetNextCleanTime();
                if (time == null) { return; }
                NextCleanedDay = ((DateTime)time).ToString(new CultureInfo("en-US"));
            }
        }

        /// <summary>
        /// Navigation is requested by publishing an event that names this page as the source and
        /// obj, a MenuData page name, as the target.
        /// </summary>
        private void GotoPagesClick(string obj)
        {
            OmenPubSubEventBase<FeatureInitiatedNavigationEvent, FeatureInitiatedNavigationEventArgs>.Instance.Publish(new FeatureInitiatedNavigationEventArgs("OptimizerLauncherControl", obj));
        }

        private void GotoCleanerPageClick(string obj)
        {
            // Before navigating, a finished scan publishes the scan-processing status and a
            // finished clean publishes clean-done again; other statuses publish nothing.
            // Scan-processing has no case in SyncCleanerStatus, so if it reaches this instance it
            // only hides GotoCleaner2.
            switch (CleanerStatus)
            {
                case ServiceOperator.CLEANER_SCAN_DONE:
                    SystemOptimizerEvent<ServiceOperator>.Instance.Publish(ServiceOperator.CLEANER_SCAN_PROCESSING);
                    break;
                case ServiceOperator.CLEANER_CLEAN_DONE:
                    SystemOptimizerEvent<ServiceOperator>.Instance.Publish(ServiceOperator.CLEANER_CLEAN_DONE);
                    break;
            }
            GotoPagesClick(obj);
        }

        private void GotoSchedulerClick(string obj)
        {
            SystemOptimizerEvent<ServiceOperator>.Instance.Publish(ServiceOperator.CLEANER_LIVE_UPDATE);
            GotoPagesClick(obj);
        }
        
        private void BoostAllToggleClicked()
        {
            try
            {
                // Each analytics event gets a new GUID, which is tagged with the custom dimension
                // before the event is tracked.
                string uuid = Guid.NewGuid().ToString();
                this.AnalyticsService.SetCustomDimension(uuid, 19, "Optimizer");
                this.AnalyticsService.TrackEvent(uuid, "Optimizer", this.IsBoostAllEnabled ? "BoosterAllEnabled" : "BoosterAllDisabled");
                // The property setter has already written this value. An exception at any step
                // here, analytics included, is logged and skips the steps after it.
                BoostService.SetBoostAllRegistryKeyValue(this.IsBoostAllEnabled);
                EventAggregator.GetEvent<Features.Services.Games.Module.Events.BoostAllEvent>().Publish(this.IsBoostAllEnabled);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("BoostAllToggleClicked, ex: " + ex.Message);
            }
        }

        private void OnExitTutorialEvent(ExitTutorialEventData data)
        {
            SystemOptimizerModel.LaunchSystemOptimizerHelper();
        }

        private void SetIsBoostAllEnabled()
        {
            IsBoostAllEnabled = BoostService.GetOrCreateBoostAllRegistryKeyValue();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The tutorial runs while the registry flag says it has not been shown, and an absent
            // flag counts as not shown. Otherwise an exit event is published, which
            // OnExitTutorialEvent answers by launching the helper.
            if (!_omenCommandCenterRegistry.GetBooleanValue("TutorialLauncherPageShowed", false))
            {
                TutorialVM.StartTutorialFlow();
            }
            else
            {
                SystemOptimizerEvent<ExitTutorialEventData>.Instance.Publish(new ExitTutorialEventData());
            }
            
            ShareDataControllerModel.Instance.CurrentlyPage = GetType().Name;

            SetIsBoostAllEnabled();
            SetLastCleanTime();
            SetNextCleanTime();
            // Both application properties must already hold booleans, since a missing key gives
            // null and the unboxing cast throws. When both are true the clean-done call runs last,
            // so the see-report button wins.
            bool scan = (bool)Application.Current.Properties["omencommandcenter:systemcleanerscan"];
            bool clean = (bool)Application.Current.Properties["omencommandcenter:systemcleanerclean"];
            if (scan)
            {
                SyncCleanerStatus(ServiceOperator.CLEANER_SCAN_DONE);
            }
            if (clean)
            {
                SyncCleanerStatus(ServiceOperator.CLEANER_CLEAN_DONE);
            }

            // Analytics failures are logged and do not stop navigation.
            try
            {
                string uuid = Guid.NewGuid().ToString();
                this.AnalyticsService.SetCustomDimension(uuid, 19, "Optimizer");
                this.AnalyticsService.TrackView(uuid, "/Optimizer.Launcher");
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LauncherControlViewModel OnNavigatedTo, ex: " + ex.Message);
            }
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance for every navigation to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Leaving the page resets nothing and unsubscribes nothing.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }
    }
}

/*
 * Backs the optimizer launcher page: a cleaner button whose label follows the cleaner's state, a
 * booster configure button, a second cleaner entry, a boost-all toggle kept in settings, and the
 * last clean time. The constructor builds every button before subscribing to the shared
 * ServiceOperator pub/sub event, because the handler touches those buttons. Each incoming operator
 * swaps GotoCleaner for a prebuilt item from _cleanerActionTable and remembers it in
 * _cleanerStatus. A cleaner click publishes a follow-up operator chosen from that remembered
 * status, then navigates. OnNavigatedTo reloads the setting and the last clean time, and can jump
 * straight to the cleaner page when the application was launched for a scan or clean.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.Events;
using IXVEVO.Omen.SystemOptimizer;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.SystemOptimizerModule.ViewModels.Tutorials;
using Mediator = IXVEVO.Omen.Core.Common.Events.Mediator;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels
{
    public sealed class LauncherControlViewModel : BindableBase, INavigationAware
    {
        private ISystemOptimizerModel _model;
        private IRegionManager _regionManager;
        /// <summary>
        /// Starts at ShowScanBtn, so InitializeButtons first shows the scan-now item; afterwards
        /// only SyncCleanerStatus changes it, and only to operators that have a table entry.
        /// </summary>
        private ServiceOperator _cleanerStatus { get; set; } = ServiceOperator.ShowScanBtn;
        private MenuItem _gotoCleaner;
        private MenuItem _gotoCleaner2;
        private MenuItem _gotoBooster;
        private string _lastCleanedDay = @"--";
        /// <summary>
        /// Filled once by InitializeButtons; NONE and ShowScanBtn map to the same MenuItem
        /// instance, and a second Add of any key would throw.
        /// </summary>
        private Dictionary<ServiceOperator, MenuItem> _cleanerActionTable = new Dictionary<ServiceOperator, MenuItem>();
        private LauncherTutorialMainViewModel _tutorialVM;

        public MenuItem GotoCleaner { get { return _gotoCleaner; } set { this.SetProperty(ref _gotoCleaner, value); } }
        public MenuItem GotoCleaner2 { get { return _gotoCleaner2; } set { this.SetProperty(ref _gotoCleaner2, value); } }
        public MenuItem GotoBooster { get { return _gotoBooster; } set { this.SetProperty(ref _gotoBooster, value); } }
        public LauncherTutorialMainViewModel TutorialVM { get { return _tutorialVM; } set { this.SetProperty(ref _tutorialVM, value); } }

        public string LastCleanedDay
        {
            get { return _lastCleanedDay; }
            set { SetProperty(ref _lastCleanedDay, value); }
        }

        private bool _isBoostAllEnabled;
        public bool IsBoostAllEnabled
        {
            get { return _isBoostAllEnabled; }
            // Persists only when the new value differs from the stored one (missing setting reads
            // as false), so loading the stored value through SetIsBoostAllEnabled never writes it
            // back.
            set
            {
                SetProperty(ref _isBoostAllEnabled, value);

                bool isPersistEnabled = false;
                _omenCommandCenterRegistry.TryGetValueFromSettings<bool>(@"BoostAll", out isPersistEnabled, false);

                if (value != isPersistEnabled)
                {
                    _omenCommandCenterRegistry.TrySetValueToSettings<bool>(@"BoostAll", _isBoostAllEnabled);
                }
            }
        }

        private DelegateCommand<string> _gotoPageClickCommand;
        private DelegateCommand<string> _gotoCleanerPageClickCommand;
        private DelegateCommand _boostAllToggleClickedCommand;
        private readonly IOmenCommandCenterRegistry _omenCommandCenterRegistry;

        /// <summary>
        /// Commands are created on first read, which lets InitializeButtons hand them to the menu
        /// items during construction.
        /// </summary>
        public DelegateCommand<string> GotoPageClickCommand => _gotoPageClickCommand ?? (_gotoPageClickCommand = new DelegateCommand<string>(GotoPagesClick));

        public DelegateCommand<string> GotoCleanerPageClickCommand => _gotoCleanerPageClickCommand ?? (_gotoCleanerPageClickCommand = new DelegateCommand<string>(GotoCleanerPageClick));

        public DelegateCommand BoostAllToggleClickedCommand => _boostAllToggleClickedCommand ?? (_boostAllToggleClickedCommand = new DelegateCommand(BoostAllToggleClicked));

        public LauncherControlViewModel(ISystemOptimizerModel model, IRegionManager regionManager)
        {
            _model = model;
            _regionManager = regionManager;
            _omenCommandCenterRegistry = new OmenCommandCenterRegistry();
            // Must run before the subscription below: SyncCleanerStatus dereferences GotoCleaner2,
            // which is null until InitializeButtons sets it.
            InitializeButtons();
            TutorialVM = new LauncherTutorialMainViewModel();


            OmenPubSubEventBase<SystemOptimizerEvent<ServiceOperator>, ServiceOperator>.Instance.Subscribe(SyncCleanerStatus);
        }


        /// <summary>
        /// Runs for every published operator. Keys found in the table replace the cleaner button
        /// and the remembered status; any other operator, such as GoClean, changes neither.
        /// </summary>
        private void SyncCleanerStatus(ServiceOperator obj)
        {
            switch (obj)
            {
                case ServiceOperator.NONE:
                case ServiceOperator.ShowScanBtn:
                case ServiceOperator.GoScanLoading:
                case ServiceOperator.ShowCleanBtn:
                case ServiceOperator.GoCleanLoading:
                case ServiceOperator.GoCleanResult:
                // CleanCompleted has no key in _cleanerActionTable, so receiving it leaves the
                // button and the remembered status as they are.
                case ServiceOperator.CleanCompleted:
                    {
                        if (_cleanerActionTable.TryGetValue(obj, out MenuItem cleanerItem))
                        {
                            GotoCleaner = cleanerItem;
                            _cleanerStatus = obj;
                        }
                        break;
                    }
            }
            // Evaluated for every operator, so GotoCleaner2 is shown only while the state is
            // ShowCleanBtn and hidden by any later event.
            GotoCleaner2.MenuVisibility = obj == ServiceOperator.ShowCleanBtn;
        }

        private void InitializeButtons()
        {
            // GotoBooster and GotoCleaner2 use GotoPageClickCommand, which navigates without
            // publishing a cleaner operator.
            GotoBooster = new MenuItem()
            {
                MenuName = Properties.Resources.Text_Configure_UpperCase,
                MenuDescription = string.Format(Properties.Resources.Text_Launcher_Begin_Booster, Properties.Resources.Text_Booster_UpperCase),
                MenuCommand = GotoPageClickCommand,
                MenuData = @"GameBoosterControl"
            };
            GotoCleaner2 = new MenuItem()
            {
                MenuName = Properties.Resources.Text_ChooseWhatToClean_UpperCase,
                MenuDescription = string.Format(Properties.Resources.Text_Launcher_Begin_Booster, Properties.Resources.Text_Booster_UpperCase),
                MenuCommand = GotoPageClickCommand,
                MenuData = @"SystemCleanerControl",
                MenuVisibility = false
            };

            MenuItem firsetOne = GetGoToCleanerMenuSequence(Properties.Resources.Text_ScanNow_UpperCase);
            MenuItem scanning = GetGoToCleanerMenuSequence(Properties.Resources.Text_Scanning_UpperCase);
            MenuItem cleanNow = GetGoToCleanerMenuSequence(Properties.Resources.Text_CleanNow_UpperCase);
            MenuItem cleaning = GetGoToCleanerMenuSequence(Properties.Resources.Text_Cleaning_UpperCase);
            MenuItem seeReport = GetGoToCleanerMenuSequence(Properties.Resources.Text_SeeReport_UpperCase);


            _cleanerActionTable.Add(ServiceOperator.NONE, firsetOne);
            _cleanerActionTable.Add(ServiceOperator.ShowScanBtn, firsetOne);
            _cleanerActionTable.Add(ServiceOperator.GoScanLoading, scanning);
            _cleanerActionTable.Add(ServiceOperator.ShowCleanBtn, cleanNow);
            _cleanerActionTable.Add(ServiceOperator.GoCleanLoading, cleaning);
            _cleanerActionTable.Add(ServiceOperator.GoCleanResult, seeReport);

            // Picks the item for the initial ShowScanBtn status, the same instance stored for
            // NONE.
            GotoCleaner = _cleanerActionTable[_cleanerStatus];
        }


        /// <summary>
        /// Every cleaner-state item shares the same description, command and MenuData, so a click
        /// always passes "SystemCleanerControl" and only the label differs between states.
        /// </summary>
        private MenuItem GetGoToCleanerMenuSequence(string showString)
        {
            return new MenuItem()
            {
                MenuName = showString,
                MenuDescription = Properties.Resources.Text_Launcher_Begin_Cleaner,
                MenuCommand = GotoCleanerPageClickCommand,
                MenuData = @"SystemCleanerControl"
            };
        }

        /// <summary>
        /// A fixed en-US culture keeps the text format independent of the user's regional settings;
        /// a null result restores the same "--" placeholder the field starts with.
        /// </summary>
        public void SetLastCleanTime()
        {
            DateTime? cleanedDt = _model.GetLastCleanTime();
            if (null != cleanedDt)
            {
                LastCleanedDay = cleanedDt.Value.ToString(new CultureInfo("en-US"));
            }
            else
            {
                LastCleanedDay = @"--";
            }
        }

        /// <summary>
        /// Records the target view, then publishes a navigation event whose first argument is
        /// always "GameBoosterControl" and whose second is the requested view.
        /// </summary>
        private void GotoPagesClick(string obj)
        {
            ShareDataControllerModel.Instance.SetVisitView(obj);
            FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs(@"GameBoosterControl", obj));
        }

        /// <summary>
        /// Chooses what to publish from the remembered status: NONE or ShowScanBtn publishes
        /// ShowScanBtn, ShowCleanBtn publishes GoClean, GoCleanResult republishes itself, and
        /// GoScanLoading or GoCleanLoading publish nothing. In every case navigation follows.
        /// Because this instance is also a subscriber, what it publishes comes back through
        /// SyncCleanerStatus; GoClean has no table entry, so the button stays as it was.
        /// </summary>
        private void GotoCleanerPageClick(string obj)
        {
            switch (_cleanerStatus)
            {
                case ServiceOperator.NONE:
                case ServiceOperator.ShowScanBtn:
                    {
                        OmenPubSubEventBase<SystemOptimizerEvent<ServiceOperator>, ServiceOperator>.Instance.Publish(ServiceOperator.ShowScanBtn);
                        break;
                    }
                case ServiceOperator.ShowCleanBtn:
                    {
                        OmenPubSubEventBase<SystemOptimizerEvent<ServiceOperator>, ServiceOperator>.Instance.Publish(ServiceOperator.GoClean);
                        break;
                    }
                case ServiceOperator.GoCleanResult:
                    {
                        OmenPubSubEventBase<SystemOptimizerEvent<ServiceOperator>, ServiceOperator>.Instance.Publish(ServiceOperator.GoCleanResult);
                        break;
                    }
            }

            GotoPagesClick(obj);
        }

        [ExcludeFromCodeCoverage]
        private void BoostAllToggleClicked()
        {
            try
            {
                string sessionId = Guid.NewGuid().ToString();
                Core.Analytics.Analytics.SetCustomDimension(sessionId, 19, @"Optimizer");
                Core.Analytics.Analytics.TrackEvent(sessionId, @"Optimizer", IsBoostAllEnabled ? @"BoosterAllEnabled" : @"BoosterAllDisabled", @"NA");
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($@"BoostAllToggleClicked, ex: {ex.Message}");
            }
        }

        private void SetIsBoostAllEnabled()
        {
            bool isBoostAllEnabled = false;
            _omenCommandCenterRegistry.TryGetValueFromSettings<bool>(@"BoostAll", out isBoostAllEnabled, false);
            // Going through the property raises change notification for the binding; the setter's
            // comparison skips the redundant write.
            IsBoostAllEnabled = isBoostAllEnabled;
        }

        [ExcludeFromCodeCoverage]
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            //set sub menu visibility
            Mediator.EventAggregator.GetEvent<SubMenuVisibilityChangeEvent>().Publish(Visibility.Hidden);
            SetIsBoostAllEnabled();
            SetLastCleanTime();

            //Utilize the omenCommandCenter:// to route page after launching application
            bool isOmenCommandCenterScan = (bool)Application.Current.Properties[@"omencommandcenter:systemcleanerscan"];
            bool isOmenCommandCenterClean = (bool)Application.Current.Properties[@"omencommandcenter:systemcleanerclean"];
            if (isOmenCommandCenterScan)
            {
                // If both flags are set, the clean branch runs second, so GoCleanResult is the
                // state left behind.
                SyncCleanerStatus(ServiceOperator.ShowCleanBtn);
            }
            if (isOmenCommandCenterClean)
            {
                SyncCleanerStatus(ServiceOperator.GoCleanResult);
            }

            // A launch for scan or clean goes straight to the cleaner page; only an ordinary visit
            // records the page-view analytics event.
            if (isOmenCommandCenterScan || isOmenCommandCenterClean)
            {
                GotoPagesClick(@"SystemCleanerControl");
            }
            else
            {
                try
                {
                    string sessionId = Guid.NewGuid().ToString();
                    Core.Analytics.Analytics.SetCustomDimension(sessionId, 19, @"Optimizer");
                    Core.Analytics.Analytics.TrackView(sessionId, @"/LauncherOptimizer");
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($@"LauncherControlViewModel OnNavigatedTo, ex: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Returning true makes navigation reuse this existing instance rather than create a new
        /// view model.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            //set sub menu visibility
            Mediator.EventAggregator.GetEvent<SubMenuVisibilityChangeEvent>().Publish(Visibility.Visible);
            
        }
    }
}

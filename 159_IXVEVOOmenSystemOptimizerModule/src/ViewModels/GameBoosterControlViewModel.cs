/*
 * Drives a game-booster page. It keeps four category list view models (system, processes, basic
 * services and advanced services) and switches which one is shown. A boost or restore click
 * becomes a pipe command sent through the model. Replies arrive as messages on a subscribed event,
 * and ReceiveMsg maps progress values and status reports onto the shared STATUS field, the swap
 * between the boost and restore buttons, the busy mask and the refresh buttons. Selection changes
 * in any page flow back through one shared command that recounts selections across all categories
 * and rewrites the per-category and total counters.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.SystemOptimizerModule.Events;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using IXVEVO.Omen.SystemOptimizerModule.ViewModels.GameBoosterSubViewModel;
using IXVEVO.Omen.SystemOptimizerModule.ViewModels.Tutorials;
using log4net.Core;
using Newtonsoft.Json;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Windows;
using SystemCleanerLib;
using System.Globalization;
using GameBoosterLib;
using Utilities = IXVEVO.Omen.Core.Common.Utilities.StringUtilities;

using log4net;
namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels
{
    /// <summary>
    /// View model behind the booster page. It takes part in Prism navigation through
    /// INavigationAware and tracks whether its view is active through IActiveAware, so the
    /// profile-change subscription follows the view's active state.
    /// </summary>
    public sealed class GameBoosterControlViewModel : BindableBase, INavigationAware, IActiveAware
    {
        #region - Member Variables -

        private Models.ISystemOptimizerModel _model;
        private Prism.Regions.IRegionManager _regionManager;

        /// <summary>
        /// Last booster state reported to ReceiveMsg: GO_BOOST after a finished boost, RESTORE
        /// after a finished restore, PROGRESS while a change runs. It decides whether refresh is
        /// enabled and which description text the counters use.
        /// </summary>
        private SystemOptimizer.ServiceOperator STATUS { get; set; }

        /// <summary>
        /// Category whose page is currently in DataVM. Refresh handlers compare against it to
        /// decide whether the visible page must be swapped for its rebuilt instance.
        /// </summary>
        private GameBoosterCategory _activeCategory;
        private readonly IOmenCommandCenterSettingsProvider _omenCommandCenterRegistry;
        /// <summary>
        /// Menu item per category, filled by InitModeMenuCollection. UpdateCategorySelectionString
        /// writes the selected/total suffix into these items, so this dictionary must be filled
        /// before any page is initialized.
        /// </summary>
        private Dictionary<GameBoosterCategory, MenuItem> CategoryMenuCollection = new Dictionary<GameBoosterCategory, MenuItem>();
        /// <summary>
        /// One list view model per category. Refresh paths remove entries and re-add fresh
        /// instances, so other code must look pages up here each time rather than hold on to a
        /// reference.
        /// </summary>
        private Dictionary<GameBoosterCategory, GameBoosterListViewModel> _gameBoosterDataDictionary = new Dictionary<GameBoosterCategory, GameBoosterListViewModel>();
        private MenuItem _systemItem;
        private MenuItem _processItem;
        private MenuItem _basicServiceItem;
        private MenuItem _advancedServiceItem;

        private bool _resetDefaultEnable = true;
        private bool _refreshEnable = true;
        private bool _refreshVisible = true;

        private DelegateCommand<string> _categoryMenuClickCommand;
        private DelegateCommand<string> _actionClickCommand;
        private DelegateCommand<string> _resetToDefaultClickCommand;
        private DelegateCommand<string> _refreshClickCommand;
        private DelegateCommand<string> _listItemChangeCommand;
        private DelegateCommand<string> _gotoMyGmesCommand;
        /// <summary>
        /// Holds the two action buttons, built once. Btn_Boost_Restore always points at one of
        /// them, and UpdateUIStatus swaps which one is exposed.
        /// </summary>
        private Dictionary<SystemOptimizer.ServiceOperator, MenuItem> _btnActionDictionary = new Dictionary<SystemOptimizer.ServiceOperator, MenuItem>();

        private GameBoosterListViewModel _dataVM;
        private BoosterDegreeControlViewModel _boosterDegreeVM;
        private MemoryControlViewModel _memoryInfoVM;
        private MenuItem _btn_Boost_Restore;
        private MenuItem _btn_GoToMyGames;
        private CheckBoxControlViewModel _showNotificationVM;
        private CheckBoxControlViewModel _autoSwitchProfileVM;
        private Visibility _loaderVisibility = Visibility.Collapsed;
        private bool _boostingMaskFlag = false;
        /// <summary>
        /// Set while progress messages arrive and cleared at 0 or 100. While it is set,
        /// GET_BOOSTER_STATUS still stores the new STATUS but leaves the buttons and the gauge
        /// alone.
        /// </summary>
        private bool InProgress;

        private BoosterTutorialMainViewModel _tutorialVM;

        private Dictionary<GameBoosterCategory, string> CategoryStringTable = new Dictionary<GameBoosterCategory, string>()
        {
            { GameBoosterCategory.SYSTEM, Properties.Resources.Text_System_new },
            { GameBoosterCategory.PROCESSES, Properties.Resources.Text_Processes_new },
            { GameBoosterCategory.BASIC_WINDOWS_SERVICES, Properties.Resources.Text_Basic_Windows_Services_new},
            { GameBoosterCategory.ADVANCED_SERVICES, Properties.Resources.Text_Advanced_Services_new}
        };
        #endregion

        #region - Properties -
        public MenuItem SystemItem
        {
            get { return _systemItem; }
            set { SetProperty(ref _systemItem, value); }
        }

        public MenuItem ProcessItem
        {
            get { return _processItem; }
            set { SetProperty(ref _processItem, value); }
        }

        public MenuItem BasicServiceItem
        {
            get { return _basicServiceItem; }
            set { SetProperty(ref _basicServiceItem, value); }
        }

        public MenuItem AdvancedServiceItem
        {
            get { return _advancedServiceItem; }
            set { SetProperty(ref _advancedServiceItem, value); }
        }

        /// <summary>
        ///  Gets the switch category command.
        /// </summary>
        /// <value>
        /// The switch category command.
        /// </value>
        public DelegateCommand<string> CategoryMenuClickCommand
        {
            // Each command is created on first read and reused afterwards, so every menu item or
            // page that reads the getter shares one instance.
            get { return _categoryMenuClickCommand ?? (_categoryMenuClickCommand = new DelegateCommand<string>(CategoryMenuClick)); }
        }

        public DelegateCommand<string> ActionCommand
        {
            get { return _actionClickCommand ?? (_actionClickCommand = new DelegateCommand<string>(ActionClick)); }
        }

        public DelegateCommand<string> ResetToDefaultClickCommand
        {
            get { return _resetToDefaultClickCommand ?? (_resetToDefaultClickCommand = new DelegateCommand<string>(ResetToDefaultClick)); }
        }

        public DelegateCommand<string> RefreshClickCommand
        {
            get { return _refreshClickCommand ?? (_refreshClickCommand = new DelegateCommand<string>(RefreshClick)); }
        }

        public DelegateCommand<string> ListItemChangeCommand
        {
            get { return _listItemChangeCommand ?? (_listItemChangeCommand = new DelegateCommand<string>(ListItemSelectChange)); }
        }

        public DelegateCommand<string> GotoMyGmesCommand
        {
            get { return _gotoMyGmesCommand ?? (_gotoMyGmesCommand = new DelegateCommand<string>(GoToMyGamesClick)); }
        }

        public GameBoosterListViewModel DataVM
        {
            get
            {
                return _dataVM;
            }
            set
            {
                SetProperty(ref _dataVM, value);
            }
        }

        public BoosterDegreeControlViewModel BoosterDegreeVM
        {
            get { return _boosterDegreeVM; }
            set { SetProperty(ref _boosterDegreeVM, value); }
        }

        public MemoryControlViewModel MemoryInfoVM
        {
            get { return _memoryInfoVM; }
            set { SetProperty(ref _memoryInfoVM, value); }
        }

        public MenuItem Btn_Boost_Restore
        {
            get { return _btn_Boost_Restore; }
            set { SetProperty(ref _btn_Boost_Restore, value); }
        }

        public MenuItem Btn_GoToMyGames 
        {
            get { return _btn_GoToMyGames; }
            set { SetProperty(ref _btn_GoToMyGames, value); }
        }

        public CheckBoxControlViewModel ShowNotificationVM
        {
            get { return _showNotificationVM; }
            set { SetProperty(ref _showNotificationVM, value); }
        }

        public CheckBoxControlViewModel AutoSwitchProfileVM
        {
            get { return _autoSwitchProfileVM; }
            set { SetProperty(ref _autoSwitchProfileVM, value); }
        }

        public bool ResetDefaultEnable
        {
            get { return _resetDefaultEnable; }
            set { SetProperty(ref _resetDefaultEnable, value); }
        }

        public bool RefreshEnable
        {
            get { return _refreshEnable; }
            set { SetProperty(ref _refreshEnable, value); }
        }

        public bool RefreshVisible
        {
            get { return _refreshVisible; }
            set { SetProperty(ref _refreshVisible, value); }
        }

        public bool BoostingMaskFlag
        {
            get { return _boostingMaskFlag; }
            set { SetProperty(ref _boostingMaskFlag, value); }
        }

        public BoosterTutorialMainViewModel TutorialVM
        {
            get { return _tutorialVM; }
            set { SetProperty(ref _tutorialVM, value); }
        }

        public Visibility LoaderVisibility
        {
            get
            {
                return _loaderVisibility;
            }

            set
            {
                SetProperty(ref _loaderVisibility, value);
            }
        }

        /// <summary>
        /// Sum of selected items across all categories. ListItemSelectChange recomputes it, and it
        /// is shown as the middle counter string.
        /// </summary>
        private int BoostingItemSelectCount = 0;
        private string _toBeOptimizedCountString1;
        private string _toBeOptimizedCountString2;
        private string _toBeOptimizedCountString3;
        
        /// <summary>
        /// The three counter strings hold the text before the count, the count itself and the text
        /// after it, split out of a resource text by ToBeOptimizeString.
        /// </summary>
        public string ToBeOptimizedCountString1
        {
            get { return _toBeOptimizedCountString1; }
            set { SetProperty(ref _toBeOptimizedCountString1, value); }
        }

        public string ToBeOptimizedCountString2
        {
            get { return _toBeOptimizedCountString2; }
            set { SetProperty(ref _toBeOptimizedCountString2, value); }
        }

        public string ToBeOptimizedCountString3
        {
            get { return _toBeOptimizedCountString3; }
            set { SetProperty(ref _toBeOptimizedCountString3, value); }
        }
        #endregion

        #region - Constructors -
        /// <summary>
        /// Order matters here. Menus and action buttons must exist before InitializePages, because
        /// it writes counts into the menu items. Btn_Boost_Restore must also be set before the
        /// ready check below disables it.
        /// </summary>
        public GameBoosterControlViewModel(Models.ISystemOptimizerModel model, Prism.Regions.IRegionManager regionManager)
        {
            _model = model;
            _regionManager = regionManager;

            BoosterDegreeVM = new BoosterDegreeControlViewModel();
            MemoryInfoVM = new MemoryControlViewModel();
            InitModeMenuCollection();
            InitializeActionButtons();
            InitializePages();
            InitializeComponentVMs();
            InitializeEvent();

            // Selects SYSTEM as the starting page. DataVM is still null at this point, so
            // CategoryMenuClick skips its analytics view call.
            CategoryMenuCollection[GameBoosterCategory.SYSTEM].MenuChecked = true;
            CategoryMenuClick(GameBoosterCategory.SYSTEM.ToString());
            // Hooked after setup, so the first activation subscribes to profile changes.
            IsActiveChanged += OnActiveChanged;

            _omenCommandCenterRegistry = new OmenCommandCenterSettingsProvider(new WindowsRegistryService());

            TutorialVM = new BoosterTutorialMainViewModel();
            // Registers a callback under this class's name that restarts the tutorial flow when
            // invoked.
            ShareDataControllerModel.Instance.RegisterTutorialPage(this.GetType().Name, () => { TutorialVM.StartTutorialFlow(); });

            // If the model reports it is not ready yet, the action button stays disabled and the
            // loader stays visible until BgReadyCallback re-enables the button and hides the
            // loader.
            if (!_model.GetBgReady(BgReadyCallback))
            {
                Btn_Boost_Restore.MenuEnabled = false;
                LoaderVisibility = Visibility.Visible;
            }
        }
        #endregion

        #region - Private Functions -
        /// <summary>
        /// Builds the four category pages, wires each to the shared selection command, and
        /// initializes any page not yet initialized.
        /// </summary>
        private void InitializePages()
        {
            SystemControlViewModel systemVM = new SystemControlViewModel(_model);
            ProcessControlViewModel processVM = new ProcessControlViewModel(_model);
            BasicWindowsServiceControlViewModel basicServiceVM = new BasicWindowsServiceControlViewModel(_model);
            AdvancedServiceControlViewModel advancedServiceVM = new AdvancedServiceControlViewModel(_model);

            // All four pages share one command, so a selection change in any page triggers a full
            // recount in ListItemSelectChange.
            systemVM.ItemSelectChangeCallback = ListItemChangeCommand;
            processVM.ItemSelectChangeCallback = ListItemChangeCommand;
            basicServiceVM.ItemSelectChangeCallback = ListItemChangeCommand;
            advancedServiceVM.ItemSelectChangeCallback = ListItemChangeCommand;

            _gameBoosterDataDictionary.Add(GameBoosterCategory.SYSTEM, systemVM);
            _gameBoosterDataDictionary.Add(GameBoosterCategory.PROCESSES, processVM);
            _gameBoosterDataDictionary.Add(GameBoosterCategory.BASIC_WINDOWS_SERVICES, basicServiceVM);
            _gameBoosterDataDictionary.Add(GameBoosterCategory.ADVANCED_SERVICES, advancedServiceVM);

            foreach (var item in _gameBoosterDataDictionary.Values)
            {
                if (!item.Initialized)
                {
                    item.InitializeData();
                    // Each page's count is written right after its data loads, so the menu suffix
                    // shows the initial selection.
                    UpdateCategorySelectionString(item._thisCategory);
                }
            }
        }

        #region IActiveAware
        private bool _isActive;
        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        public event EventHandler IsActiveChanged;

        /// <summary>
        /// Profile-change notifications are only wanted while the view is active. Each activation
        /// subscribes the handler and each deactivation unsubscribes the same handler.
        /// </summary>
        private void OnActiveChanged(object sender, EventArgs e)
        {
            if (this.IsActive == true)
            {
                //subscribe to profile change
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                //Unsubscribe to profile change
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        /// <summary>
        /// Reloads profile-dependent settings in every page that is already initialized. Pages not
        /// yet initialized are skipped.
        /// </summary>
        private void OnProfileChanged()
        {
            foreach (var item in _gameBoosterDataDictionary.Values)
            {
                if (item.Initialized)
                {
                    item.ReloadProfileSettings();
                }
            }
        }
        #endregion
        /// <summary>
        /// Creates the two checkboxes with their state seeded from the model, and the button that
        /// requests the game list. Toggling a checkbox writes the new value straight back to the
        /// model.
        /// </summary>
        private void InitializeComponentVMs()
        {
            ShowNotificationVM = new CheckBoxControlViewModel(Properties.Resources.Text_Boost_Show_Notifications, ShowNotifyStatusChange, string.Empty);
            ShowNotificationVM.SetCheckedValue(_model.GetBoostingNotificationOnOff());

            AutoSwitchProfileVM = new CheckBoxControlViewModel(Properties.Resources.Text_Auto_Switch_Profile, AutoSwitchProfileStatusChange, string.Empty);
            AutoSwitchProfileVM.SetCheckedValue(_model.GetAutoSwitchProfileOnOff());

            Btn_GoToMyGames = new MenuItem()
            {
                MenuName = Properties.Resources.Text_Booster_Go_To_My_Games,
                MenuData = Properties.Resources.Text_Booster_Go_To_My_Games,
                MenuCommand = GotoMyGmesCommand,
                MenuEnabled = true
            };
        }

        /// <summary>
        /// Builds the boost and restore buttons. The boost button is exposed first, and
        /// UpdateUIStatus swaps between the two later.
        /// </summary>
        private void InitializeActionButtons()
        {
            _btnActionDictionary.Add(SystemOptimizer.ServiceOperator.GO_BOOST, GetActionMenu(Properties.Resources.Text_Boost_Now_UpperCase2, SystemOptimizer.ServiceOperator.GO_BOOST));
            _btnActionDictionary.Add(SystemOptimizer.ServiceOperator.RESTORE, GetActionMenu(Properties.Resources.Text_Restore_UpperCase, SystemOptimizer.ServiceOperator.RESTORE));

            Btn_Boost_Restore = _btnActionDictionary[SystemOptimizer.ServiceOperator.GO_BOOST];
        }

        /// <summary>
        /// Each action button carries its operator name in MenuData, and ActionClick parses that
        /// name back to the enum.
        /// </summary>
        private MenuItem GetActionMenu(string name, SystemOptimizer.ServiceOperator action)
        {
            return new MenuItem()
            {
                MenuName = name,
                MenuCommand = ActionCommand,
                MenuData = action.ToString(),
                MenuEnabled = true
            };
        }
        /// <summary>
        /// Rebuilds the category dictionary and creates one menu item per category. Each item
        /// carries its enum name as MenuData so that CategoryMenuClick can parse it.
        /// </summary>
        private void InitModeMenuCollection()
        {
            CategoryMenuCollection = new Dictionary<GameBoosterCategory, MenuItem>();

            SystemItem = GetCategoryMenu(Properties.Resources.Text_System, GameBoosterCategory.SYSTEM, "pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_system_check.png", "pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_system_uncheck.png");
            ProcessItem = GetCategoryMenu(Properties.Resources.Text_Processes, GameBoosterCategory.PROCESSES, "pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_process_check.png", "pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_process_uncheck.png");
            BasicServiceItem = GetCategoryMenu(Properties.Resources.Text_Basic_Windows_Services, GameBoosterCategory.BASIC_WINDOWS_SERVICES, "pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_basicservice_check.png", "pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_basicservice_uncheck.png");
            AdvancedServiceItem = GetCategoryMenu(Properties.Resources.Text_Advanced_Services, GameBoosterCategory.ADVANCED_SERVICES, "pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_advncedservice_check.png", "pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_booster_advncedservice_uncheck.png");

            CategoryMenuCollection.Add(GameBoosterCategory.SYSTEM, SystemItem);
            CategoryMenuCollection.Add(GameBoosterCategory.PROCESSES, ProcessItem);
            CategoryMenuCollection.Add(GameBoosterCategory.BASIC_WINDOWS_SERVICES, BasicServiceItem);
            CategoryMenuCollection.Add(GameBoosterCategory.ADVANCED_SERVICES, AdvancedServiceItem);
        }

        /// <summary>
        /// Every category item shares one group name and the same click command. MenuImage holds
        /// the unchecked icon and MenuImagePressed the checked one.
        /// </summary>
        private MenuItem GetCategoryMenu(string name, GameBoosterCategory category, string checkedImg, string uncheckImg)
        {
            return new MenuItem()
            {
                MenuName = name,
                MenuCommand = CategoryMenuClickCommand,
                MenuData = category.ToString(),
                MenuGroupName = "BameBoosterCategory",
                MenuImage = uncheckImg,
                MenuImagePressed = checkedImg
            };
        }

        /// <summary>
        /// Publishes a navigation request event naming the game launcher control as its target.
        /// </summary>
        private void GoToMyGamesClick(string obj)
        {
            OmenPubSubEventBase<FeatureInitiatedNavigationEvent, FeatureInitiatedNavigationEventArgs>.Instance.Publish(new FeatureInitiatedNavigationEventArgs("GameLauncherControl", "GameLauncherControl"));
        }

        /// <summary>
        /// Parses the category from MenuData. Enum.Parse throws on a name that is not a
        /// GameBoosterCategory member. A valid category that has no page in the dictionary leaves
        /// DataVM unchanged.
        /// </summary>
        private void CategoryMenuClick(string obj)
        {
            GameBoosterCategory category = (GameBoosterCategory)Enum.Parse(typeof(GameBoosterCategory), obj);

            // Not include initial loading
            if (DataVM != null)
            {
                SendGATrackView(category);
            }

            if (_gameBoosterDataDictionary.ContainsKey(category))
            {
                DataVM = _gameBoosterDataDictionary[category];
                _activeCategory = category;
            }
            UpdateRefreshButtonStatus();
        }

        /// <summary>
        /// Refresh is enabled only while STATUS is RESTORE or COLLECT_SYS_INIT_CACHE, so it stays
        /// disabled while boosted or mid-progress. It is hidden on the SYSTEM page, which
        /// RefreshClick never rebuilds.
        /// </summary>
        private void UpdateRefreshButtonStatus()
        {
            if((STATUS == SystemOptimizer.ServiceOperator.RESTORE) || (STATUS == SystemOptimizer.ServiceOperator.COLLECT_SYS_INIT_CACHE))
            {
                RefreshEnable = true;
            }
            else
            {
                RefreshEnable = false;
            }

            if(_activeCategory != GameBoosterCategory.SYSTEM)
            {
                RefreshVisible = true;
            }
            else
            {
                RefreshVisible = false;
            }
        }


        /// <summary>
        /// Dispatches the parsed operator to BoostNow or Restore. Any other operator is logged and
        /// otherwise ignored.
        /// </summary>
        private void ActionClick(string obj)
        {
            var status = (SystemOptimizer.ServiceOperator)Enum.Parse(typeof(SystemOptimizer.ServiceOperator), obj);
            this.LogInfo("GameBoosterControlViewModel: ActionClick " + status);
            switch (status)
            {
                case SystemOptimizer.ServiceOperator.GO_BOOST:
                    BoostNow();
                    break;
                case SystemOptimizer.ServiceOperator.RESTORE:
                    Restore();
                    break;
            }
        }

        private void ShowNotifyStatusChange(bool status, string menudata)
        {
            _model.SetBoostingNotificationOnOff(status);
        }

        private void AutoSwitchProfileStatusChange(bool status, string menudata)
        {
            _model.SetAutoSwitchProfileOnOff(status);
        }

        /// <summary>
        /// Maps a state onto the UI. GO_BOOST exposes the restore button and the busy mask. RESTORE
        /// exposes the boost button and re-enables reset. PROGRESS keeps the current button but
        /// disables it. Passing buttonEnable as false lets a caller apply a swapped button in the
        /// disabled state, as ReceiveMsg does.
        /// </summary>
        private void UpdateUIStatus(SystemOptimizer.ServiceOperator status, bool buttonEnable = true)
        {
            switch (status)
            {
                case SystemOptimizer.ServiceOperator.GO_BOOST:
                    // After a boost, the shared button slot exposes the restore button. The
                    // RESTORE case below does the reverse.
                    Btn_Boost_Restore = _btnActionDictionary[SystemOptimizer.ServiceOperator.RESTORE];
                    Btn_Boost_Restore.MenuEnabled = buttonEnable;
                    BoostingMaskFlag = true;
                    ResetDefaultEnable = false;
                    ToBeOptimizeString(Properties.Resources.Text_Boost_Description_Boosting, BoostingItemSelectCount);
                    break;
                case SystemOptimizer.ServiceOperator.RESTORE:
                    Btn_Boost_Restore = _btnActionDictionary[SystemOptimizer.ServiceOperator.GO_BOOST];
                    Btn_Boost_Restore.MenuEnabled = buttonEnable;
                    BoostingMaskFlag = false;
                    ResetDefaultEnable = true;
                    ToBeOptimizeString(Properties.Resources.Text_Boost_Description, BoostingItemSelectCount);
                    break;
                case SystemOptimizer.ServiceOperator.PROGRESS:
                    Btn_Boost_Restore.MenuEnabled = false;
                    BoostingMaskFlag = true;
                    ResetDefaultEnable = false;
                    break;
            }
            UpdateRefreshButtonStatus();
        }

        /// <summary>
        /// Splits a resource text at its {0} placeholder. For "Boost {0} items" with count 6, the
        /// first string becomes "Boost ", the third becomes " items" and the second becomes "6".
        /// Without a placeholder, the outer strings keep their previous values. Any text after a
        /// second placeholder is not used.
        /// </summary>
        private void ToBeOptimizeString(string str, int count)
        {

            string[] str1 = str.Split(new string[] { "{0}" }, StringSplitOptions.None);
            if(str1.Length > 1)
            {
                ToBeOptimizedCountString1 = str1[0];
                ToBeOptimizedCountString3 = str1[1];
            }
            // When the current culture name contains "ar", the count is converted to Eastern
            // Arabic digits; otherwise plain ToString() is used.
            ToBeOptimizedCountString2 = CultureInfo.CurrentCulture.Name.Contains("ar") ? Utilities.ConvertToEasternArabicNumerals(count.ToString()) : count.ToString();
        }

        /// <summary>
        /// Writes the selected/total suffix into the category's menu item. With 3 of 10 items
        /// selected, the suffix becomes "  (3/10)".
        /// </summary>
        private void UpdateCategorySelectionString(GameBoosterCategory category)
        {
            var categoryString = CategoryStringTable[category];
            var categoryVM = _gameBoosterDataDictionary[category];

            var total = categoryVM.ListData.Count;
            var selected = categoryVM.SelectCount;

            var totalStr = CultureInfo.CurrentCulture.Name.Contains("ar") ? Utilities.ConvertToEasternArabicNumerals(total.ToString()) : total.ToString();
            var selectStr = CultureInfo.CurrentCulture.Name.Contains("ar") ? Utilities.ConvertToEasternArabicNumerals(selected.ToString()) : selected.ToString();
                
            CategoryMenuCollection[category].MenuDescription = "  (" + selectStr + "/" + totalStr + ")";
        }

        /// <summary>
        /// Runs on any page's selection change. It recounts across all four pages, for example 2 +
        /// 3 + 0 + 1 = 6, refreshes every menu suffix, and uses the boosting text only when STATUS
        /// is GO_BOOST.
        /// </summary>
        private void ListItemSelectChange(string obj)
        { 
            BoostingItemSelectCount = 0;
            foreach (var item in _gameBoosterDataDictionary.Values)
            {
                BoostingItemSelectCount += item.SelectCount;
                UpdateCategorySelectionString(item._thisCategory);
            }

            if(STATUS == SystemOptimizer.ServiceOperator.GO_BOOST)
            {
                ToBeOptimizeString(Properties.Resources.Text_Boost_Description_Boosting, BoostingItemSelectCount);
            }
            else
            {
                ToBeOptimizeString(Properties.Resources.Text_Boost_Description, BoostingItemSelectCount);
            }
        }

        /// <summary>
        /// Sends the boost command and records an analytics event. The UI is not changed here; it
        /// follows the messages handled in ReceiveMsg.
        /// </summary>
        private void BoostNow()
        {
            SendPipeToBG(SystemOptimizer.ServiceOperator.GO_BOOST);
            AnalyticsBoostNowClick();
        }

        /// <summary>
        /// A failure to send is logged and not rethrown.
        /// </summary>
        private void Restore()
        {
            try
            {
                SendPipeToBG(SystemOptimizer.ServiceOperator.RESTORE);
            }
            catch (Exception ex)
            {
                this.LogError("Booster: Boost now exception " + ex.ToString());
            }
        }

        /// <summary>
        /// Asks every page to reload its default settings.
        /// </summary>
        private void ResetToDefaultClick(string obj)
        {
            foreach (var item in _gameBoosterDataDictionary.Values)
            {
                item.ReloadDefaultSettings();
            }
        }

        /// <summary>
        /// Rebuilds the three non-system pages with fresh view models. SYSTEM is rebuilt only on a
        /// REFRESH_BOOSTER_SYSTEM message or when the ready callback fires.
        /// </summary>
        private void RefreshClick(string obj)
        {
            RefreshCategory(GameBoosterCategory.PROCESSES);
            RefreshCategory(GameBoosterCategory.BASIC_WINDOWS_SERVICES);
            RefreshCategory(GameBoosterCategory.ADVANCED_SERVICES);
        }

        #endregion

        #region EventSubscriber
        /// <summary>
        /// Subscribes ReceiveMsg to optimizer messages. Every booster state change in this class
        /// arrives through that handler.
        /// </summary>
        private void InitializeEvent()
        {
            Events.SystemOptimizerEvent<PerseusRevMsg>.Instance.Subscribe(ReceiveMsg);
        }
        /// <summary>
        /// Central message handler. FuncType is cast to the operator enum, and that value picks
        /// which case runs.
        /// </summary>
        private void ReceiveMsg(object obj)
        {
            PerseusRevMsg msg = (PerseusRevMsg)obj;
            SystemOptimizer.ServiceOperator func = (SystemOptimizer.ServiceOperator)msg.FuncType;
            OMENEventSource.Log.Info("OPTIMIZER ReceiveMsg:=" + func.ToString());

            switch (func)
            {
                case SystemOptimizer.ServiceOperator.PROGRESS:
                    // The progress payload is a JSON integer. 0 means restored, 100 means boosted,
                    // and anything in between means a change is running. For example, 45 sets
                    // STATUS to PROGRESS and disables the button.
                    int bosterDegree = JsonConvert.DeserializeObject<int>(msg.SendParameter.ToString());
                    OMENEventSource.Log.Info(string.Format("ServiceOperator.PROGRESS:={0}", bosterDegree));

                    BoosterDegreeVM.Degree = bosterDegree;
                    InProgress = true;

                    if (bosterDegree == 0)
                    {
                        STATUS = SystemOptimizer.ServiceOperator.RESTORE;
                    }
                    else if (bosterDegree == 100)
                    {
                        STATUS = SystemOptimizer.ServiceOperator.GO_BOOST;
                    }
                    else
                    {
                        STATUS = SystemOptimizer.ServiceOperator.PROGRESS;
                    }

                    // Service pages are rebuilt only at an endpoint (0 or 100), so mid-progress
                    // messages do not recreate them repeatedly.
                    if (STATUS != SystemOptimizer.ServiceOperator.PROGRESS)
                    {
                        RefreshCategory(GameBoosterCategory.BASIC_WINDOWS_SERVICES);
                        RefreshCategory(GameBoosterCategory.ADVANCED_SERVICES);
                    }

                    // The new state is applied with the button disabled. At an endpoint, the next
                    // block re-enables the button and clears InProgress.
                    UpdateUIStatus(STATUS, false);

                    if (bosterDegree == 0 || bosterDegree == 100)
                    {
                        InProgress = false;
                        Btn_Boost_Restore.MenuEnabled = true;
                    }

                    // After a restore completes, queues a step on the UI thread that raises the
                    // main window's scale by 0.0001. This only happens when the main window is the
                    // DPI-aware window type.
                    if(bosterDegree == 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                            Window window = Application.Current.MainWindow;
                            if (window != null)
                            {
                                OmenDpiAwareWindow dpiWnd = window as OmenDpiAwareWindow;
                                if (dpiWnd != null)
                                {
                                    double scale = dpiWnd.WindowScale + 0.0001;
                                    dpiWnd.SetScale(scale);
                                }
                            }
                        }));
                    }
                    break;

                case SystemOptimizer.ServiceOperator.SET_BOOSTER_NOTIFICATION_TURN_OFF:
                    ShowNotificationVM.SetCheckedValue(false);
                    break;
                // => GET_BOOSTER_STATUS REFRESH GUI
                case SystemOptimizer.ServiceOperator.GET_BOOSTER_STATUS:
                    // Status reports carry a serialized BoosterDataset. A null payload is ignored,
                    // and deserialization or update failures are logged and swallowed.
                    try
                    {
                        // if pipemessage is null, just return
                        if(null == msg.SendParameter)
                        {
                            return;
                        }
                        var boostDataset = JsonConvert.DeserializeObject<BoosterDataset>(msg.SendParameter.ToString());
                        var currentStatus = (SystemOptimizer.ServiceOperator)boostDataset.ServiceOperator;
                        
                        // The process page's list is updated in place with the boosted processes
                        // on every report, even when the state is unchanged.
                        if (_gameBoosterDataDictionary.ContainsKey(GameBoosterCategory.PROCESSES))
                        {
                            _gameBoosterDataDictionary[GameBoosterCategory.PROCESSES].UpdateListData(boostDataset.BoostedProcess);
                        }
                       
                        // Only a change of state touches the UI. During progress, the new STATUS
                        // is stored but the UI is left to the progress messages. Otherwise the
                        // buttons follow the new state, and the gauge is forced to 100 for
                        // GO_BOOST or to 0 for any other state.
                        if (STATUS != currentStatus)
                        {
                            STATUS = currentStatus;
                            if (InProgress)
                            {
                                return;
                            }
                            UpdateUIStatus(STATUS);
                            if (STATUS == SystemOptimizer.ServiceOperator.GO_BOOST)
                            {
                                BoosterDegreeVM.Progress = 100;
                                OMENEventSource.Log.Info("ServiceOperator.PROGRESS force:=100");
                            }
                            else
                            {
                                BoosterDegreeVM.Progress = 0;
                                OMENEventSource.Log.Info("ServiceOperator.PROGRESS force:=0");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error("ServiceOperator.GET_BOOSTER_STATUS: " + ex.Message);
                    }
                    break;
                case SystemOptimizer.ServiceOperator.REFRESH_BOOSTER_SYSTEM:
                    RefreshSystemBoost();
                    break;
            }
        }

        /// <summary>
        /// Thin forwards to the model's two pipe senders. obj is an optional payload.
        /// </summary>
        private void SendPipeToOptimizerHelper(SystemOptimizer.ServiceOperator command, object obj = null)
        {
            _model.SendPipeToOptimizerHelper(command, obj);
        }

        private void SendPipeToBG(SystemOptimizer.ServiceOperator command, object obj = null)
        {
            _model.SendPipeToBG(command, obj);
        }
        #endregion

        #region AnalyticsLibrary
        /// <summary>
        /// Each click is tracked under a newly generated client id. Failures in the analytics
        /// service are logged and swallowed.
        /// </summary>
        private void AnalyticsBoostNowClick()
        {
            try
            {
                Guid clientId = Guid.NewGuid();
                string category = "Optimizer";
                string action = "BoostClicked";
                string label = "NA";
                long value = 0;
                AnalyticsLocator.AnalyticsService.SetCustomDimension(clientId.ToString(), 19, category);
                AnalyticsLocator.AnalyticsService.TrackEvent(clientId.ToString(), category, action, label, value);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("AnalyticsBoostNowClick, ex: " + ex.Message);
            }
        }

        private void SendGATrackView(string viewData)
        {
            try
            {
                Guid clientId = Guid.NewGuid();
                string category = "Optimizer";
                AnalyticsLocator.AnalyticsService.SetCustomDimension(clientId.ToString(), 19, category);
                AnalyticsLocator.AnalyticsService.TrackView(clientId.ToString(), viewData);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SendGATrackView, ex: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps each category to its view path. Any other value sends nothing.
        /// </summary>
        private void SendGATrackView(GameBoosterCategory gameBoosterCategory)
        {
            switch (gameBoosterCategory)
            {
                case GameBoosterCategory.SYSTEM:
                    SendGATrackView("/Optimizer.BoosterSystem");
                    break;
                case GameBoosterCategory.PROCESSES:
                    SendGATrackView("/boosterprocesses");
                    break;
                case GameBoosterCategory.BASIC_WINDOWS_SERVICES:
                    SendGATrackView("/boosterwindowsservices");
                    break;
                case GameBoosterCategory.ADVANCED_SERVICES:
                    SendGATrackView("/boosteradvancedservices");
                    break;
                default:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// On each arrival it clears one-shot flags in the application properties and marks the
        /// page as navigated. It starts the tutorial unless the stored flag says it was already
        /// shown. It then requests the booster status, records the current page name, reloads
        /// profile settings and tracks a view for the active category.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            {
                int? entryPointValue = 0;

                navigationContext.Parameters.TryGetValue<int?>("ClickFromWhichLevelMenu", out entryPointValue);
            }

            if(Application.Current.Properties.Contains("directlyGotoBoosterPage"))
            {
                _ = (bool)Application.Current.Properties["directlyGotoBoosterPage"];

                Application.Current.Properties["directlyGotoBoosterPage"] = false;
            }
            Application.Current.Properties["BoosterControlNavigated"] = true;

            // The cast requires this key to already hold a bool; a missing key makes it throw.
            if ((bool)Application.Current.Properties["omencommandcenter:gamebooster"])
            {
                Application.Current.Properties["omencommandcenter:gamebooster"] = false;
            }

            // A missing setting reads as false, so the tutorial starts on the first visit.
            if (!_omenCommandCenterRegistry.GetBooleanValue("TutorialBoosterPageShowed", false, null))
            {
                TutorialVM.StartTutorialFlow();
            }
            else
            {
                // Tutorial already performed
                OmenPubSubEventBase<Events.SystemOptimizerEvent<ExitTutorialEventData>, ExitTutorialEventData>.Instance.Publish(new ExitTutorialEventData());
            }

            // The status reply is handled by the GET_BOOSTER_STATUS case in ReceiveMsg.
            _model.SendPipeToOptimizerHelper(SystemOptimizer.ServiceOperator.GET_BOOSTER_STATUS);
            ShareDataControllerModel.Instance.CurrentlyPage = this.GetType().Name;
            OnProfileChanged();
            SendGATrackView(_activeCategory);
        }

        /// <summary>
        /// Runs its work synchronously on the UI thread, because it replaces a dictionary entry and
        /// changes bound properties. It re-enables the action button and rebuilds the SYSTEM page
        /// from scratch. The new page is shown only if SYSTEM is the active category, and then the
        /// loader is hidden.
        /// </summary>
        private void BgReadyCallback(bool isReady)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Btn_Boost_Restore.MenuEnabled = true;
                OMENEventSource.Log.Info("Booster BgReadyCallback: Refresh system page");
                if (_gameBoosterDataDictionary.ContainsKey(GameBoosterCategory.SYSTEM))
                    _gameBoosterDataDictionary.Remove(GameBoosterCategory.SYSTEM);

                SystemControlViewModel systemVM = new SystemControlViewModel(_model);
                systemVM.ItemSelectChangeCallback = ListItemChangeCommand;
                _gameBoosterDataDictionary.Add(GameBoosterCategory.SYSTEM, systemVM);
                _gameBoosterDataDictionary[GameBoosterCategory.SYSTEM].InitializeData();
                UpdateCategorySelectionString(_gameBoosterDataDictionary[GameBoosterCategory.SYSTEM]._thisCategory);
                if (_activeCategory == GameBoosterCategory.SYSTEM)
                    DataVM = _gameBoosterDataDictionary[GameBoosterCategory.SYSTEM];

                LoaderVisibility = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Same rebuild as BgReadyCallback but on the calling thread. When SYSTEM is active, it
        /// switches through CategoryMenuClick, which also sends an analytics view because DataVM is
        /// already set.
        /// </summary>
        private void RefreshSystemBoost()
        {
            try
            {
                OMENEventSource.Log.Info("RefreshSystemBoost");
                if (_gameBoosterDataDictionary.ContainsKey(GameBoosterCategory.SYSTEM))
                    _gameBoosterDataDictionary.Remove(GameBoosterCategory.SYSTEM);

                SystemControlViewModel systemVM = new SystemControlViewModel(_model);
                systemVM.ItemSelectChangeCallback = ListItemChangeCommand;
                _gameBoosterDataDictionary.Add(GameBoosterCategory.SYSTEM, systemVM);
                _gameBoosterDataDictionary[GameBoosterCategory.SYSTEM].InitializeData();
                UpdateCategorySelectionString(_gameBoosterDataDictionary[GameBoosterCategory.SYSTEM]._thisCategory);

                if(_activeCategory == GameBoosterCategory.SYSTEM)
                {
                    //Active Category has been refreshed
                    CategoryMenuClick(_activeCategory.ToString());
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("RefreshSystemBoost exception: " + e.Message);
            }
        }

        /// <summary>
        /// Replaces a category's page with a fresh instance. The new page is wired to the shared
        /// selection command, initialized, has its menu count rewritten, and is made visible if its
        /// category is active. Exceptions are logged, not rethrown.
        /// </summary>
        private void RefreshCategory(GameBoosterCategory category)
        {
            try
            {
                OMENEventSource.Log.Info("RefreshCategory: " + category.ToString());
                if (_gameBoosterDataDictionary.ContainsKey(category))
                    _gameBoosterDataDictionary.Remove(category);

                GameBoosterListViewModel viewModel = null;
                switch (category)
                {
                    case GameBoosterCategory.SYSTEM:
                        viewModel = new SystemControlViewModel(_model);
                        break;
                    case GameBoosterCategory.PROCESSES:
                        viewModel = new ProcessControlViewModel(_model);
                        break;
                    case GameBoosterCategory.BASIC_WINDOWS_SERVICES:
                        viewModel = new BasicWindowsServiceControlViewModel(_model);
                        break;
                    case GameBoosterCategory.ADVANCED_SERVICES:
                        viewModel = new AdvancedServiceControlViewModel(_model);
                        break;
                }

                viewModel.ItemSelectChangeCallback = ListItemChangeCommand;
                _gameBoosterDataDictionary.Add(category, viewModel);
                _gameBoosterDataDictionary[category].InitializeData();
                UpdateCategorySelectionString(_gameBoosterDataDictionary[category]._thisCategory);
                if (_activeCategory == category)
                {
                    //Active Category has been refreshed
                    CategoryMenuClick(_activeCategory.ToString());
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("RefreshCategory exception: " + e.Message);
            }
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Clears the navigated flag that OnNavigatedTo set.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            Application.Current.Properties["BoosterControlNavigated"] = false;
        }
    }
}

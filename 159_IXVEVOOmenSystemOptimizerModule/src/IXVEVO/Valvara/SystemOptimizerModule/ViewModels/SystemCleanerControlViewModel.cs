/*
 * Runs the cleaner page. It builds one list page for each of the three categories (clean-up,
 * tweaks, disk defragment), plus an action button bar, a scan-result summary and a scheduler, and
 * moves them all through scan and clean stages. Button and menu clicks arrive as string command
 * parameters, are parsed into ServiceOperator values, and go to a background helper through the
 * model's pipe. The helper's replies come back as pub/sub messages to ReceiveMsg, which updates
 * the pages, the button stage and the summary, then republishes the stage for other listeners. The
 * button bar's current stage is the shared state that lets late progress messages be ignored after
 * a cancel.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.SystemOptimizerModule.Events;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using IXVEVO.Omen.SystemOptimizerModule.ViewModels.SystemCleanerSubViewModel;
using IXVEVO.Omen.SystemOptimizerModule.ViewModels.Tutorials;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using SystemCleanerLib.CleanupOptimizer;
using SystemCleanerLib.CommonUtilities;
using static IXVEVO.Omen.SystemOptimizerModule.Models.ISystemOptimizerModel;
using static SystemCleanerLib.CommonUtilities.SizeCaculateUtility;
using static SystemCleanerLib.Defragment.DiskDefragmentUtility;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels
{
    /// <summary>
    /// One instance serves every navigation to its region, because IsNavigationTarget returns true.
    /// OnLoaded sends the first service-status request, and OnNavigatedTo and OnNavigatedFrom start
    /// and stop the summary monitor around each visit.
    /// </summary>
    public class SystemCleanerControlViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Stays false until OnLoaded sends the first SERVICESTATUS request. After that,
        /// OnNavigatedTo sends the request again on every later navigation, so it is never sent
        /// twice for the first load.
        /// </summary>
        private bool _initialized;
        private ISystemOptimizerModel _model;
        /// <summary>
        /// Holds exactly one list page per category and is filled once by InitializePages. Clean
        /// and ReceiveMsg look pages up with the indexer, so every category named in a helper
        /// message or in the enum must be a key here.
        /// </summary>
        private Dictionary<IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory, SystemCleanerListViewModel> _systemCleanerDataDictionary = new Dictionary<IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory, SystemCleanerListViewModel>();
        protected IRegionManager _regionManager;
        private readonly IAnalyticsService _analyticsService;
        private Visibility _loaderVisibility = Visibility.Collapsed;
        /// <summary>
        /// Set by CategoryMenuClick. OnNavigatedTo reads it again to resend the tab analytics event
        /// for whichever tab was last shown.
        /// </summary>
        private IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory _selectedCategory;
        /// <summary>
        /// Read only in OnNavigatedTo, to decide whether the tutorial has already been shown.
        /// </summary>
        private readonly IOmenCommandCenterSettingsProvider _valvaraCommandCenterRegistry;

        public SystemCleanerControlViewModel(ISystemOptimizerModel model, IRegionManager regionManager, IAnalyticsService analyticsService)
        {
            _model = model;
            _regionManager = regionManager;
            // Only the analytics service is null-checked. The model and region manager are stored
            // as given, and the model is used right away by the scheduler and the pages.
            _analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));

            SchedulerVM = new SchedulerViewModel(_model);
            // The scheduler loads its values at construction, so its next-clean time is available
            // before any scan or clean finishes.
            SchedulerVM.InitializeValues();
            ScanResultVM = new ScanResultViewModel(_model);

            // The order matters. Subscriptions come first. Menus must exist before InitializePages
            // marks the clean-up menu checked. ScanResultVM must exist before InitializePages
            // hands it the page dictionary. BtnAction must exist before the readiness check below
            // disables it.
            InitializeEvent();
            InitializeCategoryMenus();
            InitializeActionControl();
            InitializePages();

            _valvaraCommandCenterRegistry = new OmenCommandCenterSettingsProvider(new WindowsRegistryService());

            TutorialVM = new CleanerTutorialMainViewModel();
            FilesWindowViewModel = new FilesWindowViewModel();
            // Registers a callback under this class's type name, so shared code can start this
            // page's tutorial. The same name is stored as the current page in OnNavigatedTo.
            ShareDataControllerModel.Instance.RegisterTutorialPage(GetType().Name, () => TutorialVM.StartTutorialFlow());

            // When the model reports the background side is not ready, the action menu is disabled
            // and the loader is shown until BgReadyCallback runs. ActionClick passes the same
            // callback on every click.
            if (!_model.GetBgReady(new GetBgReadyHandle(BgReadyCallback)))
            {
                BtnAction.MenuEnabled = false;
                LoaderVisibility = Visibility.Visible;
            }

            // Leaving the tutorial refreshes whether the scheduler tips banner should show.
            // OnNavigatedTo publishes this event itself when the tutorial was already seen.
            OmenPubSubEventBase<SystemOptimizerEvent<ExitTutorialEventData>, ExitTutorialEventData>.Instance.Subscribe(OnExitTutorialEvent);
        }

        private void InitializeActionControl()
        {
            // The main button routes through ActionCommand to ActionClick, and the cancel/back
            // buttons route through CancelCommand. Both commands are created lazily on first
            // access here.
            BtnAction = new ActionButtonComtrolViewModel
            {
                MenuCommand = ActionCommand
            };
            BtnAction.InitializeActionButtons(CancelCommand);
            // The page starts in stage None, the idle state that the back button also returns to.
            BtnAction.SetStage(SystemOptimizer.ServiceOperator.None);
        }

        private void InitializeCategoryMenus()
        {
            // Each menu's MenuData holds its category's enum name, and CategoryMenuClick parses
            // that name back into the enum.
            SystemCleanUp = GetCategoryMenu(Resources.Text_System_Clean_Up, IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_CLEAN_UP);
            SystemTweaks = GetCategoryMenu(Resources.Text_System_Tweaks, IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_TWEAKS);
            DiskDefragment = GetCategoryMenu(Resources.Text_Disk_Defragment, IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.DISK_DEFRAGMENT);

            // Each menu gets a checked and an unchecked icon. Both are pack URIs into this
            // module's own assembly resources.
            SystemCleanUp.MenuImagePressed = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_cleaner_cleanup_check.png";
            SystemCleanUp.MenuImage = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_cleaner_cleanup_uncheck.png";
            SystemTweaks.MenuImagePressed = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_cleaner_tweaks_check.png";
            SystemTweaks.MenuImage = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_cleaner_tweaks_uncheck.png";
            DiskDefragment.MenuImagePressed = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_cleaner_defragment_check.png";
            DiskDefragment.MenuImage = @"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_cleaner_defragment_uncheck.png";
        }

        protected MenuItem GetCategoryMenu(string name, IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory category)
        {
            // All three menus share one group name and one command, and only their MenuData tells
            // them apart.
            return new MenuItem { MenuName = name, MenuCommand = CategoryMenuClickCommand, MenuData = category.ToString(), MenuGroupName = "SystemCleanerCategory" };
        }

        private void InitializePages()
        {
            SystemCleanUpViewModel systemCleanUpPage = new SystemCleanUpViewModel(_model);
            SystemTweakViewModel systemTweakPage = new SystemTweakViewModel(_model);
            DiskDefragmentViewModel diskDefragPage = new DiskDefragmentViewModel(_model);

            // A selection change in any page goes through ListItemChangeCommand. The summary is
            // recomputed only when the bar is at SCANCOMPLETE.
            systemCleanUpPage.ItemSelectChangeCallback = ListItemChangeCommand;
            systemTweakPage.ItemSelectChangeCallback = ListItemChangeCommand;
            diskDefragPage.ItemSelectChangeCallback = ListItemChangeCommand;

            _systemCleanerDataDictionary.Add(IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.DISK_DEFRAGMENT, diskDefragPage);
            _systemCleanerDataDictionary.Add(IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_CLEAN_UP, systemCleanUpPage);
            _systemCleanerDataDictionary.Add(IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_TWEAKS, systemTweakPage);
            // Each page that is not yet initialized loads its data here. If InitializeData throws,
            // the error is logged and the page stays in the dictionary, so later stage changes and
            // messages still reach it.
            foreach (var page in _systemCleanerDataDictionary.Values)
            {
                if (!page.Initialized)
                {
                    try
                    {
                        page.InitializeData();
                    }
                    catch (Exception ex)
                    {
                        this.LogError($"Optimizer Cleaner {page._thisCategory} exception {ex.ToString()}", nameof(InitializePages));
                    }
                }
            }

            // The summary gets this same dictionary instance, so it reads the pages' current items
            // directly rather than a copy made at this point.
            ScanResultVM.SystemCleanerDataDictionary = _systemCleanerDataDictionary;

            // The clean-up tab is selected by default through the same path as a user click. That
            // path also sends a tab analytics event during construction.
            SystemCleanUp.MenuChecked = true;
            CategoryMenuClick($"{IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_CLEAN_UP}");
        }

        private void CategoryMenuClick(string obj)
        {
            // Enum.Parse throws on text that does not name a category. The menus only ever pass
            // category.ToString(), for example "SYSTEM_TWEAKS".
            _selectedCategory = (IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory)Enum.Parse(typeof(IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory), obj);
            // If there is no page for the category, DataVM keeps the previous page, but the
            // selected category and the analytics event still change.
            if (_systemCleanerDataDictionary.ContainsKey(_selectedCategory))
            {
                DataVM = _systemCleanerDataDictionary[_selectedCategory];
            }
            SendCategoryGA(_selectedCategory);
        }

        private void ResetToDefaultClick(string obj)
        {
            // Every page reloads its profile settings with the flag set to true, so all three
            // categories reset together no matter which tab is showing.
            foreach (var category in _systemCleanerDataDictionary.Values)
            {
                category.ReloadProfileSettings(true);
            }
        }

        private void AutoActionCompleteClick(object obj)
        {
            CommonButtonAction buttonType = (CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj.ToString());
            // Disables the auto-action button and asks the helper for AUTOACTIONSCAN. The back
            // path in Cancel_Back_ActionClick sends the same request.
            BtnAction.AutoActionControlVM.MenuEnabled = false;
            SendPipeToOptimizerHelper(SystemOptimizer.ServiceOperator.AUTOACTIONSCAN);
        }

        private void ActionClick(string obj)
        {
            // The command parameter is the stage name, for example "SCAN" or "CLEAN", which
            // LauncherActions also passes when the command comes from elsewhere.
            SystemOptimizer.ServiceOperator stage = (SystemOptimizer.ServiceOperator)Enum.Parse(typeof(SystemOptimizer.ServiceOperator), obj);
            // Readiness is checked again on every click. When the background side is not ready,
            // the click is dropped with the stage unchanged, and BgReadyCallback re-enables the
            // bar later.
            if (!_model.GetBgReady(new GetBgReadyHandle(BgReadyCallback)))
            {
                BtnAction.MenuEnabled = false;
                return;
            }

            // The stage is set before the switch. A value other than SCAN or CLEAN still changes
            // the button bar and closes the scheduler dialog, but sends nothing.
            BtnAction.SetStage(stage);
            SchedulerVM.ScheduleDialog = false;
            switch (stage)
            {
                case SystemOptimizer.ServiceOperator.SCAN:
                    Scan();
                    SendGATrackEvent("CleanerScanStart", "Manual");
                    break;
                case SystemOptimizer.ServiceOperator.CLEAN:
                    Clean();
                    SendGATrackEvent("CleanerStart", "Manual");
                    break;
                default:
                    break;
            }
        }

        private void BgReadyCallback(bool isReady)
        {
            // The updates are marshalled onto the application dispatcher with Invoke, so the
            // callback can run from another thread while the bound properties change on the UI
            // thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                BtnAction.MenuEnabled = true;
                LoaderVisibility = Visibility.Collapsed;
            });
        }

        private void ListItemSelectChange(string obj)
        {
            // Only once a scan has completed does a selection change alter the shown totals.
            // During scanning or cleaning the summary is driven by progress messages instead.
            if (BtnAction.CurrentStage == SystemOptimizer.ServiceOperator.SCANCOMPLETE)
            {
                ScanResultVM.UpdateScanResult();
            }
        }

        private void Cancel_Back_ActionClick(string obj)
        {
            // The parameter names the stage to go to: None for back, CANCELSCAN or CANCELCLEAN.
            // Any other value only changes the button stage.
            SystemOptimizer.ServiceOperator stage = (SystemOptimizer.ServiceOperator)Enum.Parse(typeof(SystemOptimizer.ServiceOperator), obj);
            BtnAction.SetStage(stage);
            switch (stage)
            {
                // Back asks the helper for AUTOACTIONSCAN, resets the summary text, returns every
                // page to the idle view and tells listeners the stage is None.
                case SystemOptimizer.ServiceOperator.None:
                    SendPipeToOptimizerHelper(SystemOptimizer.ServiceOperator.AUTOACTIONSCAN);
                    ScanResultVM.SetDefaultString();
                    SetVMStages(SystemOptimizer.ServiceOperator.None);
                    OmenPubSubEventBase<SystemOptimizerEvent<SystemOptimizer.ServiceOperator>, SystemOptimizer.ServiceOperator>.Instance.Publish(SystemOptimizer.ServiceOperator.None);
                    break;
                // Stage CANCELSCAN is what ReceiveMsg checks to drop any SCANUPDATE and
                // SCANCOMPLETE replies that arrive after the cancel.
                case SystemOptimizer.ServiceOperator.CANCELSCAN:
                    SendPipeToOptimizerHelper(SystemOptimizer.ServiceOperator.CANCELSCAN);
                    ScanResultVM.SetDefaultString();
                    BtnAction.SetStage(SystemOptimizer.ServiceOperator.CANCELSCAN);
                    this.LogInfo("SCAN CANCEL", nameof(Cancel_Back_ActionClick));
                    SendGATrackEvent("CleanerScanCancel", "Manual");
                    OmenPubSubEventBase<SystemOptimizerEvent<SystemOptimizer.ServiceOperator>, SystemOptimizer.ServiceOperator>.Instance.Publish(SystemOptimizer.ServiceOperator.None);
                    break;
                // Cancelling a clean recomputes the summary from the current lists and publishes
                // SCANCOMPLETE, so listeners go back to the scan results. Stage CANCELCLEAN makes
                // ReceiveMsg ignore later PREPARECLEAN and CLEANUPDATE replies.
                case SystemOptimizer.ServiceOperator.CANCELCLEAN:
                    SendPipeToOptimizerHelper(SystemOptimizer.ServiceOperator.CANCELCLEAN);
                    ScanResultVM.UpdateScanResult();
                    BtnAction.SetStage(SystemOptimizer.ServiceOperator.CANCELCLEAN);
                    this.LogInfo("CLEAN CANCEL", nameof(Cancel_Back_ActionClick));
                    SendGATrackEvent("CleanerCancel", "Manual");
                    OmenPubSubEventBase<SystemOptimizerEvent<SystemOptimizer.ServiceOperator>, SystemOptimizer.ServiceOperator>.Instance.Publish(SystemOptimizer.ServiceOperator.SCANCOMPLETE);
                    break;
            }
        }

        private void Scan()
        {
            // The request goes to the helper first, then the local UI switches to scanning. Each
            // page reloads its list so that progress reports land on fresh entries.
            SendPipeToOptimizerHelper(SystemOptimizer.ServiceOperator.SCAN);
            ScanResultVM.SetTextColor(SystemOptimizer.ServiceOperator.SCANCOMPLETE);
            BtnAction.SetStage(SystemOptimizer.ServiceOperator.SCAN);
            SetVMStages(SystemOptimizer.ServiceOperator.SCAN);
            foreach (var item in _systemCleanerDataDictionary.Values)
            {
                item.ReloadListInfo();
            }
        }

        private void SetVMStages(SystemOptimizer.ServiceOperator stage)
        {
            foreach (var item in _systemCleanerDataDictionary.Values)
            {
                item.Show(stage);
            }
        }

        /// <summary>
        /// Only the progress percentage is passed on, to the button bar, and then the summary is
        /// recomputed. The item and drive arguments are not forwarded to the page here.
        /// </summary>
        private void DefragmentProgressUpdate(string item, int progress, MyDrive drive)
        {
            if (_systemCleanerDataDictionary.ContainsKey(IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.DISK_DEFRAGMENT))
            {
                BtnAction.UpdateProgress(progress);
                ScanResultVM.UpdateScanResult();
            }
        }

        /// <summary>
        /// A tweak report's state is passed to the tweaks page as its boosted flag, with empty size
        /// text and no size object, because tweaks carry no size.
        /// </summary>
        private void TweaksProgressUpdate(string item, int progress, bool boosted)
        {
            if (_systemCleanerDataDictionary.ContainsKey(IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_TWEAKS))
            {
                _systemCleanerDataDictionary[IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_TWEAKS].UpdateInfo(item, string.Empty, boosted, null);
                BtnAction.UpdateProgress(progress);
                ScanResultVM.UpdateScanResult();
            }
        }

        /// <summary>
        /// A clean-up report passes both the size's display text and the size object to the page.
        /// The size must be non-null, because ShowString is read here.
        /// </summary>
        private void CleanupProgressUpdate(string item, int progress, SizeObject size)
        {
            if (_systemCleanerDataDictionary.ContainsKey(IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_CLEAN_UP))
            {
                _systemCleanerDataDictionary[IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_CLEAN_UP].UpdateInfo(item, size.ShowString, false, size);
                BtnAction.UpdateProgress(progress);
                ScanResultVM.UpdateScanResult();
            }
        }

        /// <summary>
        /// Builds a map from category to that page's selected items, grouped under string keys, and
        /// sends the whole map with CLEAN in a single request.
        /// </summary>
        private void Clean()
        {
            Dictionary<IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory, Dictionary<string, List<string>>> cleanItems = new Dictionary<IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory, Dictionary<string, List<string>>>();
            // Loops over every enum value. Each value therefore needs a page in the dictionary,
            // and GetCleanItems must add an entry for its category, because cleanItems[category]
            // is read right after.
            foreach (IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory category in Enum.GetValues(typeof(IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory)))
            {
                _systemCleanerDataDictionary[category]?.GetCleanItems(ref cleanItems);
                // Selection analytics are sent for each category before the clean request goes
                // out, with IsUnitTest false so the events are really sent.
                AnalyticsCategorySelection(category, cleanItems[category], false);
            }
            SendPipeToOptimizerHelper(SystemOptimizer.ServiceOperator.CLEAN, cleanItems);
        }

        private void InitializeEvent()
        {
            // Helper replies arrive as PerseusRevMsg at ReceiveMsg. Stage values published
            // anywhere, including by this class, arrive at LauncherActions.
            OmenPubSubEventBase<SystemOptimizerEvent<PerseusRevMsg>, PerseusRevMsg>.Instance.Subscribe(ReceiveMsg);
            OmenPubSubEventBase<SystemOptimizerEvent<SystemOptimizer.ServiceOperator>, SystemOptimizer.ServiceOperator>.Instance.Subscribe(LauncherActions);
        }

        /// <summary>
        /// SCAN and CLEAN published from elsewhere behave exactly like button clicks, readiness
        /// check included. The stages this class publishes itself all fall to the default case, so
        /// they do not loop back into actions.
        /// </summary>
        private void LauncherActions(SystemOptimizer.ServiceOperator obj)
        {
            switch (obj)
            {
                case SystemOptimizer.ServiceOperator.SCAN:
                    ActionClick(SystemOptimizer.ServiceOperator.SCAN.ToString());
                    break;
                case SystemOptimizer.ServiceOperator.CLEAN:
                    ActionClick(SystemOptimizer.ServiceOperator.CLEAN.ToString());
                    break;
                case SystemOptimizer.ServiceOperator.BG0V1:
                    // BG0V1 confirms the scheduler dialog as if the user had pressed Complete.
                    SchedulerVM.DialogCommand.Execute(CommonButtonAction.Complete);
                    break;
                default:
                    break;
            }
        }

        private void ReceiveMsg(object obj)
        {
            // The message's FuncType is cast to ServiceOperator to choose the handling. A value
            // with no case here is ignored.
            PerseusRevMsg message = (PerseusRevMsg)obj;

            switch ((SystemOptimizer.ServiceOperator)message.FuncType)
            {
                case SystemOptimizer.ServiceOperator.SCANUPDATE:
                    // Progress that arrives after a scan was cancelled is dropped. Otherwise it is
                    // applied to its page and relayed as SCANUPDATE.
                    if (BtnAction.CurrentStage == SystemOptimizer.ServiceOperator.CANCELSCAN)
                        return;
                    ScanProgressUpdate(message);
                    OmenPubSubEventBase<SystemOptimizerEvent<SystemOptimizer.ServiceOperator>, SystemOptimizer.ServiceOperator>.Instance.Publish(SystemOptimizer.ServiceOperator.SCANUPDATE);
                    break;
                case SystemOptimizer.ServiceOperator.SCANCOMPLETE:
                    // The summary text colour is set even for a cancelled scan. Only the stage
                    // change, the analytics event and the relay are skipped.
                    ScanResultVM.SetTextColor(SystemOptimizer.ServiceOperator.SCANCOMPLETE);
                    if (BtnAction.CurrentStage == SystemOptimizer.ServiceOperator.CANCELSCAN)
                        return;
                    BtnAction.SetStage(SystemOptimizer.ServiceOperator.SCANCOMPLETE);
                    // The event label is the summary's item-count text, and the value is its size
                    // text converted through ConvertStringToMB.
                    SendGATrackEvent("CleanerScanResults", ScanResultVM.ItemResult_3, ConvertStringToMB(ScanResultVM.SizeResult_3));
                    OmenPubSubEventBase<SystemOptimizerEvent<SystemOptimizer.ServiceOperator>, SystemOptimizer.ServiceOperator>.Instance.Publish(SystemOptimizer.ServiceOperator.SCANCOMPLETE);
                    break;
                case SystemOptimizer.ServiceOperator.UPDATEITEMINFO:
                    // A single item's report is parsed from the JSON payload, and its category
                    // chooses which page updates that entry.
                    Report itemInfo = JsonConvert.DeserializeObject<Report>(message.SendParameter.ToString());
                    _systemCleanerDataDictionary[itemInfo.Category].UpdateInfo(itemInfo);
                    break;
                case SystemOptimizer.ServiceOperator.PREPARECLEAN:
                    if (BtnAction.CurrentStage == SystemOptimizer.ServiceOperator.CANCELCLEAN)
                        return;
                    Report reportInfo = JsonConvert.DeserializeObject<Report>(message.SendParameter.ToString());
                    // A clean progress report moves the button bar's progress and updates the item
                    // on its page, unless the clean was cancelled.
                    BtnAction.UpdateProgress(reportInfo.Progress);
                    _systemCleanerDataDictionary[reportInfo.Category].UpdateInfo(reportInfo);
                    OmenPubSubEventBase<SystemOptimizerEvent<SystemOptimizer.ServiceOperator>, SystemOptimizer.ServiceOperator>.Instance.Publish(SystemOptimizer.ServiceOperator.PREPARECLEAN);
                    break;
                case SystemOptimizer.ServiceOperator.CLEANUPDATE:
                    if (BtnAction.CurrentStage == SystemOptimizer.ServiceOperator.CANCELCLEAN)
                        return;
                    // A finished clean records the clean time in the model, refreshes the summary
                    // and last-clean text, moves the scheduler's next-clean time and switches
                    // every page to the clean-complete view.
                    _model.SetLastCleanTime();
                    BtnAction.SetStage(SystemOptimizer.ServiceOperator.CLEANUPDATE);
                    ScanResultVM.UpdateCleanResult();
                    ScanResultVM.SetLastCleanTime();
                    SchedulerVM.UpdateNextCleanTime();
                    SendGATrackEvent("CleanerScanResults", ScanResultVM.ItemResult_2, ConvertStringToMB(ScanResultVM.SizeResult_2));
                    SetVMStages(SystemOptimizer.ServiceOperator.CLEANUPDATE);
                    OmenPubSubEventBase<SystemOptimizerEvent<SystemOptimizer.ServiceOperator>, SystemOptimizer.ServiceOperator>.Instance.Publish(SystemOptimizer.ServiceOperator.CLEANUPDATE);
                    break;
                case SystemOptimizer.ServiceOperator.AUTOHDDCAtONDATA:
                    // Auto-scan results come as a map from category to reports. Lists are reloaded
                    // first, so these reports replace the old entries.
                    Dictionary<IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory, List<Report>> reportResults = JsonConvert.DeserializeObject<Dictionary<IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory, List<Report>>>(message.SendParameter.ToString());
                    foreach (var item in _systemCleanerDataDictionary.Values)
                    {
                        item.ReloadListInfo();
                    }
                    foreach (var category in reportResults)
                    {
                        // Defragment reports are left out of the per-item updates. Only clean-up
                        // and tweak items are applied to their pages.
                        if (category.Key != IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.DISK_DEFRAGMENT)
                        {
                            category.Value.ForEach(x =>
                            {
                                this.LogInfo($"AUTOSCAN: category={category.Key}, item={x.Item}, size={x.Size?.ShowString}, state={x.State}", nameof(ReceiveMsg));
                                _systemCleanerDataDictionary[category.Key].UpdateInfo(x);
                            });
                        }
                    }
                    ScanResultVM.SetTextColor(SystemOptimizer.ServiceOperator.SCANCOMPLETE);
                    ScanResultVM.UpdateScanResult();
                    // The auto-action button text changes only when the bar is at AUTOSCAN, the
                    // stage set when the helper announced the auto scan. Its description is
                    // formatted with the summary's total size.
                    if (BtnAction.CurrentStage == SystemOptimizer.ServiceOperator.AUTOSCAN)
                    {
                        BtnAction.AutoActionControlVM.MenuEnabled = true;
                        BtnAction.AutoActionControlVM.MenuName = Resources.Text_System_Scan_Complete;
                        BtnAction.AutoActionControlVM.MenuDescription = string.Format(Resources.Text_System_Scan_Complete_Description, ScanResultVM.SizeResult_3);
                    }
                    BtnAction.SetStage(SystemOptimizer.ServiceOperator.SCANCOMPLETE);
                    // When the page was opened through the scan navigation flag, the helper is
                    // asked for AUTOACTIONSCAN once the results have been applied.
                    if (_isNavigateToScanResult)
                    {
                        SendPipeToOptimizerHelper(SystemOptimizer.ServiceOperator.AUTOACTIONSCAN);
                    }
                    SetVMStages(SystemOptimizer.ServiceOperator.SCANCOMPLETE);
                    OmenPubSubEventBase<SystemOptimizerEvent<SystemOptimizer.ServiceOperator>, SystemOptimizer.ServiceOperator>.Instance.Publish(SystemOptimizer.ServiceOperator.SCANCOMPLETE);
                    break;
                case SystemOptimizer.ServiceOperator.AUTOHDDCLEANONCLICK:
                    // The whole auto-clean update runs on the UI thread. Unlike the auto-scan
                    // branch, it applies reports for every category, defragment included, and does
                    // not reload the lists first.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Dictionary<IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory, List<Report>> cleanResults = JsonConvert.DeserializeObject<Dictionary<IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory, List<Report>>>(message.SendParameter.ToString());
                        foreach (var category in cleanResults)
                        {
                            category.Value.ForEach(x =>
                            {
                                this.LogInfo($"AUTOCLEAN: category={category.Key}, item={x.Item}, size={x.Size?.ShowString}, state={x.State}", nameof(ReceiveMsg));
                                _systemCleanerDataDictionary[category.Key].UpdateInfo(x);
                            });
                        }
                        ScanResultVM.SetLastCleanTime();
                        ScanResultVM.UpdateAutoCleanResult(cleanResults);
                        SchedulerVM.UpdateNextCleanTime();
                        // The button text changes only when the bar is at AUTOCLEAN. The
                        // description is formatted with the cleaned-size total from the summary.
                        if (BtnAction.CurrentStage == SystemOptimizer.ServiceOperator.AUTOCLEAN)
                        {
                            BtnAction.AutoActionControlVM.MenuEnabled = true;
                            BtnAction.AutoActionControlVM.MenuName = Resources.Text_System_Scan_Complete;
                            BtnAction.AutoActionControlVM.MenuDescription = string.Format(Resources.Text_System_Clean_Complete_Description, ScanResultVM.SizeResult_2);
                        }
                        BtnAction.SetStage(SystemOptimizer.ServiceOperator.CLEANUPDATE);
                        if (_isNavigateToCleanResult)
                        {
                            SendPipeToOptimizerHelper(SystemOptimizer.ServiceOperator.AUTOACTIONSCAN);
                        }
                        SetVMStages(SystemOptimizer.ServiceOperator.CLEANUPDATE);
                        OmenPubSubEventBase<SystemOptimizerEvent<SystemOptimizer.ServiceOperator>, SystemOptimizer.ServiceOperator>.Instance.Publish(SystemOptimizer.ServiceOperator.CLEANUPDATE);
                    });
                    break;
                case SystemOptimizer.ServiceOperator.AUTOSCAN:
                    // While an auto scan runs, the list is masked and cancel/back is disabled.
                    // SCANUPDATE is published so listeners show scanning.
                    BtnAction.SetStage(SystemOptimizer.ServiceOperator.AUTOSCAN);
                    BtnAction.ListMask = true;
                    BtnAction.Btn_Cancel_Back_Action.MenuEnabled = false;
                    ScanResultVM.SetDefaultString();
                    OmenPubSubEventBase<SystemOptimizerEvent<SystemOptimizer.ServiceOperator>, SystemOptimizer.ServiceOperator>.Instance.Publish(SystemOptimizer.ServiceOperator.SCANUPDATE);
                    OMENEventSource.Log.Info($"ServiceOperator.START_AUTOSCAN");
                    break;
                case SystemOptimizer.ServiceOperator.AUTOCLEAN:
                    // The same setup applies to an auto clean, except PREPARECLEAN is published so
                    // listeners show cleaning.
                    BtnAction.SetStage(SystemOptimizer.ServiceOperator.AUTOCLEAN);
                    BtnAction.ListMask = true;
                    BtnAction.Btn_Cancel_Back_Action.MenuEnabled = false;
                    ScanResultVM.SetDefaultString();
                    OmenPubSubEventBase<SystemOptimizerEvent<SystemOptimizer.ServiceOperator>, SystemOptimizer.ServiceOperator>.Instance.Publish(SystemOptimizer.ServiceOperator.PREPARECLEAN);
                    OMENEventSource.Log.Info($"ServiceOperator.START_AUTOCLEAN");
                    break;
            }
        }

        private void ScanProgressUpdate(PerseusRevMsg message)
        {
            Report reportInfo = JsonConvert.DeserializeObject<Report>(message.SendParameter.ToString());
            // The report's category chooses one of three progress handlers. A category outside
            // these three cases is ignored.
            switch (reportInfo.Category)
            {
                case IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_CLEAN_UP:
                    CleanupProgressUpdate(reportInfo.Item, reportInfo.Progress, reportInfo.Size);
                    break;
                case IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_TWEAKS:
                    TweaksProgressUpdate(reportInfo.Item, reportInfo.Progress, reportInfo.State);
                    break;
                case IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.DISK_DEFRAGMENT:
                    DefragmentProgressUpdate(reportInfo.Item, reportInfo.Progress, reportInfo.Drive);
                    break;
            }
        }

        private void SendPipeToOptimizerHelper(SystemOptimizer.ServiceOperator command, object obj = null)
        {
            // A thin wrapper over the model's pipe. obj is an optional payload, such as the
            // clean-items map built by Clean.
            _model.SendPipeToOptimizerHelper(command, obj);
        }

        public CleanerTutorialMainViewModel TutorialVM
        {
            set { SetProperty(ref _tutorialVM, value); }
            get { return _tutorialVM; }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The flag defaults to false, so a missing setting starts the tutorial.
            bool tutorialIsShowed = _valvaraCommandCenterRegistry.GetBooleanValue("TutorialCleanerPageShowed", false);

            // Start Tutorial
            if (!tutorialIsShowed)
            {
                TutorialVM.StartTutorialFlow();
            }
            else
            {
                OmenPubSubEventBase<SystemOptimizerEvent<ExitTutorialEventData>, ExitTutorialEventData>.Instance.Publish(new ExitTutorialEventData());
            }

            // Records this page as the current one under its type name, the same key used when the
            // tutorial was registered.
            ShareDataControllerModel.Instance.CurrentlyPage = GetType().Name;

            // Both values are cast to bool, so both keys must already hold booleans in the
            // application properties before navigation reaches here.
            _isNavigateToScanResult = (bool)Application.Current.Properties["omencommandcenter:systemcleanerscan"];
            _isNavigateToCleanResult = (bool)Application.Current.Properties["omencommandcenter:systemcleanerclean"];
            OMENEventSource.Log.Info($"SO: OnNavigatedTo: isNavigateToScan={_isNavigateToScanResult},isNavigateToClean={_isNavigateToCleanResult}");
            Application.Current.Properties["CleanerControlNavigated"] = true;
            // Only one flag is cleared per navigation, with scan checked first. If both were set,
            // the clean flag stays set for the next navigation.
            if (_isNavigateToScanResult)
            {
                Application.Current.Properties["omencommandcenter:systemcleanerscan"] = false;
            }
            else if (_isNavigateToCleanResult)
            {
                Application.Current.Properties["omencommandcenter:systemcleanerclean"] = false;
            }

            // The summary monitor starts on every navigation here and is disposed in
            // OnNavigatedFrom, so the two calls pair on the same instance.
            ScanResultVM.StartMonitor();

            SendGATrackView("/Optimizer.Cleaner");
            SendCategoryGA(_selectedCategory);
            // Tips are read here only after the tutorial has been seen. Otherwise
            // OnExitTutorialEvent reads them when the tutorial ends.
            if (tutorialIsShowed)
            {
                SchedulerTipsVisible = _model.GetSchedulerTipsVisible();
            }
            // The first status request comes from OnLoaded. Later navigations send it here.
            if (_initialized)
            {
                SendPipeToOptimizerHelper(SystemOptimizer.ServiceOperator.SERVICESTATUS);
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            Application.Current.Properties["CleanerControlNavigated"] = false;
            // The summary is disposed on leaving but kept as the same instance, and StartMonitor
            // is called on it again when navigation returns.
            ScanResultVM.Dispose();
        }

        /// <summary>
        /// Each event uses a new random GUID as its client id, with the custom dimension set under
        /// that same id first. Failures are logged and not rethrown.
        /// </summary>
        private void SendGATrackEvent(string Action, string Label, long Value = 0)
        {
            try
            {
                string cid = Guid.NewGuid().ToString();
                string category = "Optimizer";
                _analyticsService.SetCustomDimension(cid, 19, category, false);
                _analyticsService.TrackEvent(cid, category, Action, Label, Value, false);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SystemCleanerControlViewModel SendGATrackEvent, ex: " + ex.Message);
            }
        }

        /// <summary>
        /// Page views follow the same steps as events: a fresh id, then the dimension, then the
        /// view, with failures logged.
        /// </summary>
        private void SendGATrackView(string viewData)
        {
            try
            {
                string cid = Guid.NewGuid().ToString();
                string category = "Optimizer";
                _analyticsService.SetCustomDimension(cid, 19, category, false);
                _analyticsService.TrackView(cid, viewData);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SystemCleanerControlViewModel SendGATrackView, ex: " + ex.Message);
            }
        }

        /// <summary>
        /// Sends one tab event naming the selected category. A category not listed sends nothing.
        /// </summary>
        private void SendCategoryGA(IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory category)
        {
            try
            {
                switch (category)
                {
                    case IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_CLEAN_UP:
                        SendGATrackEvent("CleanerScanTabs", "SystemCleanUp");
                        break;
                    case IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_TWEAKS:
                        SendGATrackEvent("CleanerScanTabs", "SystemTweaks");
                        break;
                    case IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.DISK_DEFRAGMENT:
                        SendGATrackEvent("CleanerScanTabs", "DiskDefragment");
                        break;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SystemCleanerControlViewModel SendCategoryGA, ex: " + ex.Message);
            }
        }

        /// <summary>
        /// Flattens one category's selected items into pipe-separated labels and splits them so no
        /// label grows past the size checked below. Each label is sent as its own event, and every
        /// event carries the total item count as its value.
        /// </summary>
        private void AnalyticsCategorySelection(IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory category, Dictionary<string, List<string>> cleanDic, bool IsUnitTest = false)
        {
            // The map is rebuilt on each call. A category missing from it throws inside the try,
            // and the error is logged instead of sending anything.
            Dictionary<IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory, string> actionMap = new Dictionary<IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory, string>()
            {
                { IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_CLEAN_UP, "CleanerSystemCleanUpSelections"},
                { IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_TWEAKS, "CleanerSystemTweakSelections"},
                { IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.DISK_DEFRAGMENT, "CleanerDiskDefragSelections"},
            };

            try
            {
                List<string> AllItems = new List<string>();
                foreach (List<string> subItems in cleanDic.Values)
                {
                    AllItems.AddRange(subItems);
                }

                string cid = String.Empty;
                string category1 = "Optimizer";
                string action = actionMap[category];
                long value = AllItems.Count;

                List<string> consolidateAllItems = new List<string>();
                int finalCount = 0;
                var consolidateStr = new StringBuilder();
                // Worked example: three 150-character items A, B, C. After A, the count is 151 and
                // 302 is not over 400. After B, the count is 302 and 604 is over 400, so "A|B|" is
                // flushed and the count resets. C is the last item, so "C" is added. The labels
                // are "A|B|" and "C", both sent with value 3.
                for (int i = 0; i < AllItems.Count; i++)
                {
                    var item = AllItems[i];
                    if (category == IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.SYSTEM_CLEAN_UP)
                    {
                        // Clean-up items lose a fixed prefix: the name of one SystemCleanup2 value
                        // followed by an underscore.
                        item = item.Replace($"{((SystemCleanup2)2).ToString()}_", "");
                    }
                    if (category == IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer.SystemCleanerCategory.DISK_DEFRAGMENT)
                    {
                        // Defragment items get a colon appended, so "D" becomes "D:" in the label.
                        item = item + ":";
                    }
                    finalCount += item.Length;
                    consolidateStr.Append(item);
                    if (i < AllItems.Count - 1)
                    {
                        finalCount += 1;
                        consolidateStr.Append("|");
                    }

                    // The last item always closes the current chunk, whatever its length.
                    if (i == AllItems.Count - 1)
                    {
                        consolidateAllItems.Add(consolidateStr.ToString());
                    }
                    // The check doubles the character count, so a chunk is flushed once it passes
                    // 200 characters, separators included, and keeps its trailing separator.
                    if (finalCount * 2 > 400)
                    {
                        consolidateAllItems.Add(consolidateStr.ToString());
                        consolidateStr = new StringBuilder();
                        finalCount = 0;
                    }
                }
                // An empty selection still sends one event, with an empty label and value 0.
                if (consolidateAllItems.Count == 0)
                {
                    consolidateAllItems.Add("");
                }
                OMENEventSource.Log.Info($"Optimizer Cleaner AnalyticsCategorySelection, category : {category.ToString()} count : {consolidateAllItems.Count}");
                foreach (string label in consolidateAllItems)
                {
                    // With IsUnitTest true, the chunking and logging still run, but no analytics
                    // events are sent.
                    if (!IsUnitTest)
                    {
                        cid = Guid.NewGuid().ToString();
                        _analyticsService.SetCustomDimension(cid, 19, category1, false);
                        _analyticsService.TrackEvent(cid, category1, action, label, value, false);
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("AnalyticsCategorySelection, ex: " + ex.Message);
            }
        }
        public ScanResultViewModel ScanResultVM
        {
            get { return _scanResultVM; }
            set { SetProperty(ref _scanResultVM, value); }
        }

        public MenuItem SystemCleanUp
        {
            get { return _systemCleanUp; }
            set { SetProperty(ref _systemCleanUp, value); }
        }

        public MenuItem SystemTweaks
        {
            get { return _systemTweaks; }
            set { SetProperty(ref _systemTweaks, value); }
        }

        public MenuItem DiskDefragment
        {
            get { return _diskDefragment; }
            set { SetProperty(ref _diskDefragment, value); }
        }

        public FilesWindowViewModel FilesWindowViewModel
        {
            get { return _filesWindowViewModel; }
            set { SetProperty(ref _filesWindowViewModel, value); }
        }

        /// <summary>
        /// Each command is created on first access and cached. The constructor already touches
        /// several of them through InitializeActionControl and GetCategoryMenu.
        /// </summary>
        public DelegateCommand<string> CategoryMenuClickCommand => _categoryMenuClickCommand ?? (_categoryMenuClickCommand = new DelegateCommand<string>(CategoryMenuClick));

        public DelegateCommand<string> ResetToDefaultClickCommand => _resetToDefaultClickCommand ?? (_resetToDefaultClickCommand = new DelegateCommand<string>(ResetToDefaultClick));

        public DelegateCommand<object> AutoActionCompleteCommand => _autoActionCompleteCommand ?? (_autoActionCompleteCommand = new DelegateCommand<object>(AutoActionCompleteClick));

        public DelegateCommand<string> CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand<string>(Cancel_Back_ActionClick));

        public DelegateCommand<string> ActionCommand => _actionClickCommand ?? (_actionClickCommand = new DelegateCommand<string>(ActionClick));

        public DelegateCommand<string> ListItemChangeCommand => _listItemChangeCommand ?? (_listItemChangeCommand = new DelegateCommand<string>(ListItemSelectChange));

        public DelegateCommand SchedulerTipsCancelCommand => _schedulerTipsCancelCommand ?? (_schedulerTipsCancelCommand = new DelegateCommand(SchedulerTipsCancel));

        public DelegateCommand SchedulerTipsCheckItCommand => _schedulerTipsCheckItCommand ?? (_schedulerTipsCheckItCommand = new DelegateCommand(SchedulerTipsCheckIt));

        /// <summary>
        /// Shows the scheduler tips banner. It is set from the model after navigation or when the
        /// tutorial ends, and cleared by either tips command.
        /// </summary>
        public bool SchedulerTipsVisible
        {
            get { return _schedulerTipsVisible; }
            set { SetProperty(ref _schedulerTipsVisible, value); }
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
        /// The page currently shown, swapped by CategoryMenuClick. Other pages keep receiving
        /// messages while hidden.
        /// </summary>
        public SystemCleanerListViewModel DataVM { get => _dataVM; set => SetProperty(ref _dataVM, value); }
        public SchedulerViewModel SchedulerVM { get => _schedulerVM; set => SetProperty(ref _schedulerVM, value); }
        public ActionButtonComtrolViewModel BtnAction { get => _btnAction; set => SetProperty(ref _btnAction, value); }
        private SystemCleanerListViewModel _dataVM;
        private SchedulerViewModel _schedulerVM;
        private ActionButtonComtrolViewModel _btnAction;
        private CleanerTutorialMainViewModel _tutorialVM;
        private DelegateCommand<string> _cancelCommand;
        private ScanResultViewModel _scanResultVM;
        private MenuItem _systemCleanUp;
        private MenuItem _systemTweaks;
        private MenuItem _diskDefragment;
        private FilesWindowViewModel _filesWindowViewModel;
        private DelegateCommand<string> _categoryMenuClickCommand;
        private DelegateCommand<string> _resetToDefaultClickCommand;
        private DelegateCommand<object> _autoActionCompleteCommand;
        private DelegateCommand<string> _actionClickCommand;
        private DelegateCommand<string> _listItemChangeCommand;
        private DelegateCommand _schedulerTipsCancelCommand;
        private DelegateCommand _schedulerTipsCheckItCommand;
        private bool _schedulerTipsVisible;
        private bool _isNavigateToScanResult;
        private bool _isNavigateToCleanResult;

        private void SchedulerTipsCancel()
        {
            // Dismissing also saves false through the model, so the banner stays hidden on later
            // navigations.
            SchedulerTipsVisible = false;
            _model.SetSchedulerTipsVisible(false);
        }

        private void SchedulerTipsCheckIt()
        {
            // Accepting saves the recommended schedule, reloads the scheduler from it and confirms
            // the dialog, then hides the banner for good.
            SchedulerVM.SaveRecommendValues();
            SchedulerVM.InitializeValues();
            SchedulerVM.DialogCommand.Execute(CommonButtonAction.Complete);
            _model.SetSchedulerTipsVisible(false);
            SchedulerTipsVisible = false;
        }

        private void OnExitTutorialEvent(ExitTutorialEventData data)
        {
            // Reads the saved visibility again, so a banner dismissed earlier stays hidden after
            // the tutorial.
            SchedulerTipsVisible = _model.GetSchedulerTipsVisible();
        }

        internal void OnLoaded()
        {
            // Only the first load sends the status request. Later loads do nothing, and navigation
            // sends the later requests.
            if (!_initialized)
            {
                SendPipeToOptimizerHelper(SystemOptimizer.ServiceOperator.SERVICESTATUS);
                _initialized = true;
            }
        }
    }
}

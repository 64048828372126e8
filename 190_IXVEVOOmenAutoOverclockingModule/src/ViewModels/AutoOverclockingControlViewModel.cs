/*
 * Drives the overclocking page: it works out which overclocking features the machine supports,
 * shows the sanity-check panel with a reason when support is missing, and otherwise builds the top
 * menu of CPU, Preset and Memory tabs. Detection in OnDriverDetectEvent runs only while the page
 * is active, which OnNavigatedTo turns on and OnNavigatedFrom turns off. The result goes into
 * initOCPageState, which GetTopNavMenuCollection and the rest of OnNavigatedTo then read. Menu
 * clicks and follow-up navigation go through the Prism region manager into OCMainContentRegion. A
 * power-event handler shows or removes a power-cord notice depending on whether AC power is
 * plugged in.
 */
using IXVEVO.Omen.AutoOverclockingModule.Enums;
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.AutoOverclockingModule.Views;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.Core.Common.MessageHook.Struct;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    /// <summary>
    /// Prism navigation target for the overclocking page; Prism calls the INavigationAware members
    /// when the page is entered or left.
    /// </summary>
    public class AutoOverclockingControlViewModel : BindableBase, INavigationAware
    {
        IRegionManager _regionManager;
        IAutoOverclockingControlModel _model;
        IMenuItem _moduleHeader;
        ObservableCollection<IMenuItem> _topNavMenuCollection;
        DelegateCommand<string> _topNavMenuClickCommand;
        StartupSanityCheckControlViewModel _sanityCheckVM;
        /// <summary>
        /// Set only after detection reaches a supported state; OnNavigatedTo reads it so detection
        /// does not run again on later visits. An Error result leaves it false, so detection is
        /// retried on the next visit.
        /// </summary>
        bool isAutoOCInited = false;
        /// <summary>
        /// Gate for OnDriverDetectEvent: driver events that arrive while the page is not shown only
        /// hide the loading animation.
        /// </summary>
        bool isAutoOCActived = false;
        bool _oCCLoadGifVisible;
        /// <summary>
        /// Starts at Error and is assigned only inside OnDriverDetectEvent, where the Intel and
        /// memory checks raise it to IntelInit, MemoryInit or IntelMemoryInit.
        /// </summary>
        InitOCPageState initOCPageState = InitOCPageState.Error;

        public IMenuItem ModuleHeader
        {
            get { return _moduleHeader; }
            set { SetProperty(ref _moduleHeader, value); }
        }

        public ObservableCollection<IMenuItem> TopNavMenuCollection
        {
            get { return _topNavMenuCollection; }
            set { SetProperty(ref _topNavMenuCollection, value); }
        }

        public string BackgroundImage
            => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        public DelegateCommand<string> TopNamMenuClickCommand
        {
            // Created on first use, and the same instance is handed to every top menu item, so all
            // tabs route through TopNavMenuClick.
            get { return _topNavMenuClickCommand ?? (_topNavMenuClickCommand = new DelegateCommand<string>(TopNavMenuClick)); }
        }

        public StartupSanityCheckControlViewModel SanityCheckVM
        {
            get { return _sanityCheckVM; }
            set { SetProperty(ref _sanityCheckVM, value); }
        }
        public MSFTMemoryIntegrityVM MSFTMemoryIntegrity { get; set; }

        public bool OCCLoadGifVisible
        {
            get { return _oCCLoadGifVisible; }
            set { SetProperty(ref _oCCLoadGifVisible, value); }
        }
        public CommonConfirmDialogViewModel CommonDialogVM { get; set; }

        public AutoOverclockingControlViewModel(IAutoOverclockingControlModel model, IRegionManager regionManager)
        {
            // The loading animation stays visible until the first driver-detect event arrives.
            OCCLoadGifVisible = true;
            OmenPubSubEventBase<DriverDetectEvent, DriverDetecInfo>.Instance.Subscribe(OnDriverDetectEvent);

            // The memory-integrity notice follows the VBS flag; OnNavigatedTo reads the flag again
            // on every visit.
            MSFTMemoryIntegrity = new MSFTMemoryIntegrityVM { MenuVisibility = UtilitySingleton.Instance.IsVBSEnable };

            _regionManager = regionManager;
            _model = model;
            SanityCheckVM = new StartupSanityCheckControlViewModel();
            // The sanity panel targets the Intel SDK and stays collapsed until a failure path in
            // OnDriverDetectEvent or an Error result makes it visible.
            SanityCheckVM.OmenSdkUpdateType = OmenSdkUpdateType.INTELSDK;
            SanityCheckVM.ControlVisibility = Visibility.Collapsed;

            ModuleHeader = GetModuleHeaderItem();
            // Built once; its content is hidden until the Intel platform reports OutOfSupport.
            CommonDialogVM = GetCommonDialogVM();
        }

        private CommonConfirmDialogViewModel GetCommonDialogVM()
        {
            return new CommonConfirmDialogViewModel()
            {

                TextBorderMaxWidth = 600,
                DialogContent = new MenuItem
                {
                    MenuName = Resources.Text_OC_Out_Of_Support,
                },
                ButtonCollection = null
            };
        }


        /// <summary>
        /// Sets initOCPageState from two independent checks and then builds the menu. For example,
        /// a supported Intel CPU plus a memory service gives IntelMemoryInit; only the memory
        /// service gives MemoryInit; neither gives Error, which shows the sanity panel and stops.
        /// </summary>
        void OnDriverDetectEvent(DriverDetecInfo obj)
        {
            OCCLoadGifVisible = false;


            #region 根據不同流程 調用不同流程的 vm 
            // Events that arrive while the page is inactive end here; detection runs on the next
            // visit instead.
            if (!isAutoOCActived)
            {
                return;
            }
            #region check is support intel
            // The state becomes IntelInit as soon as the CPU matches, even when the XTU version or
            // the platform check then fails; those failures only add warnings to the sanity panel.
            if (_model.CheckIsSupportIntelOCCPU(DeviceModel.ThisSystemID, HardwareInfo.ProcessorNameParts))
            {
                initOCPageState = InitOCPageState.IntelInit;
                // An outdated XTU version records XTUOOD as the fail reason, reports it through
                // SetOcSdkFailGaEvent, and shows the out-of-date message with a download link
                // instead of the network message.
                if (!DeviceLibSingletonModel.Instance.CheckXTUVersionSupport())
                {
                    OmenHsaClient.IntelSDKInitFailReason = Core.Common.Enums.OverClockingSDKFailReason.XTUOOD;
                    SanityCheckUtilities.SetOcSdkFailGaEvent(SanityCheckVM);
                    SanityCheckVM.ControlVisibility = Visibility.Visible;
                    SanityCheckVM.NetworkMsgVisibility = Visibility.Collapsed;
                    SanityCheckVM.DeviceWarningMessage = Resources.Text_Sanity_Sdk_OutOfDate;
                    SanityCheckVM.ServiceStopNotifierVisibility = Visibility.Collapsed;
                    SanityCheckVM.SupportLink = "https://ftp.vendor.example/pub/softpaq/sp96001-96500/sp96167.exe";
                }
                else
                {
                    // The platform support level is queried with the view the model returns from
                    // GetOCUVGUIView.
                    var xTUPlatform = _model.IsIntelOCSupport(_model.GetOCUVGUIView());

                    if (xTUPlatform != Core.Common.IntelSDK.Models.XTUPlatformSupport.Support)
                    {
                        //API不支持 如果是RS1 之類的伏筆就封掉核顯超 ;

                        if (xTUPlatform == Core.Common.IntelSDK.Models.XTUPlatformSupport.SupportWithError)
                        {
                            // A lost service function gets a fixed English message and no update
                            // button, because there is nothing to download.
                            if (OmenHsaClient.IntelSDKInitFailReason == Core.Common.Enums.OverClockingSDKFailReason.SERVICE_FUNCTION_LOST)
                            {

                                SanityCheckVM.DeviceWarningMessage = "XTU Service Function Lost.";
                                SanityCheckVM.UpdateButtonVisibility = Visibility.Collapsed;
                                SanityCheckUtilities.SetOcSdkFailGaEvent(SanityCheckVM);
                            }
                            else
                            {
                                // The description array is read as header text at index 0 and
                                // message text at index 1. A 24-pin PSU reason uses a Reminder
                                // header; every other reason uses a Warning header.
                                string[] strarry = SanityCheckUtilities.GetIntelSdkFailReasonDesc();
                                HeaderBackgroundTypes warmtype = OmenHsaClient.IntelSDKInitFailReason == Core.Common.Enums.OverClockingSDKFailReason.Intel_24PSU ? HeaderBackgroundTypes.Reminder : HeaderBackgroundTypes.Warning;
                                SanityCheckVM.HeaderItem = SanityCheckVM.GenerateHeaderItem(warmtype, strarry[0]);
                                SanityCheckVM.DeviceWarningMessage = strarry[1];
                                SanityCheckUtilities.SetOcSdkFailGaEvent(SanityCheckVM);
                            }
                            SanityCheckVM.NetworkDriverUpdateVisibility = Visibility.Collapsed;
                            SanityCheckVM.ControlVisibility = Visibility.Visible;
                        }
                        else if (xTUPlatform == Core.Common.IntelSDK.Models.XTUPlatformSupport.OutOfSupport)
                        {
                            // OutOfSupport only reveals the out-of-support dialog text; the sanity
                            // panel is left unchanged.
                            CommonDialogVM.DialogContent.MenuVisibility = true;
                        }
                    }
                }
            }
            #endregion
            #region check is support memory
            // The memory check runs whether or not the Intel check succeeded, and it only changes
            // the state when it finds the memory service.
            if (_model.GetMemoryServiceFromWMI())
            {
                if (initOCPageState == InitOCPageState.IntelInit)
                {
                    initOCPageState = InitOCPageState.IntelMemoryInit;
                }
                else
                {
                    initOCPageState = InitOCPageState.MemoryInit;
                }
            }
            #endregion
            // 不支持的情況
            if (initOCPageState == InitOCPageState.Error)
            {
                // Unsupported systems see only the sanity panel. Returning here leaves
                // isAutoOCInited false and the menu unbuilt.
                SanityCheckVM.ControlVisibility = Visibility.Visible;
                return;
            }
            // 支持的情況
            TopNavMenuCollection = GetTopNavMenuCollection();

            if (initOCPageState == InitOCPageState.IntelMemoryInit || initOCPageState == InitOCPageState.IntelInit)
            {
                // The power-cord handler is registered only for Intel states; a memory-only page
                // never shows the power notice.
                OmenHwndSourceHook.Instance.RegisterPowerEvent(PowerEventHandler);
            }

            isAutoOCInited = true;
            (this).LogInfo($"AutoOverclockingControlViewModel OnDriverDetectEvent() Sender [{obj.EventSender}] Th [{obj.IsDriverDetectThreadRuning}]");

            // Navigation is posted to the UI dispatcher. It happens only when EventSender is 0;
            // OnNavigatedTo passes 1 when it calls this method directly, so it does not re-enter
            // itself.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // 跳頁
                if (obj.EventSender == 0)
                    OnNavigatedTo(new NavigationContext(null, new Uri("AutoOverclockingControl", UriKind.RelativeOrAbsolute)));
            }));
            #endregion

        }

        /// <summary>
        /// Header shown above the module, using the shared TotalBandwidthUsageButtonStyle from
        /// application resources.
        /// </summary>
        public IMenuItem GetModuleHeaderItem()
        {
            return new MenuItem
            {
                MenuName = Properties.Resources.Text_Overclocking,
                MenuStyle = Application.Current.Resources["TotalBandwidthUsageButtonStyle"] as Style
            };
        }

        /// <summary>
        /// Returns CPU and Preset items for Intel states, with CPU checked by default, and appends
        /// Memory for IntelMemoryInit. For MemoryInit and Error the result is null.
        /// </summary>
        ObservableCollection<IMenuItem> GetTopNavMenuCollection()
        {
            ObservableCollection<IMenuItem> obCollection = null;

            if (initOCPageState == InitOCPageState.IntelMemoryInit || initOCPageState == InitOCPageState.IntelInit)
            {
                obCollection = new ObservableCollection<IMenuItem>();
                MenuItem menuItemCpu = new MenuItem
                {
                    MenuName = Resources.Text_Cpu,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_cpu_inactive@2x.png",
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_cpu_active@2x.png",
                    MenuGroupName = "AutoOverclocking",
                    MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style,
                    MenuCommand = TopNamMenuClickCommand,
                    MenuData = TopNavMenu.CPU.ToString(),
                    MenuChecked = true
                };

                MenuItem menuItemPrefer = new MenuItem
                {
                    MenuName = Properties.Resources.Text_Preset,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_preset_inactive@2x.png",
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_preset_active@2x.png",
                    MenuGroupName = "AutoOverclocking",
                    MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style,
                    MenuCommand = TopNamMenuClickCommand,
                    MenuData = TopNavMenu.Preset.ToString()
                };
                
                obCollection.Add(menuItemCpu);
                obCollection.Add(menuItemPrefer);
            }

            // Memory is added only when the Intel items exist, so obCollection is already created
            // at this point.
            if (initOCPageState == InitOCPageState.IntelMemoryInit)
            {
                MenuItem menuItemMemory = new MenuItem
                {
                    MenuName = Resources.Text_Memory,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/memory_inactive.png",
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/memory_active.png",
                    MenuGroupName = "AutoOverclocking",
                    MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style,
                    MenuCommand = TopNamMenuClickCommand,
                    MenuData = TopNavMenu.Memory.ToString()
                };
                obCollection.Add(menuItemMemory);
            }
            return obCollection;
        }

        void TopNavMenuClick(string obj)
        {
            // Enum.Parse throws on a string that is not a TopNavMenu name. MenuData is always set
            // from TopNavMenu.ToString, so clicks round-trip to a valid value.
            switch ((TopNavMenu)Enum.Parse(typeof(TopNavMenu), obj))
            {
                case TopNavMenu.CPU:
                    _regionManager.RequestNavigate("OCMainContentRegion", "AutoOverclockingCpuControl");
                    break;
                case TopNavMenu.Preset:
                    _regionManager.RequestNavigate("OCMainContentRegion", "AutoOverclockingPresetControl");
                    break;
                case TopNavMenu.Memory:
                    _regionManager.RequestNavigate("OCMainContentRegion", "AutoOverclockingMemoryControl");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Marks the page active and runs the sanity check. If the driver-detection thread is still
        /// running, it returns and waits for that thread's event, which calls back with EventSender
        /// 0. Otherwise it runs detection once itself and then picks which view to show.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            isAutoOCActived = true;
            SanityCheckUtilities.RunSanityCheck(SanityCheckVM, null);

            if (!BaseDriverDetection.IsDriverCheckThreadRuning)
            {
                if (!isAutoOCInited)
                {
                    OnDriverDetectEvent(new DriverDetecInfo()
                    {
                        EventSender = 1,
                        IsDriverDetectThreadRuning = false,
                    });
                }

                (this).LogInfo($"AutoOverclockingControlViewModel:OnNavigatedTo() Driver Thread [{BaseDriverDetection.IsDriverCheckThreadRuning}] UV Inited [{isAutoOCInited}]");
            }
            else
            {
                return;
            }


            // 檢查是否IMC Needs Attention
            MSFTMemoryIntegrity.MenuVisibility = UtilitySingleton.Instance.IsVBSEnable;
            if (MSFTMemoryIntegrity.MenuVisibility)
                return;

            // 不支持的情況 只顯示檢查面板
            if (initOCPageState == InitOCPageState.Error)
                return;

            // 如果只有記憶體 直接讓他顯示記憶體
            if (initOCPageState == InitOCPageState.MemoryInit)
            {
                _regionManager.RequestNavigate("OCMainContentRegion", "AutoOverclockingMemoryControl");
                return;
            }

            // Only a direct entry with this URI shows the getting-started tutorial, once, or
            // otherwise publishes the third-level menu.
            if (navigationContext.Uri.OriginalString == "AutoOverclockingControl")
            {
                if (!_model.TutorialVisited)
                {
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("RegionManager", _regionManager);
                    _regionManager.RequestNavigate("FeatureRegion", "AutoOverclockingGettingStartControl", parameters);
                }
                else
                {
                    Mediator.EventAggregator.GetEvent<ThirdMenuChange>().Publish(TopNavMenuCollection);
                }

                // Other Intel overclocking views are told that the module was navigated to.
                OmenPubSubEventBase<OverclockingIntelEvent<SwitchViewEnum>, SwitchViewEnum>.Instance.Publish(SwitchViewEnum.ModuleNavigateTo);


                // A made-up power event with the same Msg and Flags values that PowerEventHandler
                // filters on. It updates the power-cord notice to the current AC state on entry,
                // without waiting for a real event.
                PowerEventObject obj = default;

                obj.Payload.Msg = 0x0218;
                obj.Payload.Flags = (IntPtr)10;
                PowerEventHandler(obj);
            }

            if (initOCPageState == InitOCPageState.MemoryInit)
            {
                _regionManager.RequestNavigate("OCMainContentRegion", "AutoOverclockingMemoryControl");
            }
        }

        /// <summary>
        /// Prism always reuses this instance instead of creating a new page.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Clearing the active flag makes later driver events return early, and publishing null
        /// clears the third-level menu.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            isAutoOCActived = false;
            Mediator.EventAggregator.GetEvent<ThirdMenuChange>().Publish(null);
        }



        /// <summary>
        /// Acts only on a message with Msg 0x0218 and Flags 10; any other power message is ignored.
        /// </summary>
        private void PowerEventHandler(PowerEventObject arg)
        {
            PowerEventObject msg = arg;
            if (msg.Payload.Msg == 0x0218 && (int)msg.Payload.Flags == 10)
            {
                if (Utility.IsACPluggedIn())
                {
                    // On AC power, any notice in the region is removed.
                    _regionManager.Regions["PowerCordAwarenessRegion"].RemoveAll();
                }
                else
                {
                    // On battery, the power-cord notice is registered with its region and
                    // navigated to.
                    _regionManager.RegisterViewWithRegion("PowerCordAwarenessRegion", typeof(AutoOverclockingPowerCoreAwarenessControl));
                    _regionManager.RequestNavigate("PowerCordAwarenessRegion", "AutoOverclockingPowerCoreAwarenessControl");
                }
            }
        }
    }
}

/*
 * Drives the undervolting page. It tracks whether the page is shown, handles driver-detection
 * events by asking the model whether overclocking is supported, and then shows a sanity-check
 * panel, a memory-integrity panel, an out-of-support dialog or the normal page. OnNavigatedTo and
 * OnDriverDetectEvent call each other: navigation triggers one detection pass, and a detection
 * event whose sender is 0 re-runs navigation on the UI thread. When no sanity panel is showing,
 * navigation publishes the tab menu, checks the BIOS version against a per-device-type table of
 * system IDs and queries the BIOS over WMI. It then sends analytics and stores the check result in
 * the current-user registry.
 */
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.MessageHook.Struct;
using IXVEVO.Omen.Core.Common.WMI;
using IXVEVO.Omen.Core.Model.Device.Models;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Enums;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    /// <summary>
    /// AutoUnderVoltageControlViewModel viewmodel for the AutoUnderVoltageControl view.
    /// </summary>
    public class AutoUnderVoltageControlViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Result of GetBIOSState. The numeric values are written to the registry as a DWORD, so
        /// success is stored as 0.
        /// </summary>
        private enum BIOSCheckState
        {
            BIOSCheckSuccess = 0,
            WMINotReady,
            IntelSGXEnabled,
        }
        
        /// <summary>
        /// Set only in the default branch of OnDriverDetectEvent. Once it is true, OnNavigatedTo
        /// stops starting its own detection pass.
        /// </summary>
        private bool isUndervoltingInited;
        /// <summary>
        /// True from OnNavigatedTo until OnNavigatedFrom. OnDriverDetectEvent ignores events while
        /// it is false, apart from hiding the loading animation.
        /// </summary>
        private bool isUnderVoltingActived;

        private bool _isWMINotReady;
        /// <summary>
        /// Raised by OnNavigatedTo when GetBIOSState returns IntelSGXEnabled, together with
        /// WMICheckMessage.
        /// </summary>
        public bool IsWMINotReady
        {
            get { return _isWMINotReady; }
            set { SetProperty(ref _isWMINotReady, value); }
        }

        private bool _isBIOSNotReady;
        /// <summary>
        /// Raised by OnNavigatedTo when GetBIOSState returns WMINotReady.
        /// </summary>
        public bool IsBIOSNotReady
        {
            get { return _isBIOSNotReady; }
            set { SetProperty(ref _isBIOSNotReady, value); }
        }

        /// <summary>
        /// Link item whose target comes from the model's GetBIOSDownloadLink lookup against
        /// _platformDict for this device type and system ID.
        /// </summary>
        public IMenuItem BIOSCheckItem { get; set; }

        private string _wmiCheckMessage;
        public string WMICheckMessage
        {
            get { return _wmiCheckMessage; }
            set { SetProperty(ref _wmiCheckMessage, value); }
        }

        private bool _oCCLoadGifVisible;
        /// <summary>
        /// Starts true in the constructor and is cleared by the first driver-detect event, whatever
        /// that event's outcome.
        /// </summary>
        public bool OCCLoadGifVisible
        {
            get { return _oCCLoadGifVisible; }
            set { SetProperty(ref _oCCLoadGifVisible, value); }
        }

        public ObservableCollection<IMenuItem> MoreInfoURICollection { get;   set; }


        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }

        private DelegateCommand<string> _topNavMenuClickCommand;
        /// <summary>
        /// Created lazily on first access and then reused. The tab items in GetTopNavMenuCollection
        /// bind to it.
        /// </summary>
        public DelegateCommand<string> TopNamMenuClickCommand => _topNavMenuClickCommand ?? (_topNavMenuClickCommand = new DelegateCommand<string>(OnTopNavMenuClick));


        private DelegateCommand<string> _hyperlinkClickCommand;
        public DelegateCommand<string> HyperlinkClickCommand => _hyperlinkClickCommand ?? (_hyperlinkClickCommand = new DelegateCommand<string>(OnHyperlinkClick));

        private void OnHyperlinkClick(string obj)
        {
            // UseShellExecute lets the shell open the string with its default handler, so a web
            // link opens in the browser instead of being run as an executable.
            Process.Start(new ProcessStartInfo(obj) { UseShellExecute = true });
        }

        private void OnTopNavMenuClick(string obj)
        {
            // The string is the name of a TopNavMenu value, taken from the tab's MenuData. A name
            // that is not a member makes Enum.Parse throw, and values other than the two cases
            // below do nothing.
            TopNavMenu menu = (TopNavMenu)Enum.Parse(typeof(TopNavMenu), obj);
            switch (menu)
            {
                case TopNavMenu.Preset:
                    _regionManager.RequestNavigate("OCMainContentRegion", "AutoOverclockingPresetControl");
                    break;
                case TopNavMenu.UnderVoltage:
                    // The same tab leads to one of two views, depending on which undervolting GUI
                    // the model reports for this machine.
                    string biosSelect = _model.GetOCUVGUIView() == OCUVGUIView.BIOSUndervolting ? "AutoUnderVoltageMainBIOSControl" : "AutoUnderVoltageMainControl";
                    _regionManager.RequestNavigate("OCMainContentRegion", biosSelect);
                    break;
            }
        }
        
        public StartupSanityCheckControlViewModel SanityCheckVM { get; set; }

        public IMenuItem IntelSGXImage { get; set; }

        public MSFTMemoryIntegrityVM MSFTMemoryIntegrity { get; set; }

        public CommonConfirmDialogViewModel CommonDialogVM { get; set; }

        protected IRegionManager _regionManager;
        protected IAutoOverclockingControlModel _model;
        /// <summary>
        /// Lookup of device type to platform entries, each with a minimum BIOS version, a BIOS
        /// download link and the system IDs it covers. CheckBIOSMinVersion and the model's
        /// download-link lookup read it.
        /// </summary>
        private Dictionary<DeviceEnums.DeviceType, List<PlatformInfo>> _platformDict;
        public AutoUnderVoltageControlViewModel(IRegionManager regionManager, IAutoOverclockingControlModel cpuModel)
        {
            // Keeps the loading animation visible until OnDriverDetectEvent runs.
            OCCLoadGifVisible = true;

            OmenPubSubEventBase<DriverDetectEvent, DriverDetecInfo>.Instance.
                Subscribe(OnDriverDetectEvent);

            MSFTMemoryIntegrity = new MSFTMemoryIntegrityVM
            {
                MenuVisibility = false
            };

            _regionManager = regionManager;
            _model = cpuModel;
            SanityCheckVM = new StartupSanityCheckControlViewModel();
            SanityCheckVM.OmenSdkUpdateType = OmenSdkUpdateType.INTELSDK;
            // Needs _model to be assigned first, because GetTopNavMenuCollection asks it for the
            // GUI view.
            TopNavMenuCollection = GetTopNavMenuCollection();

            // The system IDs are matched as exact strings against DeviceModel.ThisSystemID. An ID
            // listed under one device type is never looked up under another.
            _platformDict = new Dictionary<DeviceEnums.DeviceType, List<PlatformInfo>>()
            {
                {
                    DeviceEnums.DeviceType.Desktop,
                    new List<PlatformInfo>()
                    {
                        new PlatformInfo()
                        {
                            Cycle = PlatformCycle.Platform19C1,
                            DetaileInfo = new PlatformDetailInfo()
                            {
                                MinBIOSVer = "F.33",
                                UndervoltingBIOS = "https://downloads.example/bios/sp110185.exe",
                                SSIDList = new string[]
                                {
                                    "8600",
                                    "8601",
                                    "8602",
                                    "8605",
                                    "8606"
                                }
                            }
                        },
                        new PlatformInfo()
                        {
                            Cycle = PlatformCycle.Platform20C1,
                            DetaileInfo = new PlatformDetailInfo()
                            {
                                MinBIOSVer = "F.15",
                                UndervoltingBIOS = "https://downloads.example/bios/sp110184.exe",
                                SSIDList = new string[]
                                {
                                    "8607",
                                    "8746",
                                    "8747",
                                    "8749",
                                    "874A"
                                }
                            }
                        }
                    }
                },
                {
                    DeviceEnums.DeviceType.AIO,
                    new List<PlatformInfo>()
                    {
                        new PlatformInfo()
                        {
                            Cycle = PlatformCycle.Platform19C1,
                            DetaileInfo = new PlatformDetailInfo()
                            {
                                MinBIOSVer = "F.33",
                                UndervoltingBIOS = "https://downloads.example/bios/sp110185.exe",
                                SSIDList = new string[]
                                {
                                    "8603",
                                    "8604",
                                }
                            }
                        },
                        new PlatformInfo()
                        {
                            Cycle = PlatformCycle.Platform20C1,
                            DetaileInfo = new PlatformDetailInfo()
                            {
                                MinBIOSVer = "F.15",
                                UndervoltingBIOS = "https://downloads.example/bios/sp110184.exe",
                                SSIDList = new string[]
                                {
                                    "8748",
                                }
                            }
                        }
                    }
                },
                { DeviceEnums.DeviceType.Workstation,
                    new List<PlatformInfo>()
                    {
                        new PlatformInfo()
                        {
                            Cycle = PlatformCycle.Platform20C1,
                            DetaileInfo = new PlatformDetailInfo()
                            {
                                MinBIOSVer = "F.06",
                                UndervoltingBIOS = "https://downloads.example/bios/sp110270.exe",
                                SSIDList = new string[]
                                {
                                    "878A",
                                    "878B",
                                    "878C",
                                }
                            }
                        }
                    }
                }
            };


            IntelSGXImage = new MenuItem()
            {
                MenuImage = "/IXVEVO.Omen.AutoOverclockingModule;component/Assets/icon_intel sgx@3x.png"
            };            
            // Must run after _platformDict is built, because the table is passed in here.
            string dlLink = _model.GetBIOSDownloadLink(_platformDict, DeviceModel.DeviceType, DeviceModel.ThisSystemID);
            BIOSCheckItem = new MenuItem
            {
                MenuName = Properties.Resources.Text_Undervolting_Check_BIOS,
                MenuData = dlLink,
                MenuCommand = HyperlinkClickCommand
            };

            MoreInfoURICollection = GetMoreInfoURI();
            CommonDialogVM = GetCommonDialogVM();
        }

        private CommonConfirmDialogViewModel GetCommonDialogVM()
        {
            // No buttons are set. The dialog stays hidden until OnDriverDetectEvent sets
            // DialogContent.MenuVisibility when support is reported as OutOfSupport.
            return new CommonConfirmDialogViewModel
            {
                TextBorderMaxWidth = 600,
                DialogContent = new MenuItem()
                {
                    MenuName = Core.UI.Common.Properties.Resources.Text_OC_Out_Of_Support
                },
                ButtonCollection = null,
            };
        }

        /// <summary>
        /// async void, so callers are not told when it finishes. When OnNavigatedTo calls it,
        /// everything up to the dispatcher await in the default branch runs synchronously,
        /// including setting isUndervoltingInited.
        /// </summary>
        private async void OnDriverDetectEvent(DriverDetecInfo obj)
        {
            OCCLoadGifVisible = false;
            if (!isUnderVoltingActived)
            {
                return;
            }

            OCUVGUIView uvGUIView = _model.GetOCUVGUIView();
            // In the CPU overclocking view, an unsupported XTU version shows the out-of-date panel
            // and returns before support is checked at all.
            if (uvGUIView == OCUVGUIView.CPUOC && !DeviceLibSingletonModel.Instance.CheckXTUVersionSupport())
            {
                SanityCheckVM.ControlVisibility = Visibility.Visible;
                
                HeaderBackgroundTypes colorType = HeaderBackgroundTypes.Error;
                String errorMsg = Core.UI.Common.Properties.Resources.Text_Sanity_Title_Error_Intel_Xtu_Version_Out_Of_Date;
                String warningMsg = Core.UI.Common.Properties.Resources.Text_Sanity_Sdk_OutOfDate;
                
                SanityCheckVM.HeaderItem = SanityCheckVM.GenerateHeaderItem(colorType, errorMsg);
                SanityCheckVM.DeviceWarningMessage = warningMsg;
                SanityCheckVM.NetworkDriverUpdateVisibility = Visibility.Collapsed;
                SanityCheckVM.NetworkMsgVisibility = Visibility.Collapsed;
                SanityCheckVM.ServiceStopNotifierVisibility = Visibility.Collapsed;
                SanityCheckVM.SupportLink = "ftp://downloads.example/sdk/sp96167.exe";

                return;
            }

            switch (_model.IsIntelOCSupport(uvGUIView))
            {
                /** SDK failure */
                case XTUPlatformSupport.SupportWithError:
                    switch (uvGUIView)
                    {
                        case OCUVGUIView.CPUOC:
                            // Leaves an already visible sanity panel untouched, so its earlier
                            // header and message are kept.
                            if (SanityCheckVM.ControlVisibility != Visibility.Visible)
                            {
                                if (OmenHsaClient.IntelSDKInitFailReason == OverClockingSDKFailReason.SERVICE_FUNCTION_LOST)
                                {
                                    SanityCheckVM.DeviceWarningMessage = "XTU Service Funtion Lost.";
                                    SanityCheckVM.UpdateButtonVisibility = System.Windows.Visibility.Collapsed;
                                }
                                else
                                {
                                    String[] resourcekey = SanityCheckUtilities.GetIntelSdkFailReasonDesc();
                                    // resourcekey[0] becomes the header text and resourcekey[1]
                                    // the warning message. An HP_DISABLED reason gets a
                                    // warning-coloured header, and every other reason gets an
                                    // error-coloured one.
                                    HeaderBackgroundTypes colorType = (OmenHsaClient.IntelSDKInitFailReason == OverClockingSDKFailReason.HP_DISABLED)
                                        ? HeaderBackgroundTypes.Warning
                                        : HeaderBackgroundTypes.Error;
                                    SanityCheckVM.HeaderItem = SanityCheckVM.GenerateHeaderItem(colorType, resourcekey[0]);
                                    SanityCheckVM.DeviceWarningMessage = resourcekey[1];
                                }
                                SanityCheckVM.NetworkDriverUpdateVisibility = Visibility.Collapsed;
                                SanityCheckVM.ControlVisibility = Visibility.Visible;
                            }
                            break;

                        case OCUVGUIView.BIOSUndervolting:
                            // In the BIOS undervolting view, an IsIntelTGLI5 machine gets the
                            // device-missing panel and an analytics event. Any other machine shows
                            // the memory-integrity panel instead.
                            if (AutoOverclockingSingletonModel.Instance.IsIntelTGLI5)
                            {
                                SanityCheckVM.DeviceWarningMessage = Core.UI.Common.Properties.Resources.Text_DeviceMissing;
                                SanityCheckVM.UpdateButtonVisibility = System.Windows.Visibility.Collapsed;
                                SanityCheckVM.NetworkDriverUpdateVisibility = Visibility.Collapsed;
                                SanityCheckVM.ControlVisibility = Visibility.Visible;
                                SanityCheckVM.TrackGaData(StartupSanityCheckGA.ScreenView.View_HP_related_device_missing_warning, StartupSanityCheckGA.Category.UnderVolting, StartupSanityCheckGA.Label.Hp_related_device_missing);
                            }
                            else
                            {
                                MSFTMemoryIntegrity.MenuVisibility = true;
                            }
                            break;
                    }
                    break;

                case XTUPlatformSupport.OutOfSupport:
                    // Shows the out-of-support dialog. No sanity panel is set here, so
                    // OnNavigatedTo continues past its visibility check.
                    CommonDialogVM.DialogContent.MenuVisibility = true;
                    break;

                // Any support result other than SupportWithError or OutOfSupport ends up here. Only an
                // event sent by the driver model re-runs navigation, and it does so on the UI
                // thread.
                default:
                    isUndervoltingInited = true;
                    this.LogInfo(
                        $"{"DEBUGCING: Undervolting"} OnDriverDetectEvent() Sender [{obj.EventSender}] Th [{obj.IsDriverDetectThreadRuning}]");
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (obj.EventSender == 0 /* sent by the driver detection */)
                        {
                            OnNavigatedTo(null);
                        }
                    }));



                    break;
            }
        }

        private ObservableCollection<IMenuItem> GetMoreInfoURI()
        {
            return new ObservableCollection<IMenuItem>()
            {
                 new MenuItem
                {
                    MenuName = Properties.Resources.Text_Undervolting_info_1,
                    MenuData = "https://plundervolt.com/",
                    MenuCommand = HyperlinkClickCommand
                },
                 new MenuItem
                {
                    MenuName = Properties.Resources.Text_Undervolting_info_2,
                    MenuData = "https://software.intel.com/content/www/us/en/develop/topics/software-guard-extensions.html",
                    MenuCommand = HyperlinkClickCommand
                },
                 new MenuItem
                {
                    MenuName = Properties.Resources.Text_Undervolting_info_3,
                    MenuData = "https://www.intel.com/content/www/us/en/security-center/advisory/intel-sa-00289.html",
                    MenuCommand = HyperlinkClickCommand
                },

            };
        }

        private ObservableCollection<IMenuItem> GetTopNavMenuCollection()
        {
            // The BIOS undervolting view has no tabs. The null returned here is what OnNavigatedTo
            // then publishes, the same value OnNavigatedFrom publishes to hide the menu.
            if (_model.GetOCUVGUIView() == OCUVGUIView.BIOSUndervolting)
            {
                return null;
            }

            // Starts checked, so the CPU tab is selected when the menu first appears. Both tabs
            // share a group name, so checking one unchecks the other.
            MenuItem CpuTab = new MenuItem
            {
                MenuName = Core.UI.Common.Properties.Resources.Text_Cpu,
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_cpu_inactive@2x.png",
                MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_cpu_active@2x.png",
                MenuGroupName = "AutoUnderVoltage",
                MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style,
                MenuCommand = TopNamMenuClickCommand,
                MenuData = TopNavMenu.UnderVoltage.ToString(),
                MenuChecked = true,
                MenuAutomationId= "UndervoltingCpuTab"
            };

            return new ObservableCollection<IMenuItem>
            {
                CpuTab,
                new MenuItem
                {
                    MenuName = Properties.Resources.Text_Preset,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_preset_inactive@2x.png",
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_preset_active@2x.png",
                    MenuGroupName = "AutoUnderVoltage",
                    MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style,
                    MenuCommand = TopNamMenuClickCommand,
                    MenuData = TopNavMenu.Preset.ToString(),
                    MenuAutomationId= "UndervoltingPresetTab"
                }
            };
        }


        #region INavigation Implemention
        /// <summary>
        /// Returning true makes Prism reuse this instance for every navigation to the view, so the
        /// flags and panels persist between visits.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Marks the page inactive so later driver-detect events are ignored until the next
            // OnNavigatedTo.
            isUnderVoltingActived = false;
            //Hide the ThirdRow Menu
            Mediator.EventAggregator.GetEvent<ThirdMenuChange>().
                Publish(null);
        }

        /// <summary>
        /// Runs the shared sanity check, refreshes the SDK fail reason, and overwrites the panel
        /// with an error header and message for any reason other than SUCCESS.
        /// </summary>
        private async Task RunSanityCheck()
        {
            await SanityCheckUtilities.RunSanityCheck(SanityCheckVM);

            OmenHsaClient.CheckIntelServiceFailReason();
            if (OmenHsaClient.IntelSDKInitFailReason != OverClockingSDKFailReason.SUCCESS)
            {
                string[] resourcekey = SanityCheckUtilities.GetIntelSdkFailReasonDesc();
                string errorMsg = resourcekey[0];
                string warningMsg = resourcekey[1];
                SanityCheckVM.ControlVisibility = System.Windows.Visibility.Visible;
                SanityCheckVM.HeaderItem = SanityCheckVM.GenerateHeaderItem(HeaderBackgroundTypes.Error, errorMsg);
                SanityCheckVM.DeviceWarningMessage = warningMsg;
                SanityCheckVM.NetworkDriverUpdateVisibility = System.Windows.Visibility.Collapsed;
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            isUnderVoltingActived = true;
            // While the driver-check thread is still running, navigation stops here. The
            // driver-detect event with sender 0 later calls this method again.
            if (!BaseDriverDetection.IsDriverCheckThreadRuning)
            {
                // Sender 1 keeps the handler's default branch from calling back into this method,
                // which avoids a loop.
                if (!isUndervoltingInited)
                    OnDriverDetectEvent(new DriverDetecInfo(){EventSender = 1 /* sent by this view */, IsDriverDetectThreadRuning =false});

                this.LogInfo($"{"DEBUGCING: Undervolting"} OnNavigatedTo() Driver Thread [{BaseDriverDetection.IsDriverCheckThreadRuning}] UV Inited [{isUndervoltingInited}]");
            }
            else
                return;

            // A visible sanity panel means detection found a problem, so the menu, analytics and
            // BIOS check are skipped.
            if (SanityCheckVM.ControlVisibility == System.Windows.Visibility.Visible)
                return;

            // Display the ThirdRow Menu
            Mediator.EventAggregator.GetEvent<ThirdMenuChange>().
                  Publish(TopNavMenuCollection);

            // Made positive and scaled by 1000 for the millivolt analytics field. A CoreVoltage of
            // -0.05 gives 50.
            double VoltageOffsetMV = Math.Abs(_model.GetCurrentProfile().CoreVoltage * 1000);
            var tracking_id = Guid.NewGuid().ToString();
            _model.HPA_SetNewGAUIEvent(tracking_id, "Undervolting", "Launch", "Millivolts", (long)VoltageOffsetMV);

            String subpath = "Undervolting";
            // Chooses the analytics page name: "Undervolting" on success, or one of two suffixed
            // names for the two failure states.
            var biosState = GetBIOSState();
            switch (biosState)
            {
                case BIOSCheckState.WMINotReady:
                    IsBIOSNotReady = true;
                    subpath = "UndervoltingBIOSoutdated";
                    break;
                case BIOSCheckState.IntelSGXEnabled:
                    IsWMINotReady = true;
                    WMICheckMessage = Properties.Resources.Text_Undervolting_Check_SGX;
                    subpath = "UndervoltingDisabledSGX";
                    break;
            }

            tracking_id = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(tracking_id, 19, "Undervolting", false);
            AnalyticsLocator.AnalyticsService.TrackView(tracking_id, "/" + subpath);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "ViewData=" + subpath );

            // CreateSubKey opens the key, or creates it if it does not exist. Both keys are
            // disposed when the using blocks end.
            using (RegistryKey clockOCKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock"))
            using (RegistryKey profilesKey = clockOCKey.CreateSubKey("Profiles"))
            {
                if (biosState == BIOSCheckState.BIOSCheckSuccess)
                {
                    profilesKey.SetValue("BIOSCheck", (int)BIOSCheckState.BIOSCheckSuccess, RegistryValueKind.DWord);
                }
                else
                {
                    // Every failure, including IntelSGXEnabled, is stored as the WMINotReady
                    // value. The return skips the second voltage-offset analytics event.
                    profilesKey.SetValue("BIOSCheck", (int)BIOSCheckState.WMINotReady, RegistryValueKind.DWord);
                    return;
                }
            }

            tracking_id = Guid.NewGuid().ToString();
            _model.HPA_SetNewGAUIEvent(tracking_id, "Undervolting", "VoltageOffset_atLaunch", "Millivolts", (long)VoltageOffsetMV);
        }

        #endregion


        /// <summary>
        /// Returns true, meaning the check is skipped, when the device type is absent from
        /// _platformDict, when no entry lists this system ID, or when the BIOS version starts with
        /// "B". An empty version leaves the result false.
        /// </summary>
        private bool CheckBIOSMinVersion()
        {
            if (_platformDict.ContainsKey(DeviceModel.DeviceType) == false)
                return true;

            bool isBIOSMinVer = false;
            string thisBIOSVer = OmenSMBiosHelper.BIOSVersion;
            var found = _platformDict[DeviceModel.DeviceType]
                            .FirstOrDefault(x => x.DetaileInfo.SSIDList.Contains(DeviceModel.ThisSystemID));

            if (found == null || thisBIOSVer.StartsWith("B"))
            {
                isBIOSMinVer = true;
                return isBIOSMinVer;
            }

            string mimBiosVer = found.DetaileInfo.MinBIOSVer;
            if (!string.IsNullOrEmpty(thisBIOSVer))
            {
                // Compared as ordinal strings ignoring case. For example, "F.35" against "F.33"
                // gives a non-negative result and passes, while "F.15" against "F.33" fails.
                isBIOSMinVer = string.Compare(thisBIOSVer, mimBiosVer, StringComparison.OrdinalIgnoreCase) >= 0;
            }

            return isBIOSMinVer;
        }

        /// <summary>
        /// Starts at WMINotReady, so every early exit returns that state: a version below the
        /// minimum, a null WMI result, a non-zero return code or any exception. Only a reply whose
        /// first byte is 1 gives IntelSGXEnabled, and any other reply gives BIOSCheckSuccess.
        /// </summary>
        private BIOSCheckState GetBIOSState()
        {
            BIOSCheckState WmiCheckResult = BIOSCheckState.WMINotReady;
            try
            {
                if (!CheckBIOSMinVersion())
                    return WmiCheckResult;
                JObject output = ExcuteBIOSWmiCommandAsync(
                        131080, 48, 0, new byte[1], 4);
                if (output == null)
                {
                    this.LogInfo($"{"DEBUGCING: Undervolting"} WMI get NULL");
                    return WmiCheckResult;
                }

                // Reads the reply's "returnCode" field. Any non-zero value is logged and treated
                // as WMINotReady.
                int errorCode = output["returnCode"].ToObject<int>();
                if (errorCode != 0)
                {
                    this.LogInfo($"{"DEBUGCING: Undervolting"} WMI get fail code {errorCode}");
                    return WmiCheckResult;
                }

                byte[] ret = new byte[4];
                // Replaces the array created on the line above with the decoded "returnData"
                // bytes.
                ret = output["returnData"].ToObject<byte[]>();
                this.LogInfo($"{"DEBUGCING: Undervolting"} WMI Data {ret[0]}|{ret[1]}|{ret[2]}|{ret[3]}");

                // Only the first byte decides the state. The other three bytes are only logged.
                if (1 == ret[0])
                {
                    WmiCheckResult = BIOSCheckState.IntelSGXEnabled;
                    return WmiCheckResult;
                }
            }
            catch (Exception e)
            {
                this.LogError($"{"DEBUGCING: Undervolting"} WMI exception " + e.Message);
                return WmiCheckResult;
            }
            WmiCheckResult = BIOSCheckState.BIOSCheckSuccess;

            return WmiCheckResult;
        }

        /// <summary>
        /// Runs the asynchronous WMI call on the thread pool and blocks until it finishes. Any
        /// exception from the call becomes a null return, which GetBIOSState treats as WMINotReady.
        /// </summary>
        private JObject ExcuteBIOSWmiCommandAsync(int cmd, int cmdType, int bufSize, byte[] inData, int outDataLength)
        {
            return Task.Run(async () =>
            {
                try
                {
                    return await OmenHsaClient.ExecuteBiosWmiCommandAsync(cmd, cmdType, bufSize, inData, outDataLength);
                }
                catch (Exception)
                {
                    return null;
                }
            }).Result;
        }

    }
}

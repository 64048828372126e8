/*
 * Runs the headset cooling settings page. On start it reads the saved on/off state and cooling
 * level from the registry through the model, then builds the On/Off mode menu, the
 * Discard/Apply/Reset buttons and the circular slider, and keeps them in step with those two
 * values. Edits from the slider or the mode menu change only CoolingEnable and CoolingLevel, and
 * ShowApplyDiscardButton compares them with the registry to decide whether Discard and Apply are
 * enabled. Apply and Reset send the values to the headset and save them. Discard, and every
 * navigation to the page, reload the saved values. Each button action also sends an analytics
 * event tagged with the headset model.
 */
using IXVEVO.Omen.AccessoryHeadsetCoolingModule.Enums;
using IXVEVO.Omen.AccessoryHeadsetCoolingModule.Models;
using IXVEVO.Omen.AccessoryHeadsetCoolingModule.Properties;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.AccessoryHeadsetCoolingModule.ViewModels
{
    public class AccessoryHeadsetCoolingControlViewModel : BindableBase, INavigationAware, IViewModelBase
    {
        /// <summary>
        /// Protected so a subclass's InitializeHeadsetInfo override can pass its own headset
        /// details to the same model instance.
        /// </summary>
        protected IAccessoryHeadsetCoolingControlModel _accessoryHeadsetCoolingControlModel;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Set by InitializeHeadsetInfo during construction. DiscardApplyMenuClick reads it to pick
        /// the model name sent with analytics.
        /// </summary>
        protected OMENHeadsets HeadsetType;

        #region Topnav, ModuleHeader, ModeMenu
        private ObservableCollection<IMenuItem> _topNavMenuCollection;
        public string BackgroundImage { get { return string.Empty; } }
        public ObservableCollection<IMenuItem> TopNavMenuCollection
        {
            get { return null; }
            set { SetProperty(ref _topNavMenuCollection, value); }
        }
        // Sets the module header name.
        private IMenuItem _moduleHeader;
        public IMenuItem ModuleHeader
        {
            get => _moduleHeader;
            set { SetProperty(ref _moduleHeader, value); }
        }

        private string _modeMenuLabel;
        public string ModeMenuLabel
        {
            get => _modeMenuLabel;
            set => SetProperty(ref _modeMenuLabel, value);
        }

        private ObservableCollection<IMenuItem> _modeMenuCollection;
        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get => _modeMenuCollection;
            set => SetProperty(ref _modeMenuCollection, value);
        }
        public string LevelHigh { get => Resources.Text_High; }
        public string LevelMedium { get => Resources.Text_Medium; }
        public string LevelLow { get => Resources.Text_Low; }
        private DelegateCommand _sliderValueChangedCommand;
        /// <summary>
        /// Recomputes opacity and button state from the current values. ValueChanged does not
        /// recompute opacity, so this method is where opacity follows a new level.
        /// </summary>
        public DelegateCommand SliderValueChangedCommand => _sliderValueChangedCommand ?? (_sliderValueChangedCommand = new DelegateCommand(SliderValueChanged));

        /// <summary>
        /// Bound through CoolingLevelTipButton. The popup it opens is closed again through
        /// TipCloseButtonCommand.
        /// </summary>
        private DelegateCommand<string> TooltipButtonCommand => _tooltipButtonCommand ?? (_tooltipButtonCommand = new DelegateCommand<string>(ToolTipButtonClick));
        private DelegateCommand<string> _tooltipButtonCommand;
        private DelegateCommand<string> TipCloseButtonCommand => _tipCloseButtonCommand ?? (_tipCloseButtonCommand = new DelegateCommand<string>(TipCloseButtonClick));
        private DelegateCommand<string> _tipCloseButtonCommand;
        private DelegateCommand<string> _discard_applyCommand;
        private DelegateCommand<string> _featureEnableCommand;
        /// <summary>
        /// Shared by Discard, Apply and Reset. Each item's MenuData holds the action name that
        /// DiscardApplyMenuClick parses back into an enum.
        /// </summary>
        internal DelegateCommand<string> DiscardApplyMenuClickCommand => _discard_applyCommand
           ?? (_discard_applyCommand = new DelegateCommand<string>(DiscardApplyMenuClick));
        private DelegateCommand<string> FeatureEnableCommand => _featureEnableCommand
            ?? (_featureEnableCommand = new DelegateCommand<string>(FeatureEnable));

        private ObservableCollection<IMenuItem> _commonButtonCollection;
        public ObservableCollection<IMenuItem> CommonButtonCollection
        {
            get => _commonButtonCollection;
            set => SetProperty(ref _commonButtonCollection, value);
        }

        /// <summary>
        /// Builds a new MenuItem on every read. The constructor reads it once into ModuleHeader.
        /// </summary>
        public IMenuItem ModuleHeaderItem => new MenuItem()
        {
            MenuName = Resources.Text_Cooling,
            MenuStyle = System.Windows.Application.Current.Resources["SystemMenuButtonStyle"] as Style
        };
        /// <summary>
        /// Kept out of CommonButtonCollection, so ShowApplyDiscardButton never disables it, and it
        /// is set enabled when created.
        /// </summary>
        public IMenuItem ResetButton
        {
            get;
            set;
        }

        #endregion
        /// <summary>
        /// Together with CoolingEnable, this holds the pending setting shown on the page. It
        /// reaches the headset and the registry only on Apply or Reset.
        /// </summary>
        private HeadSetCoolingModes _coolingLevel;
        public HeadSetCoolingModes CoolingLevel
        {
            get => _coolingLevel;
            set => SetProperty(ref _coolingLevel, value);
        }
        private bool _coolingEnable;
        public bool CoolingEnable
        {
            get => _coolingEnable;
            set => SetProperty(ref _coolingEnable, value);
        }
        /// <summary>
        /// Ranges from 0 to 1 and is set only by CalculateBackgroundOpacity from the cooling level.
        /// </summary>
        private double _opacityValue;
        public double OpacityValue
        {
            get => _opacityValue;
            set => SetProperty(ref _opacityValue, value);
        }
        /// <summary>
        /// Null until CreateSliderControl runs at the end of the constructor, which is why later
        /// calls use a null-conditional access.
        /// </summary>
        public CircularSliderControlViewModel SliderControl { get; set; }

        public AccessoryHeadsetCoolingControlViewModel(IAccessoryHeadsetCoolingControlModel accessoryHeadsetCoolingControlModel,
            IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
            _accessoryHeadsetCoolingControlModel = accessoryHeadsetCoolingControlModel;
            // Called first so the model knows which headset it serves (type, VID, PID) before the
            // registry reads below. Because the call is virtual, a subclass override runs here,
            // before the subclass constructor body.
            InitializeHeadsetInfo();

            ModuleHeader = ModuleHeaderItem;
            // Both collections must exist before ChangeEnableStatus and ShowApplyDiscardButton
            // run, because those methods index into them.
            CommonButtonCollection = GetCommonButtonCollection();
            ModeMenuCollection = GetModeMenuCollection();

            CoolingEnable = _accessoryHeadsetCoolingControlModel.GetCoolingStatusFromRegistry();
            CoolingLevel = _accessoryHeadsetCoolingControlModel.GetCoolingLevelFromRegistry();

            InfoPopup = GetDefaultInfoPopup();
            ModeMenuLabel = GetModeMenuLabel();

            // The opacity, the checked mode item and the button state are derived from the values
            // just loaded.
            CalculateBackgroundOpacity(CoolingLevel);
            ChangeEnableStatus();
            ShowApplyDiscardButton();

            // Runs last so the slider's starting mode reflects the loaded level and on/off state.
            CreateSliderControl();
        }

        /// <summary>
        /// Initial slider mode.
        /// </summary>
        /// <returns></returns>
        private CoolingMode GetCurrentMode()
        {
            // Defaults to Off, which is also the result for any level not listed below. A disabled
            // feature forces Off whatever the level. For example, Medium with CoolingEnable false
            // gives Off, while Medium with CoolingEnable true gives CoolingMode.Medium.
            CoolingMode ret = CoolingMode.Off;
            switch (CoolingLevel)
            {
                case HeadSetCoolingModes.Off:
                    ret = CoolingMode.Off;
                    break;
                case HeadSetCoolingModes.Light:
                    ret = CoolingMode.Min;
                    break;
                case HeadSetCoolingModes.Medium:
                    ret = CoolingMode.Medium;
                    break;
                case HeadSetCoolingModes.High:
                    ret = CoolingMode.Max;
                    break;
            }
            if(!CoolingEnable)
            {
                ret = CoolingMode.Off;
            }
            return ret;
        }

        /// <summary>
        /// Create the slider control for cooling setting.
        /// </summary>
        private void CreateSliderControl()
        {
            // The slider runs this command with its new CoolingMode whenever the user clicks it,
            // which routes the change into ValueChanged.
            var delegateCommand = new DelegateCommand<object>(ValueChanged);
            CoolingMode initMode = GetCurrentMode();
            SliderControl = new CircularSliderControlViewModel(delegateCommand, initMode);
        }


        /// <summary>
        /// Initial headset information, including headset type and VID/PID.
        /// </summary>
        protected virtual void InitializeHeadsetInfo()
        {
            // Sets the defaults for the MINIPRO headset. A subclass overrides this method for
            // another headset.
            HeadsetType = OMENHeadsets.OMEN_HEADPHONE_MINIPRO;
            _accessoryHeadsetCoolingControlModel.InitializeHeadsetInfo(new HeadsetInformation
            {
                HeadsetType = OMENHeadsets.OMEN_HEADPHONE_MINIPRO,
                PID = AccessoryHeadsetCoolingConst.MindframePID,
                VID = AccessoryHeadsetCoolingConst.MindframeVID,
                CompareString = string.Empty
            });
        }

        public ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            var ret = new ObservableCollection<IMenuItem>();
            // Order matters: ShowApplyDiscardButton treats index 0 as Discard and index 1 as
            // Apply.
            ret.Add(GetMenuItem(Resources.Text_Discard, DiscardApplyMenuClickCommand, KeyboardLightingConsts.CommonButtonActions.Discard.ToString(),
                Application.Current.Resources["StyleIntelOCButton"] as Style, string.Empty));
            ret.Add(GetMenuItem(Resources.Text_Apply, DiscardApplyMenuClickCommand, KeyboardLightingConsts.CommonButtonActions.Apply.ToString(),
                Application.Current.Resources["StyleIntelOCButton"] as Style, string.Empty));

            // Reset uses the same command but is returned separately through ResetButton rather
            // than in the collection.
            ResetButton = GetMenuItem(Resources.Text_ResetToDefault, DiscardApplyMenuClickCommand, KeyboardLightingConsts.CommonButtonActions.Restore.ToString(),
                            Application.Current.Resources["StyleIntelOCButton"] as Style, string.Empty);
            ResetButton.MenuEnabled = true;
            return ret;
        }

        private MenuItem GetMenuItem(string name, DelegateCommand<string> command, string data, Style style,
            string group, bool visibility = true)
        {
            return new MenuItem { MenuName = name, MenuCommand = command, MenuData = data, MenuStyle = style, MenuGroupName = group, MenuVisibility = visibility };
        }

        private void DiscardApplyMenuClick(string obj)
        {
            // Enum.Parse throws if the MenuData string does not name a CommonButtonActions value.
            CommonButtonActions actionType = (CommonButtonActions)Enum.Parse(typeof(CommonButtonActions), obj);
            HPACoolingHelper.HPACoolingActions eventContent = HPACoolingHelper.HPACoolingActions.ApplyClicked;
            switch (actionType)
            {
                case CommonButtonActions.Apply:
                    // Sends the pending values to the headset, then stores them, so
                    // IsDifferentFromOrigin afterwards finds no difference.
                    _accessoryHeadsetCoolingControlModel.SetCoolingLevel(CoolingEnable, CoolingLevel);
                    _accessoryHeadsetCoolingControlModel.SaveCoolingLevelToRegistry(CoolingLevel);
                    _accessoryHeadsetCoolingControlModel.SaveCoolingStatusToRegistry(CoolingEnable);

                    OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Publish(AppRatingConditionType.Hardware);
                    eventContent = HPACoolingHelper.HPACoolingActions.ApplyClicked;
                    break;
                case CommonButtonActions.Discard:
                    // Only reloads the saved values into the page. Nothing is sent to the headset
                    // here.
                    RestoreToReistry();
                    eventContent = HPACoolingHelper.HPACoolingActions.DiscardClicked;
                    break;
                case CommonButtonActions.Restore:
                    // The reset target is enabled at High. If the values already match it, nothing
                    // is sent or written, but the mode menu and the opacity are still refreshed.
                    if (CoolingEnable == false || CoolingLevel != HeadSetCoolingModes.High)
                    {
                        CoolingEnable = true;
                        CoolingLevel = HeadSetCoolingModes.High;
                        _accessoryHeadsetCoolingControlModel.SetCoolingLevel(CoolingEnable, CoolingLevel);

                        _accessoryHeadsetCoolingControlModel.SaveCoolingLevelToRegistry(CoolingLevel);
                        _accessoryHeadsetCoolingControlModel.SaveCoolingStatusToRegistry(CoolingEnable);
                    }
                    ChangeEnableStatus();
                    CalculateBackgroundOpacity(CoolingLevel);
                    eventContent = HPACoolingHelper.HPACoolingActions.ResetClicked;

                    break;
            }
            // Runs after every action. After Apply or Reset the values equal the registry, so both
            // buttons become disabled.
            ShowApplyDiscardButton();
            // Update slider mode.
            CoolingMode coolingMode = GetCurrentMode();
            string model = string.Empty;
            // Moves the slider to match values changed here. For example, a Reset from Off moves
            // it to Max.
            SliderControl?.SetCoolingMode(coolingMode);

            //Analytics
            model = (HeadsetType == OMENHeadsets.OMEN_HEADPHONE_MINIPRO) ? "D&A_MINDFRAME" : "D&A_MINDFRAMEPRIME";
            CustomDimensionsForSingleCall customDimension = new CustomDimensionsForSingleCall(_analyticsService);
            customDimension.AddCustomDimensionToSingleCall(new CustomDimension((int)CommonCustomDimension.HeadsetModelNumber, model, false));
            Core.UI.Common.CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent("Headset", eventContent.ToString(), "N/A", default, customDimension);

        }

        /// <summary>
        /// Restore cooling level and the enable/disable status from registry.
        /// </summary>
        private void RestoreToReistry()
        {
            // Returns the page to the last applied state. Unapplied slider or menu edits are lost.
            CoolingLevel = _accessoryHeadsetCoolingControlModel.GetCoolingLevelFromRegistry();
            CoolingEnable = _accessoryHeadsetCoolingControlModel.GetCoolingStatusFromRegistry();
            ChangeEnableStatus();
        }
        public string GetModeMenuLabel()
        {
            return Resources.Text_Mode;
        }

        /// <summary>
        /// On is index 0 and Off is index 1, the order ChangeEnableStatus relies on. Both items
        /// carry the same group name.
        /// </summary>
        private ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            var groupName = "StatusGroup";
            return new ObservableCollection<IMenuItem>() {
                new MenuItem() {
                    MenuName = Resources.Text_On,
                    MenuCommand = FeatureEnableCommand,
                    MenuData = true.ToString(),
                    MenuStyle = System.Windows.Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                 MenuGroupName=groupName},
                new MenuItem() {
                    MenuName = Resources.Text_Off,
                    MenuCommand = FeatureEnableCommand,
                    MenuData = false.ToString(),
                    MenuStyle = System.Windows.Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuGroupName=groupName}
             };
        }

        public void FeatureEnable(string obj)
        {
            // Changes only the on/off flag. CoolingLevel is kept, so switching back On returns to
            // the earlier level.
            CoolingEnable = bool.Parse(obj.ToString());
            ShowApplyDiscardButton();
        }

        /// <summary>
        /// Change on/off status of cooling.
        /// </summary>
        private void ChangeEnableStatus()
        {
            // Keeps exactly one of the On and Off items checked.
            ModeMenuCollection[0].MenuChecked = CoolingEnable;
            ModeMenuCollection[1].MenuChecked = !CoolingEnable;
        }
        /// <summary>
        /// Builds a new item on each read, with no data passed to the command.
        /// </summary>
        public MenuItem CoolingLevelTipButton => new MenuItem() { MenuCommand = TooltipButtonCommand, MenuData = null };

        private PopupMenuItem _infoPopup;
        public PopupMenuItem InfoPopup
        {
            get { return _infoPopup; }
            set
            {
                SetProperty(ref _infoPopup, value);
            }
        }

        /// <summary>
        /// Starts hidden. ToolTipButtonClick shows the popup and TipCloseButtonClick hides it
        /// again.
        /// </summary>
        public PopupMenuItem GetDefaultInfoPopup()
        {
            return new PopupMenuItem
            {
                MenuName = Resources.Text_CoolsDownEachEarcupsInsideTheHeadphone,
                MenuVisibility = false,
                MenuCommand = TipCloseButtonCommand,
            };
        }
        private void ToolTipButtonClick(object obj)
        {
            var menu = (string)obj;
            InfoPopup.MenuName = Resources.Text_CoolsDownEachEarcupsInsideTheHeadphone;
            // Fixed offsets place the popup relative to its target: 180 downward and 18 to the
            // left.
            InfoPopup.VerticalOffset = 180;
            InfoPopup.HorizontalOffset = -18;
            if (!InfoPopup.MenuVisibility)
            {
                InfoPopup.MenuVisibility = true;
            }
        }

        private void TipCloseButtonClick(object obj)
        {
            InfoPopup.MenuVisibility = false;
        }

        /// <summary>
        /// Check whether current status is different from origin (in registry).
        /// </summary>
        private void ShowApplyDiscardButton()
        {
            // Both buttons share one state: enabled only while the pending values differ from the
            // saved ones.
            bool isDifferent = IsDifferentFromOrigin(CoolingLevel, CoolingEnable);
            CommonButtonCollection[0].MenuEnabled = isDifferent;
            CommonButtonCollection[1].MenuEnabled = isDifferent;
        }

        /// <summary>
        /// Calculate opacity of background according to the cooling level value.
        /// </summary>
        /// <param name="coolingLevel"></param>
        private void CalculateBackgroundOpacity(HeadSetCoolingModes coolingLevel)
        {
            // Four steps from 0 to 1. A value not listed leaves the previous opacity in place.
            switch (coolingLevel)
            {
                case HeadSetCoolingModes.Off:
                    OpacityValue = 0;
                    break;
                case HeadSetCoolingModes.Light:
                    OpacityValue = 0.33;
                    break;
                case HeadSetCoolingModes.Medium:
                    OpacityValue = 0.66;
                    break;
                case HeadSetCoolingModes.High:
                    OpacityValue = 1;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Called when the slider value is changed.
        /// </summary>
        private void SliderValueChanged()
        {
            CalculateBackgroundOpacity(CoolingLevel);
            ShowApplyDiscardButton();
        }

        /// <summary>
        /// Action when the value of cooling level is changed.
        /// </summary>
        /// <param name="data"></param>
        private void ValueChanged(object data)
        {
            // The slider's Off mode turns the feature off and sets the level to Off. Any other
            // mode turns it on and sets the matching level.
            CoolingMode mode = (CoolingMode)data;
            CoolingEnable = (mode == CoolingMode.Off) ? false : true;
            ChangeEnableStatus();

            switch (mode)
            {
                case CoolingMode.Off:
                    CoolingLevel = HeadSetCoolingModes.Off;
                    break;
                case CoolingMode.Min:
                    CoolingLevel = HeadSetCoolingModes.Light;
                    break;
                case CoolingMode.Medium:
                    CoolingLevel = HeadSetCoolingModes.Medium;
                    break;
                case CoolingMode.Max:
                    CoolingLevel = HeadSetCoolingModes.High;
                    break;
            }
            // The level now may differ from the registry, so the button state is recomputed.
            ShowApplyDiscardButton();
        }

        /// <summary>
        /// Check whether cooling level and the enable/disable status are different from that in registry.
        /// </summary>
        /// <param name="coolingLevel"></param>
        /// <param name="coolingEnable"></param>
        /// <returns></returns>
        private bool IsDifferentFromOrigin(HeadSetCoolingModes coolingLevel, bool coolingEnable)
        {
            // Reads both saved values through the model on every call. The result is true if
            // either value differs. For example, High enabled compared with a saved High disabled
            // gives true.
            return (coolingLevel != _accessoryHeadsetCoolingControlModel.GetCoolingLevelFromRegistry()
                || coolingEnable != _accessoryHeadsetCoolingControlModel.GetCoolingStatusFromRegistry());
        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // A fresh id links the view-tracking call to the logged UI event for this visit.
            string TrackId = Guid.NewGuid().ToString();
            _analyticsService.TrackView(TrackId, "Cooling");
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={TrackId}, ViewData=Cooling");

            // Discards unapplied edits left from an earlier visit, because the same instance
            // serves each visit.
            RestoreToReistry();
            ChangeEnableStatus();
            ShowApplyDiscardButton();

            // Update slider mode.
            CoolingMode coolingMode = GetCurrentMode();
            SliderControl?.SetCoolingMode(coolingMode);
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance for every navigation to the page.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public void OnNavigatedFrom(NavigationContext navigationContext) { }
    }
}

/*
 * View model for a monitor's picture-mode page. It builds a fixed menu of picture modes, per-mode
 * title, description and preview tables, and Apply, Discard and Reset buttons. Three mode values
 * are kept: the model's default, the applied mode (last read from or sent to the device) and the
 * current on-screen selection; SetCommonButtonStatus enables the buttons by comparing them.
 * Navigation and device events reload data from _model, and RefreshSetting pushes it into the UI
 * while _isRefreshing stops the EnhanceLevel setter from writing back. When
 * SupportDiscardChangeAndApplyButton is false, mode clicks and enhance-level changes are written
 * to the device at once instead of waiting for Apply.
 */
using IXVEVO.Omen.AccessoryMonitorPictureModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class AccessoryMonitorPictureBaseViewModel : AccessoryMonitorBaseViewModel
    {
        #region --Const and Readonly Fields--
        /// <summary>
        /// Filled by GetModeDisplayContent and read by ShowModeDetail through the dictionary
        /// indexer, so any mode that can be selected needs an entry in all three tables or a
        /// KeyNotFoundException is thrown.
        /// </summary>
        protected Dictionary<PictureModes, string> _modeDescriptionTitleTable;
        protected Dictionary<PictureModes, string> _modeDescriptionTable;
        protected Dictionary<PictureModes, string> _modePreviewImageTable;
        #endregion

        #region --Fields--
        private IMenuItem _moduleHeader;
        private ObservableCollection<IMenuItem> _modeMenuCollection;
        private string _modeDescriptionTitleText;
        private string _modeDescriptionText;
        private string _previewImage;
        private readonly IAnalyticsService _analyticsService;

        private bool _hdrBlockPageVisible;

        /// <summary>
        /// Backing field of EnhanceLevel; _lastEnhanceLevel holds the level last applied or read
        /// from the device, and Discard restores it.
        /// </summary>
        private HPEnhanceLevel _enhanceLevel = HPEnhanceLevel.MEDIUM;
        protected HPEnhanceLevel _lastEnhanceLevel = HPEnhanceLevel.MEDIUM;

        /// <summary>
        /// SetCommonButtonStatus compares these three: _defaultData against _appliedData for Reset,
        /// and _appliedData against _currentData for Apply and Discard.
        /// </summary>
        protected PictureModes _defaultData;
        protected PictureModes _appliedData;
        protected PictureModes _currentData;
        private MenuItem _btn_ResetDefault;
        private MenuItem _btn_DiscardChange;
        private MenuItem _btn_Apply;
        /// <summary>
        /// Filled once by GetCommonButtonCollection; calling that method again would throw on the
        /// duplicate Add keys.
        /// </summary>
        protected Dictionary<CommonButtonAction, MenuItem> _commonButonTable = new Dictionary<CommonButtonAction, MenuItem>();
        /// <summary>
        /// Null unless a derived class fills it; the EnhanceLevel setter only switches the preview
        /// image when it is set.
        /// </summary>
        protected Dictionary<HPEnhanceLevel, string> _enhancePreviewImageTable;
        private bool _enhanceSliderVisible;
        private DelegateCommand<string> _modeMenuClickCommand;
        private DelegateCommand<string> _commonButtonCommand;
        private DelegateCommand _launchDisplaySettingsCommand;
        /// <summary>
        /// True only inside RefreshSetting, so loading device values into EnhanceLevel does not
        /// write them back to the device.
        /// </summary>
        protected bool _isRefreshing = false;
        protected string _moduleName = string.Empty;
        #endregion

        #region --Constructors--
        public AccessoryMonitorPictureBaseViewModel(IAnalyticsService analyticsService)
        {
            // _displayProduct comes from the base class and selects which picture-control model
            // and analytics module name are used.
            _model = AccessoryMonitorPictureResourceHelper.GetPictureControlModel(_displayProduct);
            _moduleName = Core.Model.DataStructure.AccessoryMonitor.AccessoryMonitorDefaultConfigHelper.GetGAModuleName(_displayProduct);
            _analyticsService = analyticsService;

            // The mask hides the content until data has been loaded; ShowContent(true) clears it.
            MaskVisible = true;

            ModuleHeader = ModuleHeaderItem;
            ModeMenuCollection = GetModeMenuCollection();

            GetModeDisplayContent();

            // Must run before anything calls SetCommonButtonStatus, because that method indexes
            // _commonButonTable for all three actions.
            GetCommonButtonCollection();
        }
        #endregion

        #region --Public Properties--
        public IMenuItem ModuleHeader
        {
            get { return _moduleHeader; }
            set
            {
                SetProperty(ref _moduleHeader, value);
            }
        }

        /// <summary>
        /// ModuleHeaderItem
        /// </summary>
        public IMenuItem ModuleHeaderItem
        {
            get
            {
                // A new MenuItem is created on each read; the constructor reads it once to set
                // ModuleHeader.
                return new MenuItem
                {
                    MenuName = Properties.Resources.Text_Picture_Mode,
                    MenuStyle = System.Windows.Application.Current.Resources["SystemMenuButtonStyle"] as Style,
                };
            }
        }

        /// <summary>
        /// The background image of Monitor
        /// </summary>
        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/valvara-control-bgd-dark.png";

        /// <summary>
        /// Data binding : ModeMenuCollection
        /// </summary>
        public virtual ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get { return _modeMenuCollection; }
            set
            {
                SetProperty(ref _modeMenuCollection, value);
            }
        }

        /// <summary>
        /// Data binding : ModeDescriptionTitleText
        /// </summary>
        public string ModeDescriptionTitleText
        {
            get { return _modeDescriptionTitleText; }
            set
            {
                SetProperty(ref _modeDescriptionTitleText, value);
            }
        }

        /// <summary>
        /// Data binding : ModeDescriptionText
        /// </summary>
        public string ModeDescriptionText
        {
            get { return _modeDescriptionText; }
            set
            {
                SetProperty(ref _modeDescriptionText, value);
            }
        }

        /// <summary>
        /// Data binding : PreviewImage
        /// </summary>
        public string PreviewImage
        {
            get { return _previewImage; }
            set
            {
                SetProperty(ref _previewImage, value);
            }
        }

        /// <summary>
        /// The property to set the Visibility of HDRBlockPage
        /// </summary>
        public bool HDRBlockPageVisible
        {
            get { return _hdrBlockPageVisible; }
            set { SetProperty(ref _hdrBlockPageVisible, value); }
        }

        /// <summary>
        /// Created lazily on first read; the async lambda means Execute returns before
        /// CommonButtonClick has finished.
        /// </summary>
        public DelegateCommand<string> CommonButtonCommand => _commonButtonCommand ??= new DelegateCommand<string>(async x => await CommonButtonClick(x));

        public MenuItem Btn_ResetDefault
        {
            get => _btn_ResetDefault;
            set => SetProperty(ref _btn_ResetDefault, value);
        }

        public MenuItem Btn_DiscardChange
        {
            get => _btn_DiscardChange;
            set => SetProperty(ref _btn_DiscardChange, value);
        }

        public MenuItem Btn_Apply
        {
            get => _btn_Apply;
            set => SetProperty(ref _btn_Apply, value);
        }

        public HPEnhanceLevel EnhanceLevel
        {
            get => _enhanceLevel;
            set
            {
                // NONE is ignored outright: the field, preview and button state all stay
                // unchanged.
                if (value != HPEnhanceLevel.NONE)
                {
                    // A direct device write happens only outside a refresh and only when there are
                    // no Apply and Discard buttons; the new level then also becomes
                    // _lastEnhanceLevel, since there is nothing to discard.
                    if (!_isRefreshing && !SupportDiscardChangeAndApplyButton)
                    {
                        _lastEnhanceLevel = value;
                        if (_enhanceLevel != value)
                        {
                            // Wait blocks the calling thread until the model's write completes.
                            Task.Run(async () =>
                            {
                                await _model.SetHPEnhanceLevel(value);
                            }).Wait();
                        }
                    }
                    // The comparison above must run before this, because SetProperty replaces
                    // _enhanceLevel.
                    SetProperty(ref _enhanceLevel, value);
                    if (_enhancePreviewImageTable != null)
                    {
                        // The enhance-level image replaces the mode image that ShowModeDetail set.
                        PreviewImage = _enhancePreviewImageTable[_enhanceLevel];
                    }
                    SetCommonButtonStatus();
                }
            }
        }

        public bool EnhanceSliderVisible
        {
            get => _enhanceSliderVisible;
            set => SetProperty(ref _enhanceSliderVisible, value);
        }

        /// <summary>
        /// Derived classes return false to apply mode and enhance changes immediately without the
        /// Apply and Discard buttons.
        /// </summary>
        public virtual bool SupportDiscardChangeAndApplyButton => true;

        public DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ??= new DelegateCommand<string>(async x => await ModeMenuClick(x));

        public DelegateCommand LaunchDisplaySettingsCommand => _launchDisplaySettingsCommand ??= new DelegateCommand(LaunchDisplaySettings);


        #endregion

        #region --Public Methods--

        /// <summary>
        /// All buttons start disabled; MenuData holds the enum name, which CommonButtonClick parses
        /// back into a CommonButtonAction.
        /// </summary>
        public void GetCommonButtonCollection()
        {
            Btn_Apply = new MenuItem()
            {
                MenuData = CommonButtonAction.ApplyClick.ToString(),
                MenuEnabled = false,

            };

            Btn_DiscardChange = new MenuItem()
            {
                MenuData = CommonButtonAction.DiscardClick.ToString(),
                MenuEnabled = false,
            };

            Btn_ResetDefault = new MenuItem()
            {
                MenuData = CommonButtonAction.ResetClick.ToString(),
                MenuEnabled = false,
            };
            _commonButonTable.Add(CommonButtonAction.ApplyClick, Btn_Apply);
            _commonButonTable.Add(CommonButtonAction.DiscardClick, Btn_DiscardChange);
            _commonButonTable.Add(CommonButtonAction.ResetClick, Btn_ResetDefault);
        }

        #endregion

        #region --Protected Methods--
        protected override async void DeviceSelectionChanged(ComboBoxMenuItem obj)
        {
            base.DeviceSelectionChanged(obj);

            // When _isAppliedToAll is set, the current selection is kept and nothing is reloaded
            // from the device.
            if (!_isAppliedToAll)
            {
                _defaultData = _model.GetDefaultData();
                // Applied and current are set to the same device value, so Apply and Discard end
                // up disabled after RefreshSetting.
                _appliedData = _currentData = await _model.GetCurrentData();

                RefreshSetting(_appliedData, await _model.GetHPEnhanceLevel());

                // HDREnable is nullable; the block page is only updated once the HDR state is
                // known.
                if (HDREnable.HasValue)
                {
                    HDRBlockPageVisible = HDREnable.Value;
                }

                ShowContent(true);
            }
        }

        protected override async void DeviceChanged(DeviceChangeEventObject obj)
        {
            // Only accessory-type events for an attached accessory that matches this page's
            // product are handled; all other events are only logged.
            if (obj.Type == Core.Common.MessageHook.Enums.DeviceType.Accessory
                && DeviceModel.Instance.IsAccessoryAttached(DisplayProductConvertAccessoryType(_displayProduct)))
            {
                base.DeviceChanged(obj);
                // Data is reloaded only while the page is active; unlike DeviceSelectionChanged,
                // _defaultData is not reread here.
                if (IsActive)
                {
                    _appliedData = _currentData = await _model.GetCurrentData();
                    RefreshSetting(_appliedData, await _model.GetHPEnhanceLevel());

                    ShowContent(true);
                }
            }
            else
            {
                this.LogInfo($"Not a display device or not found attached");
            }

        }

        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Without a serial number nothing is loaded and base.OnNavigatedTo is not called, so
            // the mask set in the constructor or by OnNavigatedFrom stays visible.
            if (!_model.CheckSerialNumberExist())
            {
                this.LogInfo($"{_displayProduct} {_deviceIndex} SerialNumber is empty.");
            }
            else
            {
                _defaultData = _model.GetDefaultData();

                await Task.Delay(80);

                _appliedData = _currentData = await _model.GetCurrentData();

                // Only the mode is selected here; the enhance level is not reread from the device
                // on navigation.
                SetModeSelection(_appliedData);

                ShowContent(true);

                SendTrackViewEvent(GaConstants.ScreenName);

                base.OnNavigatedTo(navigationContext);

                if (HDREnable.HasValue)
                {
                    HDRBlockPageVisible = HDREnable.Value;
                }

            }
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            ShowContent(false);
            base.OnNavigatedFrom(navigationContext);
        }

        protected virtual async Task CommonButtonClick(string obj)
        {
            // Enum.Parse throws on a name that is not a CommonButtonAction member; the button
            // MenuData values come from ToString, so they parse.
            var action = (CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj);
            if (action == CommonButtonAction.ApplyClick || action == CommonButtonAction.ResetClick)
            {
                // Apply and Reset write to the device and are abandoned when the model asks for an
                // OSD check and the OSD is open; that early return also skips the analytics event.
                // Discard only changes local state, so it is not gated.
                if (_model.NeedCheckOSDStatus && CheckIsOSDOpen())
                {
                    return;
                }
            }

            switch (action)
            {
                case CommonButtonAction.ApplyClick:
                    // Mode and enhance level are sent together and then recorded as applied, so
                    // Apply and Discard become disabled.
                    await _model.SetPictureData(_currentData, EnhanceLevel);
                    _appliedData = _currentData;
                    _lastEnhanceLevel = EnhanceLevel;
                    break;
                case CommonButtonAction.DiscardClick:
                    _currentData = _appliedData;
                    // With the Apply and Discard buttons present, the setter does not write to the
                    // device; it only restores the preview and button state.
                    EnhanceLevel = _lastEnhanceLevel;
                    SetModeSelection(_appliedData);
                    break;
                case CommonButtonAction.ResetClick:
                    ShowContent(false);
                    // The mask is shown during the reset; afterwards all three mode values equal
                    // the default, so every button is disabled. The local enhance level is set to
                    // LOW, whatever level was passed to ResetDeviceToDefault.
                    await _model.ResetDeviceToDefault(EnhanceLevel);
                    _currentData = _appliedData = _defaultData;
                    RefreshSetting(_currentData, HPEnhanceLevel.LOW);
                    break;
                default:
                    break;
            }

            // Runs for every action, so the menu check state, description, preview and buttons
            // match _currentData afterwards.
            SetModeSelection(_currentData);
            ShowContent(true);

            // The label stays empty for an action that none of the branches below matches.
            string label = string.Empty;
            if (action == CommonButtonAction.ApplyClick)
            {
                label = "ApplyClicked";
            }
            else if (action == CommonButtonAction.DiscardClick)
            {
                label = "DiscardClicked";
            }
            else if (action == CommonButtonAction.ResetClick)
            {
                label = "ResetClicked";
            }

            // Analytics failures are logged and not rethrown, so the button action itself is not
            // undone. Custom dimension 19 carries the module name for this single event.
            try
            {
                SendCustomGAEvent(label);
                var customDimensionsForSingleCall = new CustomDimensionsForSingleCall(_analyticsService);
                customDimensionsForSingleCall.AddCustomDimensionToSingleCall(new CustomDimension(19, _moduleName));
                Core.UI.Common.CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(GaConstants.Category, label, GaConstants.LabelNA, 1, customDimensionsForSingleCall);
            }
            catch (Exception ex)
            {
                this.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Example: default STANDARD, applied GAMING, current GAMING enables Reset and disables
        /// Apply and Discard; choosing CINEMA then enables all three. The enhance level is not part
        /// of either comparison.
        /// </summary>
        protected virtual void SetCommonButtonStatus()
        {
            bool resetDefaultEnable;
            if (_defaultData == _appliedData)
            {
                resetDefaultEnable = false;
            }
            else
            {
                resetDefaultEnable = true;
            }

            bool btnsEnable;
            if (_appliedData == _currentData)
            {
                btnsEnable = false;
            }
            else
            {
                btnsEnable = true;
            }

            _commonButonTable[CommonButtonAction.ApplyClick].MenuEnabled = btnsEnable;
            _commonButonTable[CommonButtonAction.DiscardClick].MenuEnabled = btnsEnable;
            _commonButonTable[CommonButtonAction.ResetClick].MenuEnabled = resetDefaultEnable;
        }

        protected void SetModeSelection(PictureModes selectMode)
        {
            // NONE leaves the selection, _currentData and the button state unchanged.
            if (selectMode == PictureModes.NONE)
            {
                return;
            }

            foreach (var item in ModeMenuCollection)
            {
                item.MenuChecked = false;
            }

            // Matches by comparing MenuData with the enum name; First throws
            // InvalidOperationException when no menu item has that name.
            ModeMenuCollection.Where(i => i.MenuData.ToString() == selectMode.ToString()).First().MenuChecked = true;

            _currentData = selectMode;
            ShowModeDetail(selectMode);
            SetCommonButtonStatus();
        }

        /// <summary>
        /// Unlike SetModeSelection, this does not change MenuChecked on the menu items. The device
        /// is written only in the no-Apply-button mode and only when the clicked mode differs from
        /// the applied one; otherwise the change waits for Apply.
        /// </summary>
        protected virtual async Task ModeMenuClick(string obj)
        {
            var model = (PictureModes)Enum.Parse(typeof(PictureModes), obj);
            _currentData = model;
            ShowModeDetail(model);

            if (!SupportDiscardChangeAndApplyButton && _appliedData != model)
            {
                await _model.SetPictureData(_currentData, EnhanceLevel);
                _appliedData = _currentData;
            }
            SetCommonButtonStatus();
        }

        protected virtual void ShowModeDetail(PictureModes mode)
        {
            // Each lookup throws KeyNotFoundException for a mode that has no entry in its table.
            ModeDescriptionTitleText = _modeDescriptionTitleTable[mode];
            ModeDescriptionText = _modeDescriptionTable[mode];
            PreviewImage = _modePreviewImageTable[mode];
        }

        private void ShowContent(bool show)
        {
            // Showing the content means hiding the mask, and the reverse.
            MaskVisible = !show;
        }

        /// <summary>
        /// Each item's MenuData must be a PictureModes name with entries in all three display
        /// tables, or selecting it throws.
        /// </summary>
        protected virtual ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                GetModeMenu(Properties.Resources.Text_Standard , PictureModes.STANDARD),
                GetModeMenu(Properties.Resources.Text_Gaming, PictureModes.GAMING),
                GetModeMenu(Properties.Resources.Text_Cinema, PictureModes.CINEMA),
                GetModeMenu(Properties.Resources.Text_Vivid, PictureModes.VIVID),
                GetModeMenu(Properties.Resources.Text_Warm, PictureModes.WARM),
                GetModeMenu(Properties.Resources.Text_Cool, PictureModes.COOL),
                GetModeMenu(Properties.Resources.Text_LowBlueLight, PictureModes.LOW_BLUE_LIGHT)
            };
        }

        /// <summary>
        /// GetModeMenu
        /// </summary>
        protected MenuItem GetModeMenu(string name, PictureModes mode)
        {
            return new MenuItem()
            {
                MenuName = name,
                MenuCommand = ModeMenuClickCommand,
                MenuData = mode.ToString(),
                MenuStyle = AccessoryMonitorPictureResourceHelper.ResourceDictionary["DisplayModeMenuButtonStyle"] as Style,
                MenuGroupName = "DisplayPictureModeGroup",
                MenuVisibility = true
            };
        }

        /// <summary>
        /// Virtual so derived classes can replace the tables; the image strings are pack URIs to
        /// resources in this module's assembly.
        /// </summary>
        protected virtual void GetModeDisplayContent()
        {
            _modeDescriptionTitleTable = new Dictionary<PictureModes, string>()
            {
                {PictureModes.STANDARD, Properties.Resources.Text_StandardMode},
                {PictureModes.GAMING, Properties.Resources.Text_GamingMode },
                {PictureModes.CINEMA,Properties.Resources.Text_CinemaMode },
                {PictureModes.VIVID,Properties.Resources.Text_VividMode },
                { PictureModes.WARM, Properties.Resources.Text_WarmMode },
                {PictureModes.COOL,Properties.Resources.Text_CoolMode },
                {PictureModes.LOW_BLUE_LIGHT,Properties.Resources.Text_LowBlueLightMode }
            };

            _modeDescriptionTable = new Dictionary<PictureModes, string>()
            {
                {PictureModes.STANDARD, Properties.Resources.Text_StandardDescription},
                {PictureModes.GAMING, Properties.Resources.Text_GamingDescription },
                {PictureModes.CINEMA,Properties.Resources.Text_CinemaDescription },
                {PictureModes.VIVID,Properties.Resources.Text_VividModeDescription },
                { PictureModes.WARM, Properties.Resources.Text_WarmDescription },
                {PictureModes.COOL,Properties.Resources.Text_CoolDescription },
                {PictureModes.LOW_BLUE_LIGHT,Properties.Resources.Text_LowBlueLightDescription }
            };

            _modePreviewImageTable = new Dictionary<PictureModes, string>()
            {
                {PictureModes.STANDARD, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png"},
                {PictureModes.GAMING, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_gaming mode@3x.png" },
                {PictureModes.CINEMA,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_movie mode@3x.png" },
                {PictureModes.VIVID,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_vivid mode@3x.png" },
                {PictureModes.WARM,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_warm mode@3x.png" },
                {PictureModes.COOL,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_cool mode@3x.png" },
                {PictureModes.LOW_BLUE_LIGHT,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_low blue light mode@3x.png" }
            };
        }
        #endregion

        #region --Interface Methods--
        protected override void ReceivedHDRStatusEvent(Dictionary<IntPtr, Core.Model.DataStructure.Enums.OnOffSwitch> dictionary)
        {
            base.ReceivedHDRStatusEvent(dictionary);
            // The block page follows the HDR state that the base handler has just updated.
            HDRBlockPageVisible = HDREnable.Value;
        }
        /// <summary>
        /// Loads device values into the UI without writing them back. The chained assignment sets
        /// _lastEnhanceLevel first, and with _isRefreshing true the EnhanceLevel setter skips both
        /// the device write and its own _lastEnhanceLevel update.
        /// </summary>
        protected virtual void RefreshSetting(PictureModes mode, HPEnhanceLevel level)
        {
            _isRefreshing = true;
            SetModeSelection(mode);
            EnhanceLevel = _lastEnhanceLevel = level;
            _isRefreshing = false;
        }
        #endregion
    }
}

/*
 * View model for an accessory monitor's static lighting mode. On first navigation it reads the
 * hosting region's control name, picks a preset color list and a custom-slot index, builds the
 * color buttons and loads a shared color picker into "MonitorStaticColorPickerRegion". Colors
 * arrive from preset button clicks, manual RGB entry, picker events and lighting-info events. Each
 * is passed on through SendColorToColorPicker, SendColorToParent, or both. The two event streams
 * are told apart by Broadcaster tags: it publishes lighting info as VM and picker data as V, and
 * each subscription filters for the opposite tag, so it does not consume its own messages.
 */
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Properties;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    public class StaticLightingControlViewModel : BindableBase, INavigationAware
    {
        #region Properties
        private IRegionManager _regionManager;
        #region Member Variables
        /// <summary>
        /// Stays empty until the first OnNavigatedTo; once it is set, the one-time setup there is
        /// skipped.
        /// </summary>
        protected string _controlName = string.Empty;

        /// <summary>
        /// Index of the custom-color button. GetColorButtonCollection appends that button after one
        /// button per _colorList entry, so it sits at index _colorList.Count.
        /// </summary>
        protected int _customIndex;
        protected List<string> _colorList;
        /// <summary>
        /// When true, picker "ColorTransfer" messages only refresh the RGB text box, and the color
        /// is committed on "MouseLeftButtonUp" instead.
        /// </summary>
        protected bool _enableMouseLeftUpCommand;

        protected ObservableCollection<IMenuItem> _colorButtonCollection;
        protected DelegateCommand<string> _colorButtonClickCommand;

        /// <summary>
        /// Shared lighting state. Data is replaced with a clone of the navigation parameter on each
        /// OnNavigatedTo, then changed in place by SendColorToParent before this same instance is
        /// published.
        /// </summary>
        protected AccessoryMonitorLightingInfo _accessoryMonitorLightingInfo = new AccessoryMonitorLightingInfo()
        {
            Mode = Core.Model.DataStructure.AccessoryMonitor.Enums.LightingMode.Static,
            Data = new ColorDataInfo(),
            Broadcaster = Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.VM,
        };
        #endregion

        #region Public   
        bool _customColorTextVisible;
        public bool CustomColorTextVisible
        {
            get { return _customColorTextVisible; }
            set { SetProperty(ref _customColorTextVisible, value); }
        }
        ColorInputControlViewModel _colorInputVM;
        public ColorInputControlViewModel ColorInputVM
        {
            get { return _colorInputVM; }
            set { SetProperty(ref _colorInputVM, value); }
        }
        #endregion

        #endregion

        /// <summary>
        /// The starting visibility (custom text shown, RGB box hidden) is the same state the Basic
        /// picker mode sets in ReceiveCommonColorPickerData.
        /// </summary>
        public StaticLightingControlViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;
            _colorButtonClickCommand = new DelegateCommand<string>(ColorButtonClick);
            CustomColorTextVisible = true;
            ColorInputVM = new ColorInputControlViewModel(SetColorManually, System.Windows.Controls.Orientation.Vertical);
            ColorInputVM.IsRGBTextBoxVisible = false;
        }
        #region Interface
        /// <summary>
        /// The order inside the setup block matters: GetInitialParameter fills _colorList and
        /// _customIndex, GetColorButtonCollection needs _colorList, and InitializeColorPicker
        /// passes the finished collection on.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (_controlName == String.Empty)
            {
                _controlName = AccessoryMonitorLightingHelper.GetControlName(navigationContext.NavigationService.Region.Name);
                GetInitialParameter(_controlName);
                _colorButtonCollection = GetColorButtonCollection("StaticColorButton");
                InitializeColorPicker();
            }

            // Takes only Static-mode lighting info tagged V, so the VM-tagged info this class
            // publishes is not handled again.
            EventSubscribeHelper.Subscribe<AccessoryMonitorLightingInfo>(
                AccessoryMonitorLightingEvents.Instance,
                ReceivedLightingInfo, ThreadOption.PublisherThread, false,
                info => info.Broadcaster == Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.V &&
                info.Mode == Core.Model.DataStructure.AccessoryMonitor.Enums.LightingMode.Static);


            // Takes only VM-tagged picker data for this control name, which excludes the V-tagged
            // data SendColorToColorPicker publishes.
            EventSubscribeHelper.Subscribe<CommonColorPickerData>(
                CommonColorPickerEvents<CommonColorPickerData>.Instance,
                ReceiveCommonColorPickerData, ThreadOption.PublisherThread, false,
                i => (i.Broadcaster == Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.VM) && (i.ControlName == _controlName));

            // Works on a clone so later edits do not touch the caller's object. A missing
            // parameter, or one that is not a ColorDataInfo, makes the Clone call throw
            // NullReferenceException.
            _accessoryMonitorLightingInfo.Data = (navigationContext.Parameters["LightingData"] as ColorDataInfo).Clone();
            _accessoryMonitorLightingInfo.Broadcaster = Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.VM;

            // Runs the incoming color through the external-update handler, which pushes it to the
            // picker and the RGB box without republishing it.
            ReceivedLightingInfo(_accessoryMonitorLightingInfo);
            InitCustomColorData();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            EventSubscribeHelper.Unsubscribe<AccessoryMonitorLightingInfo>(AccessoryMonitorLightingEvents.Instance, ReceivedLightingInfo);
            _regionManager.RequestNavigate("MonitorStaticColorPickerRegion", string.Empty);
        }
        #endregion

        #region Private Function

        /// <summary>
        /// Passes the picker its buttons, labels, slider images and the mouse-up setting under the
        /// "initColorPickerData" key, which is also the Message value.
        /// </summary>
        private void InitializeColorPicker()
        {
            NavigationParameters param = new NavigationParameters();

            CommonColorPickerData commonColorPickerData = new CommonColorPickerData();
            commonColorPickerData.ControlName = _controlName;
            commonColorPickerData.Message = "initColorPickerData";
            commonColorPickerData.ColorButtonCollection = _colorButtonCollection;
            commonColorPickerData.Color = _accessoryMonitorLightingInfo.Data as SolidColorBrush;
            commonColorPickerData.ColorPickerBasicColorLabel = Resources.Text_Color;
            commonColorPickerData.HueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            commonColorPickerData.BrightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
            commonColorPickerData.LabelHue = Resources.Text_Hue;
            commonColorPickerData.LabelBright = Resources.Text_Intensity;
            commonColorPickerData.LabelBasic = Resources.Text_Basic;
            commonColorPickerData.LabelAdvanced = Resources.Text_Advanced;
            commonColorPickerData.EnableMouseLeftUpCommand = _enableMouseLeftUpCommand;
            param.Add("initColorPickerData", commonColorPickerData);

            _regionManager.RequestNavigate("MonitorStaticColorPickerRegion", "BasicAdvColorPickerControl", param);
        }

        /// <summary>
        /// Adds one button per preset string, with MenuData holding that string so ColorButtonClick
        /// gets it back. The custom button comes last, starts white and has no MenuData until
        /// InitCustomColorData fills it in.
        /// </summary>
        protected virtual ObservableCollection<IMenuItem> GetColorButtonCollection(string groupName)
        {
            ObservableCollection<IMenuItem> metroMenuItems = new ObservableCollection<IMenuItem>();

            foreach (var item in _colorList)
            {
                metroMenuItems.Add(new ColorPickerMenuItem
                {
                    MenuColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(item),
                    MenuCommand = _colorButtonClickCommand,
                    MenuData = item,
                    MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = groupName
                });
            }
            metroMenuItems.Add(new ColorPickerMenuItem
            {
                MenuColor = new SolidColorBrush()
                {
                    Color = Color.FromRgb(255, 255, 255)
                },
                MenuCommand = _colorButtonClickCommand,
                MenuStyle = (AccessoryMonitorLightingHelper.ResourceDictionary["CustomColorButtonStyle"] as Style),
                MenuGroupName = groupName
            });
            return metroMenuItems;
        }

        #region Recieve Message
        /// <summary>
        /// "ColorTransfer" commits the color right away only when mouse-up commit is off.
        /// "MouseLeftButtonUp" always commits. "BasicAdvModeChange" shows either the custom-color
        /// text (Basic) or the RGB text box (any other mode). Other messages are ignored.
        /// </summary>
        private void ReceiveCommonColorPickerData(CommonColorPickerData data)
        {
            switch (data.Message)
            {
                case "ColorTransfer":
                    if (!_enableMouseLeftUpCommand)
                    {
                        SendColorToParent(data.Color);
                    }
                    ColorInputVM.UpdateRGBTextBox(data.Color);
                    break;
                case "BasicAdvModeChange":
                    if (data.BasicAdvMode == Core.UI.Common.Models.KeyboardLightingConsts.ColorPicker.Basic)
                    {
                        CustomColorTextVisible = true;
                        ColorInputVM.IsRGBTextBoxVisible = false;
                    }
                    else
                    {
                        CustomColorTextVisible = false;
                        ColorInputVM.IsRGBTextBoxVisible = true;
                    }
                    break;
                case "MouseLeftButtonUp":
                    SendColorToParent(data.Color);
                    ColorInputVM.UpdateRGBTextBox(data.Color);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Clears every check, then checks the preset whose string equals the brush's ToString(),
        /// which is the "#AARRGGBB" form. The comparison is exact and case-sensitive, so a preset
        /// written any other way never matches. Any unmatched color goes into the custom slot,
        /// which is checked and recolored, and isCustomColor is reported true.
        /// </summary>
        protected virtual void HandleColorButtonSelection(SolidColorBrush color, out bool isCustomColor)
        {
            isCustomColor = false;
            // Initialize
            var metroPickerMenuItem = _colorButtonCollection[_customIndex] as ColorPickerMenuItem;
            foreach (IMenuItem item in _colorButtonCollection)
            {
                (item as ColorPickerMenuItem).MenuChecked = false;
            }

            // Original Color Select
            if (_colorList.Contains(color.ToString()))
            {
                _colorButtonCollection[_colorList.FindIndex(i => i == color.ToString())].MenuChecked = true;
                isCustomColor = false;
            }
            else
            {
                metroPickerMenuItem.MenuChecked = true;
                metroPickerMenuItem.MenuColor = color;
                metroPickerMenuItem.MenuData = color.ToString();
                isCustomColor = true;
            }
        }

        /// <summary>
        /// Restores the custom button's color and data from the stored CustomColor. Checks move to
        /// the custom button only when IsCustomColor is set; otherwise the existing checks stay as
        /// they are.
        /// </summary>
        protected virtual void InitCustomColorData()
        {
            var metroPickerMenuItem = _colorButtonCollection[_customIndex] as ColorPickerMenuItem;
            var kbLighingColorData = _accessoryMonitorLightingInfo.Data as ColorDataInfo;

            if (kbLighingColorData.IsCustomColor)
            {
                foreach (IMenuItem item in _colorButtonCollection)
                {
                    (item as ColorPickerMenuItem).MenuChecked = false;
                }
                metroPickerMenuItem.MenuChecked = true;
            }

            SolidColorBrush customMenuItemColorBrush = new SolidColorBrush(kbLighingColorData.CustomColor);
            if (customMenuItemColorBrush != null)
            {
                metroPickerMenuItem.MenuColor = customMenuItemColorBrush;
                metroPickerMenuItem.MenuData = customMenuItemColorBrush.ToString();
                metroPickerMenuItem.MenuStyle = AccessoryMonitorLightingHelper.ResourceDictionary["CustomColorButtonStyle"] as Style;
            }
        }

        /// <summary>
        /// Each known control name sets the custom index, the preset list for its product and, for
        /// most of them, mouse-up commit. Any other name leaves the fields at their defaults:
        /// _colorList null, _customIndex 0, mouse-up commit off.
        /// </summary>
        protected void GetInitialParameter(string controlName)
        {
            switch (controlName)
            {
                case "KimuraLightingControl":
                case "TurbulenceLightingControl":
                    _customIndex = 7;
                    _colorList = AccessoryMonitorDefaultConfigHelper.LightingStaticColorList(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.ID2729);
                    break;
                case "JawaLightingControl":
                    _customIndex = 7;
                    _colorList = AccessoryMonitorDefaultConfigHelper.LightingStaticColorList(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.ID2729);
                    _enableMouseLeftUpCommand = true;
                    break;
                case "EwokLightingControl":
                    _customIndex = 8;
                    _colorList = AccessoryMonitorDefaultConfigHelper.LightingStaticColorList(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.ID3079);
                    _enableMouseLeftUpCommand = true;
                    break;
                case "MewLightingControl":
                    _customIndex = 8;
                    _colorList = AccessoryMonitorDefaultConfigHelper.LightingStaticColorList(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Neptune);
                    _enableMouseLeftUpCommand = true;
                    break;
                case "CrashLightingControl":
                case "SpikeLightingControl":
                case "SlyLightingControl":
                    _customIndex = 8;
                    _colorList = AccessoryMonitorDefaultConfigHelper.LightingStaticColorList(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Daytona);
                    _enableMouseLeftUpCommand = true;
                    break;
                case "MegaDriveLightingControl":
                    _customIndex = 8;
                    _colorList = AccessoryMonitorDefaultConfigHelper.LightingStaticColorList(Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.Omni);
                    _enableMouseLeftUpCommand = true;
                    break;
            }
        }

        /// <summary>
        /// Expects Data to be a ColorDataInfo. It updates only the picker and the RGB box and does
        /// not call SendColorToParent, so an incoming update is not published back as lighting
        /// info.
        /// </summary>
        private void ReceivedLightingInfo(AccessoryMonitorLightingInfo info)
        {
            SolidColorBrush colorBrush = new SolidColorBrush((info.Data as ColorDataInfo).GetColor());
            SendColorToColorPicker(colorBrush);
            ColorInputVM.UpdateRGBTextBox(colorBrush);
        }

        /// <summary>
        /// obj is the clicked button's MenuData. For the custom button this is the last custom
        /// color string set by InitCustomColorData or HandleColorButtonSelection.
        /// </summary>
        private void ColorButtonClick(string obj)
        {
            var tempCOlor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj);
            SendColorToColorPicker(tempCOlor);
            SendColorToParent(tempCOlor);
            ColorInputVM.UpdateRGBTextBox(tempCOlor);
        }

        /// <summary>
        /// Tagged V so this class's own picker subscription, which takes only VM, ignores it.
        /// </summary>
        private void SendColorToColorPicker(SolidColorBrush color)
        {
            CommonColorPickerData data = new CommonColorPickerData();
            data.ControlName = _controlName;
            data.Message = "ColorTransfer";
            data.Broadcaster = Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.V;
            data.Color = color;
            CommonColorPickerEvents<CommonColorPickerData>.Instance.Publish(data);
        }

        /// <summary>
        /// Callback from ColorInputVM. The RGB box is not updated here because the value came from
        /// it.
        /// </summary>
        private void SetColorManually(System.Windows.Media.Color color)
        {
            SolidColorBrush tempColor = new SolidColorBrush() { Color = color };
            SendColorToColorPicker(tempColor);
            SendColorToParent(tempColor);
        }

        /// <summary>
        /// ColorInfo is always overwritten, but CustomColor only when the color matches no preset.
        /// Choosing a preset therefore keeps the last custom color for the custom button.
        /// </summary>
        private void SendColorToParent(SolidColorBrush color)
        {
            bool isCustomColor;
            HandleColorButtonSelection(color, out isCustomColor);

            var kbLightingColorData = _accessoryMonitorLightingInfo.Data as ColorDataInfo;
            kbLightingColorData.IsCustomColor = isCustomColor;
            kbLightingColorData.ColorInfo = color.Color;
            if (isCustomColor)
            {
                kbLightingColorData.CustomColor = color.Color;
            }
            // The tag is reset before publishing so this class's own V-filtered subscription skips
            // the message.
            _accessoryMonitorLightingInfo.Broadcaster = Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.VM;
            AccessoryMonitorLightingEvents.Instance.Publish(_accessoryMonitorLightingInfo);
        }
        #endregion
    }
}

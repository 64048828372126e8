/*
 * Edits static colors for ten chassis zones using a shared color picker that is loaded into a
 * region while the view is active. Saved colors and the previous mode come from
 * RefreshLastSetting. Picker edits change the selected zone's brush, and ShowApplyDiscardButton
 * compares the zone brushes with the saved colors to enable the Discard and Apply buttons. Apply
 * sends colors at Bright brightness and publishes StaticColor mode, while Discard copies the saved
 * colors back into the zones. Picker events are subscribed on navigation to the view and
 * unsubscribed on navigation away.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.TyphonLightingModule.Enums;
using IXVEVO.Omen.TyphonLightingModule.Models;
using IXVEVO.Omen.TyphonLightingModule.Properties;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using static IXVEVO.Omen.Core.UI.Common.Models.ChassisLightingConsts;

namespace IXVEVO.Omen.TyphonLightingModule.ViewModels
{
    /// <summary>
    /// ViewModel of the lighting static color control.
    /// </summary>
    public class ChassisStaticColorControlV2ViewModel : ChassisBaseControlViewModelV2, INavigationAware
    {
        #region Fields
        /// <summary>
        /// Used to load and clear the picker view in BasicAdvColorPickerRegion.
        /// </summary>
        private IRegionManager _regionManager;
        #endregion

        #region Commands
        private DelegateCommand<string> _discard_applyCommand;

        /// <summary>
        /// One command serves both buttons; the MenuData of the clicked button names the action.
        /// </summary>
        private DelegateCommand<string> DiscardApplyMenuClickCommand =>
            _discard_applyCommand ?? (_discard_applyCommand = new DelegateCommand<string>(DiscardApplyMenuClick));

        #endregion Commands
        public ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            // Discard is index 0 and Apply is index 1; ShowApplyDiscardButton addresses the
            // buttons by these positions.
            return new ObservableCollection<IMenuItem>()
            {
                GetMenuItem(
                    Resources.Text_Discard,
                    DiscardApplyMenuClickCommand,
                    CommonButtonActions.Discard.ToString(),
                    Application.Current.Resources["StyleIntelOCButton"] as Style,
                    string.Empty),

                GetMenuItem(
                    Resources.Text_Apply,
                    DiscardApplyMenuClickCommand,
                    CommonButtonActions.Apply.ToString(),
                    Application.Current.Resources["StyleIntelOCButton"] as Style,
                    string.Empty),
            };
        }

        /// <summary>
        /// The order of steps matters: the zones exist before their colors are refreshed, and the
        /// button collection exists before ShowApplyDiscardButton indexes into it.
        /// </summary>
        public ChassisStaticColorControlV2ViewModel(ITyphonLightingModel lightingModel, IRegionManager regionManager) : base(lightingModel)
        {
            _regionManager = regionManager;
            ZoneButtonCollection = Get10ZoneButtonCollection();
            RefreshColor(_colorInfo);
            RefreshButtonSelection(String.Empty);
            CommonButtonCollection = GetCommonButtonCollection();
            ShowApplyDiscardButton();
        }

        private void ReceivedColorChanged(SolidColorBrush colorBrush)
        {
            // A picker color goes to the selected zone only, and the buttons are then rechecked
            // against the saved colors.
            typhonSelectedZoneItem.MenuPolygonBrush = colorBrush;
            ShowApplyDiscardButton();
        }
        private void InitializeColorPicker(string obj)
        {
            // Answers the picker's string request by publishing setup data seeded with the
            // selected zone's current brush, so the picker opens on that color.
            CommonColorPickerData commonColorPickerData = new CommonColorPickerData();
            commonColorPickerData.Message = "initColorPickerData";
            commonColorPickerData.Color = typhonSelectedZoneItem.MenuPolygonBrush;
            commonColorPickerData.ColorPickerBasicColorLabel = Resources.Text_Color;
            commonColorPickerData.HueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            commonColorPickerData.BrightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
            commonColorPickerData.BorderWidth = 48;
            commonColorPickerData.BorderHeight = 21;
            commonColorPickerData.LabelHue = Resources.Text_Hue;
            commonColorPickerData.LabelBright = Resources.Text_Brightness;
            commonColorPickerData.LabelBasic = Resources.Text_Basic;
            commonColorPickerData.LabelAdvanced = Resources.Text_Advanced;
            CommonColorPickerEvents<CommonColorPickerData>.Instance.Publish(commonColorPickerData);
        }
        private void DiscardApplyMenuClick(string obj)
        {
            // MenuData is parsed by name; a string that is not a CommonButtonActions name makes
            // Enum.Parse throw.
            switch ((CommonButtonActions)Enum.Parse(typeof(CommonButtonActions), obj))
            {
                case CommonButtonActions.Apply:
                    SendSetColorCMD();
                    // After the send, StaticColor is published so other listeners switch mode, and
                    // a hardware app-rating condition is reported.
                    ChassisLightingEvents<LightingMode>.Instance.Publish(LightingMode.StaticColor);
                    AppRatingConditionMetEvent.Instance.Publish(AppRatingConditionType.Hardware);
                    break;
                case CommonButtonActions.Discard:
                    RestoreZoneButtonColor();
                    break;
            }
            // Runs after either action so the enabled state reflects the result.
            ShowApplyDiscardButton();
        }
        private MenuItem GetMenuItem(string name, DelegateCommand<string> command, string data, Style style, string group, bool visibility = true)
        {
            return new MenuItem()
            {
                MenuName = name,
                MenuCommand = command,
                MenuData = data,
                MenuStyle = style,
                MenuGroupName = group,
                MenuVisibility = visibility
            };
        }

        protected void RestoreZoneButtonColor()
        {
            for (int i = 0; i < ZoneButtonCollection.Count; i++)
            {
                // Copies saved color i to zone i, so _colorInfo needs at least as many entries as
                // there are zones.
                ZoneButtonCollection[i].ZoneLightingMenuItem.MenuPolygonBrush = _colorInfo[i];
            }
            RefreshButtonSelection(String.Empty);
        }

        protected void ShowApplyDiscardButton()
        {
            var discardVisibility = false;
            var applyVisibility = _oldMode.Equals(LightingMode.OFF) ? false : true;

            for (int i = 0; i < ZoneButtonCollection.Count; i++)
            {
                // Brushes are compared by their text, which for a SolidColorBrush is its color
                // (for example "#FFFF0000"), and one difference is enough.
                if (_colorInfo[i].ToString() != ZoneButtonCollection[i].ZoneLightingMenuItem.MenuPolygonBrush.ToString())
                {
                    discardVisibility = true;
                    break;
                }


            }

            CommonButtonCollection[0].MenuEnabled = discardVisibility;
            // Apply is enabled when there are edits or the previous mode was not OFF. With
            // previous mode OFF and no edits, both buttons are disabled; with previous mode
            // StaticColor and no edits, only Apply is enabled.
            CommonButtonCollection[1].MenuEnabled = discardVisibility | applyVisibility;
        }

        protected override void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            // Saved colors and mode are stored before the base call; the mode is converted through
            // its name.
            _colorInfo = obj.StaticColorInfo;
            _oldMode = (LightingMode)Enum.Parse(typeof(LightingMode), obj.Mode.ToString());
            base.RefreshLastSetting(obj);
        }
        protected override void SendSetColorCMD()
        {
            // Nothing is sent until saved colors exist. Brightness is always Bright here, and the
            // field is passed by reference so UpdateColorInfo can replace it.
            if (_colorInfo != null)
            {
                UpdateColorInfo(ref _colorInfo);
                _lightingModel.SetStaticColor(BrightnessSetting.Bright, _colorInfo);
            }
        }

        /// <summary>
        /// Called when the implementer has been navigated to.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // These subscriptions are paired with the unsubscribes in OnNavigatedFrom, so picker
            // events reach this view model only while its view is shown.
            CommonColorPickerEvents<string>.Instance.Subscribe(InitializeColorPicker);
            CommonColorPickerEvents<SolidColorBrush>.Instance.Subscribe(ReceivedColorChanged);
            _regionManager.RequestNavigate("BasicAdvColorPickerRegion", "BasicAdvColorPickerControl");
            ShowApplyDiscardButton();
        }

        /// <summary>
        /// Called to determine if this instance can handle the navigation request.
        /// </summary>
        /// <param name="navigationContext">The navigation context</param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this instance for each navigation to the view, so
            // its state is kept across visits.
            return true;
        }

        /// <summary>
        /// Called when the implementer is being navigated away from.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            CommonColorPickerEvents<string>.Instance.Unsubscribe(InitializeColorPicker);
            CommonColorPickerEvents<SolidColorBrush>.Instance.Unsubscribe(ReceivedColorChanged);
            // Requests navigation of the picker region to an empty view name, undoing the
            // RequestNavigate call in OnNavigatedTo.
            _regionManager.RequestNavigate("BasicAdvColorPickerRegion", String.Empty);
        }
    }
}

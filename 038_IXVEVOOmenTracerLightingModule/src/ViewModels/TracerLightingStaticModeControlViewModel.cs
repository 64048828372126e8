/*
 * View model for the static single-color lighting mode of one zone under the current wake/sleep
 * state. It keeps a working copy, CurrentData, apart from the model's cache entry and from the
 * origin data. Color-button clicks and the hue or brightness sliders write the first brush of
 * CurrentData, publish it through ChassisLightingEvents for live preview, and refresh the Discard
 * and Apply buttons. Apply copies the working copy into the cache and then asks the model to store
 * the zone. Discard puts the origin data back into both the working copy and the cache. Selecting
 * this mode reloads the working copy from the cache.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.TracerLightingModule.Enums;
using IXVEVO.Omen.TracerLightingModule.Models;
using IXVEVO.Omen.TracerLightingModule.Properties;
using Prism.Commands;

namespace IXVEVO.Omen.TracerLightingModule.ViewModels
{
    public class TracerLightingStaticModeControlViewModel : TracerLightingBaseControlViewModel, IFourZoneColorPickerViewModel
    {
        #region Data
        /// <summary>
        /// Reading goes through GetStaticObj, while writing stores directly into DataCollection
        /// under the StaticColor key. The cache is looked up again on every access using the
        /// current wake/sleep state and zone.
        /// </summary>
        private ZoneData CurrentDataFromCache
        {
            get => CurrentModel.GetCacheData()[CurrentWakeSleepMode].ZoneDataCollection[CurrentZone].GetStaticObj();
            set => CurrentModel.GetCacheData()[CurrentWakeSleepMode].ZoneDataCollection[CurrentZone].DataCollection[TracerLightIngMode.StaticColor] = value;
        }
        /// <summary>
        /// Origin data is what IsDataDirty compares against and what Discard restores.
        /// </summary>
        private ZoneData OriginData => CurrentModel.GetOriginZoneDataCollection(CurrentWakeSleepMode, CurrentZone).GetStaticObj();

        /// <summary>
        /// This working copy is assigned in OnModeSelected and DiscardChangeClick. Every color
        /// handler edits Brushs[0] on it.
        /// </summary>
        private ZoneData CurrentData { get; set; }

        private TracerLightIngMode OriginLightingMode => CurrentModel.GetOriginZoneDataCollection(CurrentWakeSleepMode, CurrentZone).CurrentLightingMode;
        #endregion

        #region 
        /// <summary>
        /// The Basic and Advanced buttons share one command and one group name. MenuData tells the
        /// command which picker was chosen, and Basic starts checked.
        /// </summary>
        public IMenuItem GetColorPickerBasicBtn()
        {
            return new MenuItem
            {
                MenuName = Resources.Text_Basic,
                MenuCommand = AdvBasicModeChange,
                MenuData = KeyboardLightingConsts.ColorPicker.Basic.ToString(),
                MenuChecked = true,
                MenuGroupName = "TracerBasicAdv"
            };
        }
        public IMenuItem GetColorPickerAdvBtn()
        {
            return new MenuItem
            {
                MenuName = Resources.Text_Advanced,
                MenuCommand = AdvBasicModeChange,
                MenuData = KeyboardLightingConsts.ColorPicker.Advanced.ToString(),
                MenuChecked = false,
                MenuGroupName = "TracerBasicAdv"
            };
        }
        /// <summary>
        /// Builds one button per color string in ColorPickerConsts.ColorList. Each string is also
        /// the button's MenuData, so ColorPickerItemButtonClick receives it and converts it back
        /// into a brush.
        /// </summary>
        public ObservableCollection<IMenuItem> GetColorButtonCollection()
        {
            ObservableCollection<IMenuItem> temp = new ObservableCollection<IMenuItem>();
            foreach (string tempData in ColorPickerConsts.ColorList)
            {
                temp.Add(new ColorPickerMenuItem
                {
                    MenuColor = KBAdvColorConverter.conv.ConvertFromString(tempData) as SolidColorBrush,
                    MenuCommand = ColorClick,
                    MenuData = tempData,
                    MenuStyle = System.Windows.Application.Current.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = "TracerColorBtn",
                    AutomationPropertyName = tempData + Core.UI.Common.Properties.Resources.Text_Color
                });
            }
            return temp;
        }

        /// <summary>
        /// The order here matters: index 0 is Discard and index 1 is Apply, and ShowApplyBtn
        /// addresses them by those positions.
        /// </summary>
        public ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                GetMenuItem(Resources.Text_Discard,DiscardChangeCommand, KeyboardLightingConsts.CommonButtonActions.Discard.ToString(),System.Windows.Application.Current.Resources["StyleIntelOCButton"] as Style, string.Empty,true),
                GetMenuItem(Resources.Text_Apply,ApplyCommand, KeyboardLightingConsts.CommonButtonActions.Apply.ToString(),System.Windows.Application.Current.Resources["StyleIntelOCButton"] as Style,string.Empty,true)
            };
        }
        #endregion
        #region Command
        public DelegateCommand<string> DiscardChangeCommand
        {
            get
            {
                if (_discardChangeCommand == null)
                {
                    _discardChangeCommand = new DelegateCommand<string>(DiscardChangeClick);
                }
                return _discardChangeCommand;
            }
        }

        public DelegateCommand<string> ApplyCommand
        {
            get
            {
                if (_applyCommand == null)
                {
                    _applyCommand = new DelegateCommand<string>(ApplyClick);
                }
                return _applyCommand;
            }
        }

        private DelegateCommand<string> _discardChangeCommand;
        private DelegateCommand<string> _applyCommand;
        #endregion
        #region Click event
        private DelegateCommand<string> _colorClick;
        /// <summary>
        /// Brush button is Clicked
        /// </summary>
        protected DelegateCommand<string> ColorClick =>
            _colorClick ?? (_colorClick = new DelegateCommand<string>(ColorPickerItemButtonClick));

        /// <summary>
        /// The data is restored before ResetColorPicker, so the picker and the zone tile show the
        /// restored brush. After that, the restored data is previewed and the buttons are
        /// refreshed.
        /// </summary>
        private void DiscardChangeClick(object input)
        {
            CurrentData = OriginData;
            CurrentDataFromCache = OriginData;
            ResetColorPicker();

            ChassisLightingEvents<ZoneData>.Instance.Publish(CurrentData);
            ShowApplyBtn();
        }

        private void ApplyClick(object input)
        {

            // SetZoneData receives only the wake/sleep state and zone, so the working copy is
            // written into the cache entry first.
            CurrentDataFromCache = CurrentData;
            CurrentModel.SetZoneData(CurrentWakeSleepMode, CurrentZone);
            ShowApplyBtn();
            // A successful apply is reported as a hardware condition for the app-rating event.
            AppRatingConditionMetEvent.Instance.Publish(AppRatingConditionType.Hardware);
        }

        #endregion
        #region Method Mange Event
        /// <summary>
        /// Example: a button whose MenuData is "#02ff20" is converted back to that brush. The brush
        /// then becomes both the selected zone tile's background and the zone's single static
        /// color.
        /// </summary>
        protected virtual void ColorPickerItemButtonClick(string obj)
        {
            SolidColorBrush tColor = KBAdvColorConverter.conv.ConvertFromString(obj.ToString()) as SolidColorBrush;
            selectedZoneItem.MenuBackgroundBrush = tColor;
            CurrentData.Brushs[0] = tColor;

            ChassisLightingEvents<ZoneData>.Instance.Publish(CurrentData);
            ShowApplyBtn();
        }

        protected override void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            // The base handler runs first, and HueThumbColor is then taken as the new zone color.
            base.OnHueValueChanged(obj);
            selectedZoneItem.MenuBackgroundBrush = HueThumbColor;
            CurrentData.Brushs[0] = HueThumbColor;

            ChassisLightingEvents<ZoneData>.Instance.Publish(CurrentData);
            ShowApplyBtn();
        }
        protected override void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            // Same flow as the hue handler, using the brightness thumb's color.
            base.OnBrightValueChanged(obj);
            selectedZoneItem.MenuBackgroundBrush = BrightThumbColor;
            CurrentData.Brushs[0] = BrightThumbColor;

            ChassisLightingEvents<ZoneData>.Instance.Publish(CurrentData);
            ShowApplyBtn();
        }
        protected override void ColorPickerSelChanged(KeyboardLightingConsts.ColorPicker obj)
        {
            base.ColorPickerSelChanged(obj);
            // After switching between Basic and Advanced, the picker's values are refreshed to
            // match.
            UpdateColorPickerValue();
        }
        #endregion
        #region Inner Method 
        /// <summary>
        /// Discard is enabled only when the color differs from origin. Apply is enabled when the
        /// color differs or a different mode is selected. Example: same color but another mode
        /// selected gives Discard off and Apply on.
        /// </summary>
        private void ShowApplyBtn()
        {
            bool tValue = IsDataDirty();
            bool selValue = IsSelectDifferentMode();
            CommonButtonCollection[1].MenuEnabled = tValue;
            CommonButtonCollection[0].MenuEnabled = tValue;
            if (tValue || selValue)
            {
                CommonButtonCollection[1].MenuEnabled = true;
            }
        }
        private bool IsDataDirty()
        {
            bool temp = false;
            // Only the first brush is compared, by its string form. Two brushes with the same
            // color string count as unchanged even when they are different objects.
            if (!OriginData.Brushs[0].ToString().Equals(CurrentData.Brushs[0].ToString()))
            {
                temp = true;
            }
            return temp;
        }
        private void ResetColorPicker()
        {
            // The tile is updated before the picker values are synced from it.
            selectedZoneItem.MenuBackgroundBrush = CurrentData.Brushs[0];
            UpdateColorPickerValue();
        }
        #endregion

        #region Constructor 
        public TracerLightingStaticModeControlViewModel(IAnalyticsService analyticsService, ITracerLightingControlModel lightingModel)
            : base(analyticsService, lightingModel, MenuMode.Static)
        {

            // Everything the interface binds to is set up here. CommonButtonCollection must exist
            // before any ShowApplyBtn call.
            ColorPickerBasicBtn = GetColorPickerBasicBtn();
            ColorPickerAdvancedBtn = GetColorPickerAdvBtn();
            ColorButtonCollection = GetColorButtonCollection();
            ColorPickerMenuLabel = Resources.Text_Color;
            ColorPickerBasicColorLabel = Resources.Text_Color;
            LabelBright = Resources.Text_Brightness;
            LabelHue = Resources.Text_Hue;
            CommonButtonCollection = GetCommonButtonCollection();
            VisibilityBasic = Visibility.Visible;
            // Both thumbs start from the same color string, and both sliders start at 50.
            HueThumbColor = KBAdvColorConverter.conv.ConvertFromString("#02ff20") as SolidColorBrush;
            BrightThumbColor = KBAdvColorConverter.conv.ConvertFromString("#02ff20") as SolidColorBrush;
            BorderHeight = 21;
            BorderWidth = 48;
            HueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            BrightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
            BrightValue = 50;
            HueValue = 50;
        }


        #endregion 
        #region Override Method
        protected override void OnModeSelected(MenuMode mode)
        {
            base.OnModeSelected(mode);
            if (CurrentMode == mode)
            {
                // The working copy is loaded from the cache only when this mode becomes current.
                // Then the picker is synced, the data is previewed and the buttons are refreshed,
                // in that order.
                CurrentData = CurrentDataFromCache;
                ResetColorPicker();
                ChassisLightingEvents<ZoneData>.Instance.Publish(CurrentData);

                ShowApplyBtn();
            }
        }
        #endregion

        #region Interface  
        /// <summary>
        /// Explicit interface member that forwards to the base class's CommonButtonCollection.
        /// </summary>
        ObservableCollection<IMenuItem> IFourZoneColorPickerViewModel.CommonButtonCollection
        {
            get => CommonButtonCollection;
            set => CommonButtonCollection = value;
        }
        #endregion
    }
}

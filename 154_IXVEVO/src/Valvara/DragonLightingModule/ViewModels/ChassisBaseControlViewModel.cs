/*
 * Keeps the on-screen colors of a chassis lighting view's zones in step with a color picker, for
 * one lighting mode. A zone click records the zone and its current color, hides the other zone
 * buttons and raises ColorPickerVisibilityEvent. Picker color clicks then recolor that zone live,
 * and Apply, Apply All or Cancel either hand off to SendSetColorCMD or restore the saved color
 * before the picker is hidden again. Every color written to a zone gets its alpha from the current
 * brightness in RefreshSingleZoneColor. Handlers skip work when the instance's mode is not the
 * current one, and each user action also sends an analytics event.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.DragonLightingModule.Models;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using static IXVEVO.Omen.Core.UI.Common.Models.ColorPickerConsts;
using static IXVEVO.Omen.Core.UI.Common.Models.ChassisLightingConsts;

namespace IXVEVO.Omen.DragonLightingModule.ViewModels
{
    /// <summary>
    /// Nothing here fills the zone, color-button and menu-item properties. They must be set before
    /// any handler runs, because the handlers iterate ZoneButtonCollection and
    /// ColorButtonCollection and toggle the apply buttons without null checks.
    /// </summary>
    public class ChassisBaseControlViewModel : BindableBase, IChassisLightingColorPickerViewModel
    {
        #region Properties
        /// <summary>
        /// Shared lighting model. Most handlers compare its CurrentChassisModeSetting with myMode
        /// to decide whether to act.
        /// </summary>
        protected IChassisLightingModel _lightingModel;

        public ObservableCollection<IMenuItem> LightingBackgroundImageCollection
        {
            get => _lightingBackgroundImageCollection;
            set => SetProperty(ref _lightingBackgroundImageCollection, value);
        }

        public ObservableCollection<ChassisLightingInfoValue> ZoneButtonCollection
        {
            get => _zoneButtonCollection;
            set => SetProperty(ref _zoneButtonCollection, value);
        }

        public string ColorPickerMenuLabel
        {
            get => _colorPickerMenuLabel;
            set => SetProperty(ref _colorPickerMenuLabel, value);
        }

        public string ColorPickerDesMenuLabel
        {
            get => _colorPickerDesMenuLabel;
            set => SetProperty(ref _colorPickerDesMenuLabel, value);
        }

        public IMenuItem ColorPickerApplyAllButton
        {
            get => _colorPickerApplyAllButton;
            set => SetProperty(ref _colorPickerApplyAllButton, value);
        }

        public IMenuItem ColorPickerApplyButton
        {
            get => _colorPickerApplyButton;
            set => SetProperty(ref _colorPickerApplyButton, value);
        }

        public IMenuItem ColorPickerCancelButton
        {
            get => _colorPickerCancelButton;
            set => SetProperty(ref _colorPickerCancelButton, value);
        }

        // colorPicker
        public ObservableCollection<IMenuItem> ColorButtonCollection
        {
            get => _colorButtonCollection;
            set => SetProperty(ref _colorButtonCollection, value);
        }

        /// <summary>
        /// Holds the brightness level whose alpha value RefreshSingleZoneColor stamps onto every
        /// zone color. Only BrightnessChange writes it.
        /// </summary>
        protected BrightnessSetting Brightness
        {
            get => _brightness;
            private set => _brightness = value;
        }

        protected IAnalyticsService AnalyticsService { get; private set; } 

        /// <summary>
        /// Raised with true when a zone is clicked and with false by HideColorPicker. The view is
        /// expected to show or hide the picker in response.
        /// </summary>
        public event ColorPickerEventHandler ColorPickerVisibilityEvent;

        /// <summary>
        /// The mode this instance serves. Checking it against the model's current mode lets only
        /// the active mode's view model react to events that all of them receive.
        /// </summary>
        protected ChassisModeSetting myMode; //The LightingZoneView mode


        private ObservableCollection<IMenuItem> _lightingBackgroundImageCollection;
        private ObservableCollection<ChassisLightingInfoValue> _zoneButtonCollection;
        private string _colorPickerMenuLabel;
        private string _colorPickerDesMenuLabel;
        private IMenuItem _colorPickerApplyAllButton;
        private IMenuItem _colorPickerApplyButton;
        private IMenuItem _colorPickerCancelButton;
        private ObservableCollection<IMenuItem> _colorButtonCollection;
        /// <summary>
        /// The zone being edited, set by LightingZoneButtonClick. It stays null until the first
        /// zone click, so picker color and Cancel clicks assume a zone was clicked first.
        /// </summary>
        private LightingZoneMenuItem selectedZoneItem;
        /// <summary>
        /// The zone's color when the picker opened. Cancel writes it back.
        /// </summary>
        private Brush tempSelectedColor;
        /// <summary>
        /// The last color picked, or the matching picker color found on a zone click. Apply All
        /// paints every zone with it.
        /// </summary>
        private Brush selectedColor;
        private BrightnessSetting _brightness;
        /// <summary>
        /// Parses color strings such as "#FF0000" for RefreshColor(string).
        /// </summary>
        protected BrushConverter brushConverter = new BrushConverter();
        #endregion

        #region Constructor
        /// <summary>
        /// The fields are assigned before HPA_ReadSavedLightingMode runs because that method reads
        /// myMode and AnalyticsService.
        /// </summary>
        public ChassisBaseControlViewModel(IChassisLightingModel lightingModel, ChassisModeSetting mode, IAnalyticsService analyticsService)
        {
            _lightingModel = lightingModel;
            myMode = mode;
            AnalyticsService = analyticsService;

            HPA_ReadSavedLightingMode();

            // The subscription goes through a shared static publisher, so every constructed
            // instance receives the default-data event. RefreshLastSetting then filters out
            // instances whose mode is not current.
            OmenPubSubEventBase<ChassisLightingEvents<ChassisLightingDefaultData>, ChassisLightingDefaultData>.Instance.Subscribe(RefreshLastSetting);
        }
        #endregion

        #region event handler
        /// <summary>
        /// Reacts to new default lighting data by calling SendSetColorCMD, but only in the current
        /// mode. In the base class that call does nothing, so only a subclass override gives it
        /// effect.
        /// </summary>
        protected virtual void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            //If the current mode is not the current one, then invalid this change
            if (_lightingModel.CurrentChassisModeSetting != myMode)
            {
                return;
            }

            //send cmd to update ui
            SendSetColorCMD();
        }

        /// <summary>
        /// Hides the picker and restores all zone buttons when the model has moved to a mode other
        /// than this one. The active mode's instance leaves its picker as it is.
        /// </summary>
        protected virtual void ModeChange(ChassisModeSetting obj)
        {
            //If it isn't the current mode, then hide the colorPicker
            if (_lightingModel.CurrentChassisModeSetting == myMode)
            {
                return;
            }

            HideColorPicker();
        }

        /// <summary>
        /// Re-applies every zone's color under the new brightness. The colors are first copied out
        /// in zone order, then written back through RefreshSingleZoneColor, which keeps each RGB
        /// value and replaces only the alpha.
        /// </summary>
        protected void BrightnessChange(BrightnessSetting obj)
        {
            //If it isn't the current mode, then invalid this change
            if (_lightingModel.CurrentChassisModeSetting != myMode)
            {
                return;
            }

            //set brightness for every zone
            Brightness = obj;

            // Sized to the zone count because UpdateColorInfo and RefreshColor both index by zone
            // position.
            var allZoneColorInfo = new SolidColorBrush[ZoneButtonCollection.Count];
            this.UpdateColorInfo(ref allZoneColorInfo);
            this.RefreshColor(allZoneColorInfo);

            //HPA: brightness button click
            HPA_ClickOnBrightnessButton();
        }

        /// <summary>
        /// Filters on the mode carried in the click object rather than on the model's current mode.
        /// A Brush payload is a live color choice; any other payload is cast to ButtonActions.
        /// </summary>
        protected void ColorPickerColorButtonClick(ColorPickerClickObject obj)
        {
            if (obj.Mode != myMode)
            {
                return; 
            }

            // The brush is cast to SolidColorBrush, so only solid colors are expected from the
            // picker.
            if (obj.Data is Brush) //The brush color changed
            {
                this.RefreshSingleZoneColor(selectedZoneItem, (SolidColorBrush)obj.Data);
                selectedColor = selectedZoneItem.MenuPolygonBrush;
                // Picking a color enables both apply buttons, which LightingZoneButtonClick
                // disabled when the picker opened.
                this.ColorPickerApplyAllButton.MenuEnabled = true;
                this.ColorPickerApplyButton.MenuEnabled = true;
            }
            else //ColorPicker button
            {
                // Each action ends with HideColorPicker after the switch, including an unknown
                // action that falls to default.
                switch ((ButtonActions)obj.Data)
                {
                    case ButtonActions.Apply:
                        // The selected zone already shows the picked color from the live preview,
                        // so Apply only needs to hand the current colors to SendSetColorCMD.
                        SendSetColorCMD();

                        //HPA: Click on Apply button
                        this.HPA_ClickOnApplyButton();
                        break;
                    case ButtonActions.ApplyAll:
                        //Refresh color for every zone
                        foreach (var item in ZoneButtonCollection)
                        {
                            // Uses selectedColor, which is either the last picked color or the
                            // picker color matched when the zone was opened.
                            this.RefreshSingleZoneColor(item.ZoneLightingMenuItem, (SolidColorBrush)selectedColor);
                        }
                        SendSetColorCMD();

                        //HPA: apply all button click
                        this.HPA_ClickApplyToAllButton();
                        break;
                    case ButtonActions.Cancel:
                        // Puts back the color captured when the zone was clicked, undoing the live
                        // preview. The brightness alpha is re-applied on the way.
                        RefreshSingleZoneColor(selectedZoneItem, (SolidColorBrush)tempSelectedColor);
                        this.HPA_CancelAZone();
                        break;
                    default:
                        break;
                }

                // Closing the picker also makes every zone button visible again.
                HideColorPicker();
            }
        }

        /// <summary>
        /// Opens the picker for one zone. It hides every other zone button, pre-checks the picker
        /// button whose color matches the zone, and records the zone and its starting color for
        /// Cancel.
        /// </summary>
        protected void LightingZoneButtonClick(LightingZoneMenuItem obj)
        {
            //If it isn't the current mode, then invalid this change
            if (_lightingModel.CurrentChassisModeSetting != myMode)
            {
                return;
            }

            //Hide zone button, set the Color button state and visibility
            foreach (var lightingInfoValueItem in ZoneButtonCollection)
            {
                // Reference comparison: only the clicked zone's own button stays visible.
                if (lightingInfoValueItem.ZoneLightingMenuItem != obj)
                {
                    ((MenuItem)lightingInfoValueItem.ZoneButtonMenuItem).MenuVisibility = false;
                }
            }
            // Set before the loop so that Cancel still has the zone's own color when no picker
            // button matches.
            tempSelectedColor = obj.MenuPolygonBrush;
            foreach (ColorPickerMenuItem colorButton in ColorButtonCollection)
            {
                // Both colors are compared without alpha, so a dimmed zone still matches its
                // picker button. Only the first match is checked and remembered. If nothing
                // matches, selectedColor keeps the value from the previous zone click, and
                // tempSelectedColor keeps the zone's own color.
                var colorInZone = GetHEXColorStringWithoutAlpha(obj.MenuPolygonBrush);
                var colorInPicker = GetHEXColorStringWithoutAlpha(colorButton.MenuColor);
                if (colorInZone==colorInPicker)
                {
                    ((MenuItem)colorButton).MenuChecked = true;
                    selectedColor = colorButton.MenuColor;
                    tempSelectedColor = colorButton.MenuColor;

                    break;
                }
            }

            //Disable the apply buttons until a color is picked
            ColorPickerApplyAllButton.MenuEnabled = false;
            ColorPickerApplyButton.MenuEnabled = false;

            // Stored last, after the picker state is prepared, and read by the later color and
            // Cancel clicks.
            selectedZoneItem = obj;

            // Null-conditional, so the click still works when no view has subscribed.
            ColorPickerVisibilityEvent?.Invoke(true);
        }

        /// <summary>
        /// Raises the hide event first and then shows every zone button, which reverses the hiding
        /// done in LightingZoneButtonClick.
        /// </summary>
        protected void HideColorPicker()
        {
            ColorPickerVisibilityEvent?.Invoke(false);
            foreach (var lightingInfoValueItem in ZoneButtonCollection)
            {
                ((MenuItem)lightingInfoValueItem.ZoneButtonMenuItem).MenuVisibility = true;
            }
        }
        #endregion

        #region private helper
        //color is String
        protected void RefreshColor(String colorString)
        {
            // Example: "#FF0000" converts to a red SolidColorBrush, and each zone then gets red
            // with the current brightness alpha. The cast assumes the string converts to a solid
            // color brush.
            var newColor = (SolidColorBrush)brushConverter.ConvertFromString(colorString);

            foreach (var zone in ZoneButtonCollection)
            {
                this.RefreshSingleZoneColor(zone.ZoneLightingMenuItem, newColor); 
            }
        }

        /// <summary>
        /// Entry i colors zone i, so the array needs at least as many entries as
        /// ZoneButtonCollection.
        /// </summary>
        protected void RefreshColor(SolidColorBrush[] allZoneColorInfo)
        {
            for (int i = 0; i < ZoneButtonCollection.Count; i++)
            {
                var item = ZoneButtonCollection[i];
                this.RefreshSingleZoneColor(item.ZoneLightingMenuItem, allZoneColorInfo[i]); 
            }
        }

        /// <summary>
        /// Builds a new brush with the brush's RGB and an alpha taken from Brightness, then assigns
        /// it to the zone. The brush passed in is not modified. Any Brightness value other than Dim
        /// or Bright leaves the alpha at 0, which is fully transparent.
        /// </summary>
        protected void RefreshSingleZoneColor(LightingZoneMenuItem zoneItem, SolidColorBrush brush)
        {
            int alpharValue=0;
            switch (Brightness)
            {
                case BrightnessSetting.Dim:
                    alpharValue = brightnessDim;
                    break;
                case BrightnessSetting.Bright:
                    alpharValue = brightnessBright;
                    break;
                default:
                    break;
            }

            // Example: Brightness Dim and brush #FF00FF00 give alpha 128, so the zone gets
            // #8000FF00. With Bright the zone gets #FF00FF00.
            brush = new SolidColorBrush(Color.FromArgb((Byte)alpharValue, brush.Color.R, brush.Color.G, brush.Color.B));
            zoneItem.MenuPolygonBrush = brush;
        }

        /// <summary>
        /// Copies each zone's current brush into the array by zone index. The caller supplies an
        /// array at least as long as the zone list.
        /// </summary>
        protected void UpdateColorInfo(ref SolidColorBrush[] zoneColorInfo)
        {
            for (int i = 0; i < ZoneButtonCollection.Count; i++)
            {
                zoneColorInfo[i]=ZoneButtonCollection[i].ZoneLightingMenuItem.MenuPolygonBrush;
            }
        }

        // Implement by subclass
        protected virtual void SendSetColorCMD() { }

        /// <summary>
        /// WPF prints a SolidColorBrush as "#AARRGGBB". Dropping the first three characters removes
        /// "#" and the alpha pair, and the "#" is then added back. Example: "#80FF0000" becomes
        /// "#FF0000", so a dim and a bright red compare equal.
        /// </summary>
        protected string GetHEXColorStringWithoutAlpha(Brush brush)
        {
            return "#" + brush.ToString().Substring(3).ToUpper();
        }
        #endregion

        #region Analytics
        public const int HpaDefaultEventValue = 1;
        /// <summary>
        /// Alpha bytes used by RefreshSingleZoneColor: 128 draws the zone about half opaque and 255
        /// fully opaque.
        /// </summary>
        private const int brightnessDim = 128;
        private const int brightnessBright = 255;

        /// <summary>
        /// Logs the mode this instance was created with as a lighting-type custom dimension on a
        /// "Launch" event. The event is force-tracked, and the same action is also sent to the App
        /// Center logger. The constructor calls it once.
        /// </summary>
        public void HPA_ReadSavedLightingMode()
        {
            string category = GaConstants.LightingDragonModule;
            // Indexed by (int)myMode, so the mode's numeric value must fall within this four-entry
            // array.
            string[] lightingTypeArr = new string[] { "Static Color", "Color Loop", "OFF", "NA" };
            //create a custom dimension for lighting type
            var lightingTypeCustomDimension = new CustomDimension(
               ((int)CustomDimensionBaseConstants.HpAnalyticsCustomDimension.CD43_LightingType),
               lightingTypeArr[(int)myMode], true);

            // create CustomDimensionsForSingleCall instance and pass the custom dimension to it.
            CustomDimensionsForSingleCall customDimensionsData = new CustomDimensionsForSingleCall(AnalyticsService);
            customDimensionsData.AddCustomDimensionToSingleCall(lightingTypeCustomDimension);

            // Send Event to log read lighting mode on app load
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent("Launch",
                action: "ReadSavedLightingMode",
                label: category,
                value: HpaDefaultEventValue, /*A numerical value associated with this event. eg dowloaded, usp... default value 1*/
                customDimensions: customDimensionsData,
                doForceTrack: true);
            // A plain activity event sent alongside the analytics event above, with category and
            // action only.
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category=Launch, Action=ReadSavedLightingMode");
        }

        /// <summary>
        /// Sends a BrightnessClicked event labelled with the brightness name. It carries app-name,
        /// lighting-type and "Exterior" lighting-menu dimensions and is not force-tracked.
        /// </summary>
        public void HPA_ClickOnBrightnessButton()
        {
            string category = GaConstants.LightingDragonModule; //The name of the page (Mouse, Keyboard, Headphones)
            string[] brightnes = {"Dim", "Bright"};
            string[] themes = { "StaticColor", "ColorLoop" };

            // Both lookups index two-entry arrays by enum value, so Brightness and myMode must
            // convert to 0 or 1 here.
            string brightnessString = brightnes[(int)Brightness];
            string theme = themes[(int)myMode];

            //create a custom dimension
            var theCustomDimensions = new CustomDimensionsForSingleCall(AnalyticsService);

            //App Name -> AppName
            var appNameCustomDimension = new CustomDimension(
               (int)CustomDimensionBaseConstants.HpAnalyticsCustomDimension.AppName, category, false);

            //Description -> LightingType
            var lightingTypeCustomDimension = new CustomDimension(
               ((int)CustomDimensionBaseConstants.HpAnalyticsCustomDimension.CD43_LightingType),
               theme, false);

            //Description2 -> LightingMenu
            var lightingMenuCustomDimension = new CustomDimension(
               ((int)CustomDimensionBaseConstants.HpAnalyticsCustomDimension.CD45_LightingMenu),
               "Exterior", false);

            // dynamcically adding the custom dimension to send event.
            theCustomDimensions.AddCustomDimensionToSingleCall(appNameCustomDimension);
            theCustomDimensions.AddCustomDimensionToSingleCall(lightingTypeCustomDimension);
            theCustomDimensions.AddCustomDimensionToSingleCall(lightingMenuCustomDimension);

            // Click on Brightness button
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(category,
                action: "BrightnessClicked",
                label: brightnessString,
                value: HpaDefaultEventValue, /*A numerical value associated with this event. eg dowloaded, usp... default value 1*/
                customDimensions: theCustomDimensions,
                doForceTrack: false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={category}, Action=BrightnessClicked");
        }

        /// <summary>
        /// Same dimensions as the brightness event but with action ApplyToAllClicked and the theme
        /// name as label. Called after Apply All has recolored the zones and called
        /// SendSetColorCMD.
        /// </summary>
        public void HPA_ClickApplyToAllButton()
        {
            string category = GaConstants.LightingDragonModule; //The name of the page (Mouse, Keyboard, Headphones)
            string[] themes = { "StaticColor", "ColorLoop" };

            // myMode must convert to 0 or 1 to index the two themes.
            string theme = themes[(int)myMode];
        
            //create a custom dimension
            var theCustomDimensions = new CustomDimensionsForSingleCall(AnalyticsService);

            //App Name -> AppName
            var appNameCustomDimension = new CustomDimension(
               (int)CustomDimensionBaseConstants.HpAnalyticsCustomDimension.AppName, category, false);

            //Description -> LightingType
            var lightingTypeCustomDimension = new CustomDimension(
               ((int)CustomDimensionBaseConstants.HpAnalyticsCustomDimension.CD43_LightingType),
               theme, false);

            //Description2 -> LightingMenu
            var lightingMenuCustomDimension = new CustomDimension(
               ((int)CustomDimensionBaseConstants.HpAnalyticsCustomDimension.CD45_LightingMenu),
               "Exterior", false);

            // dynamcically adding the custom dimension to send event.
            theCustomDimensions.AddCustomDimensionToSingleCall(appNameCustomDimension);
            theCustomDimensions.AddCustomDimensionToSingleCall(lightingTypeCustomDimension);
            theCustomDimensions.AddCustomDimensionToSingleCall(lightingMenuCustomDimension);

            // Click on Apply All button
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(category,
                action: "ApplyToAllClicked",
                label: theme,
                value: HpaDefaultEventValue, /*A numerical value associated with this event. eg dowloaded, usp... default value 1*/
                customDimensions: theCustomDimensions,
                doForceTrack: false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={category}, Action=ApplyToAllClicked");
        }

        /// <summary>
        /// Sends an ApplyClicked event labelled with the theme, using the same three custom
        /// dimensions. Called after SendSetColorCMD in the Apply branch.
        /// </summary>
        public void HPA_ClickOnApplyButton()
        {
            string category = GaConstants.LightingDragonModule; //The name of the page (Mouse, Keyboard, Headphones)
            string[] themes = { "StaticColor", "ColorLoop" };

            string theme = themes[(int)myMode];

            //create a custom dimension
            var theCustomDimensions = new CustomDimensionsForSingleCall(AnalyticsService);

            //App Name -> AppName
            var appNameCustomDimension = new CustomDimension(
               (int)CustomDimensionBaseConstants.HpAnalyticsCustomDimension.AppName, category, false);

            //Description -> LightingType
            var lightingTypeCustomDimension = new CustomDimension(
               ((int)CustomDimensionBaseConstants.HpAnalyticsCustomDimension.CD43_LightingType),
               theme, false);

            //Description2 -> LightingMenu
            var lightingMenuCustomDimension = new CustomDimension(
               ((int)CustomDimensionBaseConstants.HpAnalyticsCustomDimension.CD45_LightingMenu),
               "Exterior", false);

            // dynamcically adding the custom dimension to send event.
            theCustomDimensions.AddCustomDimensionToSingleCall(appNameCustomDimension);
            theCustomDimensions.AddCustomDimensionToSingleCall(lightingTypeCustomDimension);
            theCustomDimensions.AddCustomDimensionToSingleCall(lightingMenuCustomDimension);

            // Click on Apply button
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(category,
                action: "ApplyClicked",
                label: theme,
                value: HpaDefaultEventValue, /*A numerical value associated with this event. eg dowloaded, usp... default value 1*/
                customDimensions: theCustomDimensions,
                doForceTrack: false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={category}, Action=ApplyClicked");
        }

        /// <summary>
        /// Sends a CancelZone event labelled with the theme, using the same three dimensions.
        /// Called after Cancel has restored the zone's saved color and before the picker is hidden.
        /// </summary>
        public void HPA_CancelAZone()
        {
            string category = GaConstants.LightingDragonModule; //The name of the page (Mouse, Keyboard, Headphones)
            string[] themes = { "StaticColor", "ColorLoop" };

            string theme = themes[(int)myMode];

            //create a custom dimension
            var theCustomDimensions = new CustomDimensionsForSingleCall(AnalyticsService);

            //App Name -> AppName
            var appNameCustomDimension = new CustomDimension(
               (int)CustomDimensionBaseConstants.HpAnalyticsCustomDimension.AppName, category, false);

            //Description -> LightingType
            var lightingTypeCustomDimension = new CustomDimension(
               ((int)CustomDimensionBaseConstants.HpAnalyticsCustomDimension.CD43_LightingType),
               theme, false);

            //Description2 -> LightingMenu
            var lightingMenuCustomDimension = new CustomDimension(
               ((int)CustomDimensionBaseConstants.HpAnalyticsCustomDimension.CD45_LightingMenu),
               "Exterior", false);

            // dynamcically adding the custom dimension to send event.
            theCustomDimensions.AddCustomDimensionToSingleCall(appNameCustomDimension);
            theCustomDimensions.AddCustomDimensionToSingleCall(lightingTypeCustomDimension);
            theCustomDimensions.AddCustomDimensionToSingleCall(lightingMenuCustomDimension);

            // Cancel a zone
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(category,
                action: "CancelZone",
                label: theme,
                value: HpaDefaultEventValue, /*A numerical value associated with this event. eg dowloaded, usp... default value 1*/
                customDimensions: theCustomDimensions,
                doForceTrack: false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Category={category}, Action=CancelZone");
        }
        #endregion
    }
}

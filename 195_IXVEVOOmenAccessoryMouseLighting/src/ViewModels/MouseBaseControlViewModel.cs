/*
 * Shared base for the mouse lighting mode panels, where each subclass fixes one MouseMode. The
 * constructor subscribes to zone-change events. Each event sets CurrentZone and picks that zone's
 * data for this panel's mode. Clicking a color button builds a BaseLightingObject for the current
 * zone and mode and publishes it on the same event hub. A per-zone table remembers whether the
 * basic or the advanced picker was showing, so switching zones brings back each zone's own choice.
 */
using IXVEVO.Omen.AccessoryMouseLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Modularity;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryMouseLightingModule.ViewModels
{
    public class MouseBaseControlViewModel : KBLightingBaseViewModel, IFourZoneColorPickerViewModel
    {
        public event ColorPickerEventHandler ColorPickerVisibilityEvent;
        #region ColorPicker Setting
        private string _colorPickerMenuLabel;
        public string ColorPickerMenuLabel
        {
            get => _colorPickerMenuLabel;
            set { SetProperty(ref _colorPickerMenuLabel, value); }
        }

        private string _colorPickerDesMenuLabel;
        public string ColorPickerDesMenuLabel
        {
            get => _colorPickerDesMenuLabel;
            set { SetProperty(ref _colorPickerDesMenuLabel, value); }
        }

        private DelegateCommand<string> _advBasicModeChange;
        /// <summary>
        /// Created on first read and then reused, so every menu item bound to it shares one command
        /// instance.
        /// </summary>
        protected DelegateCommand<string> AdvBasicModeChange => _advBasicModeChange ?? (_advBasicModeChange = new DelegateCommand<string>(ColorPickerSelChanged));
        #endregion ColorPicker Setting

        protected IAccessoryMouseLightingControlModel _model;

        private AccessoryMouseLightingConsts.MouseMode _myMode;
        public AccessoryMouseLightingConsts.MouseMode MyMode
        {
            get => _myMode;
            set { SetProperty(ref _myMode, value); }
        }

        private AccessoryMouseLightingConsts.Zone _currentZone = AccessoryMouseLightingConsts.Zone.None;
        public AccessoryMouseLightingConsts.Zone CurrentZone
        {
            get => _currentZone;
            set { SetProperty(ref _currentZone, value); }
        }

        private BaseLightingObject _currentLightingObj;
        public BaseLightingObject CurrentLightingObj
        {
            get { return _currentLightingObj; }
            set { _currentLightingObj = value; }
        }

        public bool IsAnimation { get; set; } = true;

        /// <summary>
        /// Maps each zone to the last picker visibility shown for it. ResumeVisibilityBasicValue
        /// fills it on a zone's first visit, and ColorPickerSelChanged rewrites it on every picker
        /// mode change.
        /// </summary>
        Dictionary<AccessoryMouseLightingConsts.Zone, Visibility> BasicAdvStatusTable = new Dictionary<AccessoryMouseLightingConsts.Zone, Visibility>();

        public MouseBaseControlViewModel(
            IAnalyticsService analyticsService,
            IAccessoryMouseLightingControlModel model,
            AccessoryMouseLightingConsts.MouseMode mode
            ) : base(analyticsService, Orientation.Vertical)
        {
            _model = model;
            MyMode = mode;
            selectedZoneItem = new SelectedZoneMenuItem();
            // Every instance subscribes, so each mode panel that exists receives every zone
            // change, not only the panel on screen.
            AccessoryMouseLightingEvents<ZoneData>.Instance.Subscribe(UIControlZoneChange);
        }

        protected virtual void UIControlZoneChange(ZoneData obj)
        {
            CurrentZone = obj.LightingZone;
            // Selects the entry for this panel's own mode from the zone's per-mode data, so each
            // panel edits a separate lighting object.
            CurrentLightingObj = obj.LightingPartDataSets[this.MyMode];
        }

        protected void ResumeVisibilityBasicValue()
        {
            // On the first visit to a zone, the visibility that is current at that moment is
            // stored for it. For example, if Wheel was left on Advanced, the first switch to Logo
            // records Advanced for Logo as well. Later visits restore the stored value.
            if (!BasicAdvStatusTable.ContainsKey(CurrentZone))
            {
                BasicAdvStatusTable.Add(CurrentZone, VisibilityBasic);
            }
            VisibilityBasic = BasicAdvStatusTable[CurrentZone];
            // Checking the matching menu item keeps the Basic/Advanced toggle in step with the
            // restored visibility.
            if (VisibilityBasic == Visibility.Visible)
            {
                ColorPickerBasicBtn.MenuChecked = true;
            }
            else
            {
                ColorPickerAdvancedBtn.MenuChecked = true;
            }
        }

        protected override void ColorPickerSelChanged(KeyboardLightingConsts.ColorPicker obj)
        {
            base.ColorPickerSelChanged(obj);
            // Runs after the base call so that it stores the visibility the base has just set.
            BasicAdvStatusTable[CurrentZone] = VisibilityBasic;
        }

        /// <summary>
        /// obj is the color string of the clicked button. The selected-zone swatch is repainted at
        /// once, and the color goes out to subscribers tagged with the current zone and this
        /// panel's mode.
        /// </summary>
        protected virtual void ColorPickerItemButtonClick(string obj)
        {
            BaseLightingObject lightingObj = new BaseLightingObject();
            lightingObj.LightingZone = this.CurrentZone;
            lightingObj.Mode = MyMode;
            lightingObj.Data = obj.ToString();

            selectedZoneItem.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj.ToString());

            AccessoryMouseLightingEvents<BaseLightingObject>.Instance.Publish(lightingObj);
        }

        public void ColorPickerControlLoaded()
        {
        }

        /// <summary>
        /// Explicit interface member that forwards both reads and writes to the inherited
        /// CommonButtonCollection.
        /// </summary>
        ObservableCollection<IMenuItem> IFourZoneColorPickerViewModel.CommonButtonCollection { get => CommonButtonCollection; set => CommonButtonCollection = value; }
    }
}

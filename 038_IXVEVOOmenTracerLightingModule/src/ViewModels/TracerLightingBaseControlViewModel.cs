/*
 * Base view model for a tracer lighting menu that remembers the current wake/sleep mode and zone
 * and compares original against cached lighting data for that pair. The constructor stores the
 * model and subscribes to the three typed chassis lighting events. The wake/sleep and zone
 * handlers only record the new value, which changes what OriginLightingMode and
 * CacheDataCollection read on their next access. IsSelectDifferentMode compares those two to
 * detect an unsaved lighting mode choice.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.TracerLightingModule.Enums;
using IXVEVO.Omen.TracerLightingModule.Models;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.TracerLightingModule.ViewModels
{
    public class TracerLightingBaseControlViewModel : KBLightingBaseViewModel, IFourZoneColorPickerViewModel
    {
        private string _colorPickerMenuLabel;
        private string _colorPickerDesMenuLabel;
        public string ColorPickerMenuLabel { get => _colorPickerMenuLabel; set => SetProperty(ref _colorPickerMenuLabel, value); }
        public string ColorPickerDesMenuLabel { get => _colorPickerDesMenuLabel; set => SetProperty(ref _colorPickerDesMenuLabel, value); }
        public event ColorPickerEventHandler ColorPickerVisibilityEvent;
        private DelegateCommand<string> _advBasicModeChange;
        /// <summary>
        /// Created on first access and then reused; each execution passes its string argument to
        /// ColorPickerSelChanged.
        /// </summary>
        protected DelegateCommand<string> AdvBasicModeChange => _advBasicModeChange ?? (_advBasicModeChange = new DelegateCommand<string>(ColorPickerSelChanged));
        protected ITracerLightingControlModel CurrentModel { get; set; }
        public bool IsAnimation { get; set; } = true;
        public WakeSleepMode CurrentWakeSleepMode { get; set; } = WakeSleepMode.Wake;
        public Zone CurrentZone { get; set; } = Zone.Exterior;
        public MenuMode CurrentMode { get; set; }
        public TracerLightIngMode OriginLightingMode
        {
            get
            {
                // Reads the stored original data, not the cache, so it only reflects values before
                // the current edit.
                return CurrentModel.GetOriginZoneDataCollection(CurrentWakeSleepMode, CurrentZone).CurrentLightingMode;
            }
        }
        public ZoneDataCollection CacheDataCollection
        {
            // Looks up the cached entry first by wake/sleep mode and then by zone, both taken from
            // the current properties.
            get { return CurrentModel.GetCacheData()[CurrentWakeSleepMode].ZoneDataCollection[CurrentZone]; }
        }

        public TracerLightingBaseControlViewModel(IAnalyticsService analyticsService, ITracerLightingControlModel model, MenuMode mode)
            : base(analyticsService, System.Windows.Controls.Orientation.Vertical)
        {
            this.selectedZoneItem = new SelectedZoneMenuItem();
            this.CurrentMode = mode;
            this.CurrentModel = model;
            // Handlers are virtual, so derived view models receive these events through their
            // overrides even though subscription happens here.
            ChassisLightingEvents<WakeSleepMode>.Instance.Subscribe(OnWakeSleepModeChange);
            ChassisLightingEvents<Zone>.Instance.Subscribe(OnZoneChange);
            ChassisLightingEvents<MenuMode>.Instance.Subscribe(OnModeSelected);
        }
        protected virtual void OnWakeSleepModeChange(WakeSleepMode wsMode)
        {
            this.CurrentWakeSleepMode = wsMode;
        }

        protected virtual void OnZoneChange(Zone zone)
        {
            this.CurrentZone = zone;
        }

        /// <summary>
        /// Empty hook; derived types override it to react to a menu mode change.
        /// </summary>
        protected virtual void OnModeSelected(MenuMode mode)
        {
        }

        /// <summary>
        /// Visibility defaults to true, so callers pass false only to hide an item.
        /// </summary>
        protected MenuItem GetMenuItem(string name, DelegateCommand<string> command, string data, Style style, string group, bool visibility = true)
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
        /// <summary>
        /// Returns true only when the cached zone data holds a different lighting mode from the
        /// original for the same wake/sleep mode and zone.
        /// </summary>
        protected bool IsSelectDifferentMode()
        {
            bool result = false;
            if (this.OriginLightingMode != this.CacheDataCollection.CurrentLightingMode)
                result = true;
            return result;
        }

        public void ColorPickerControlLoaded()
        {

        }
        /// <summary>
        /// Explicit interface member forwarding both get and set to the inherited
        /// CommonButtonCollection.
        /// </summary>
        ObservableCollection<IMenuItem> IFourZoneColorPickerViewModel.CommonButtonCollection { get => CommonButtonCollection; set => CommonButtonCollection = value; }
    }
}

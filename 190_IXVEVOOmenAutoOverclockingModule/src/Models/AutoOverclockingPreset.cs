/*
 * A bindable auto-overclocking preset holding its name, date, display flags and the core
 * multiplier, cache ratio and core voltage values. Most properties go through SetProperty, which
 * raises change notification only when the value actually changes. PresetType, ActiveNewOCPreset,
 * XTUBenchmark, NewAutoOCProfiles and the UniqueId field are plain members, so changing them after
 * binding does not refresh the view.
 */
using Prism.Mvvm;
using IXVEVO.Omen.AutoOverclockingModule.Enums;
using System;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
	public class AutoOverclockingPreset : BindableBase
    {
        /// <summary>
        /// UniqueId is a public field, so assigning it raises no notification, even though
        /// AutomationPropertyName is derived from it.
        /// </summary>
        public Guid UniqueId;
        /// <summary>
        /// Every new preset starts with IsAutoOC set to true.
        /// </summary>
        private bool _isAutoOC = true;
        private bool _isCurrent;
        private string _name;
        private string _date;
        private bool _isShowDetail;
        private double _coreMultiplier;
        private double _cacheRatio;
        private double _coreVoltage;
        private bool _isEditPresetName;

        
        public bool IsCurrent
        {
            get { return _isCurrent; }
            set { SetProperty(ref _isCurrent, value); }
        }

        
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        /// <summary>
        /// This is computed from UniqueId on each read and never raises a change event of its own.
        /// </summary>
        public string AutomationPropertyName => UniqueId.ToString();

        private AutoOverclockingPresetType _presetType;

        public AutoOverclockingPresetType PresetType
        {
            get { return _presetType; }
            // This setter skips SetProperty, so a binding on PresetType keeps showing the old
            // value after a change.
            set { _presetType = value; }
        }
        
        public bool IsShowDetail
        {
            get { return _isShowDetail; }
            set { SetProperty(ref _isShowDetail, value); }
        }
        
        public double CoreMultiplier
        {
            get { return _coreMultiplier; }
            set { SetProperty(ref _coreMultiplier, value); }
        }

        
        public double CacheRatio
        {
            get { return _cacheRatio; }
            set { SetProperty(ref _cacheRatio, value); }
        }

        
        public double CoreVoltage
        {
            get { return _coreVoltage; }
            set { SetProperty(ref _coreVoltage, value); }
        }


        public bool IsEditPresetName
        {
            get { return _isEditPresetName; }
            set { SetProperty(ref _isEditPresetName, value); }
        }

        public string Date
        {
            get { return _date; }
            set { SetProperty(ref _date, value); }
        }

        public bool IsAutoOC
        {
            get { return _isAutoOC; }
            set { SetProperty(ref _isAutoOC, value); }
        }
        public bool ActiveNewOCPreset { get; set; }
        public string XTUBenchmark { get; set; }

        public ObservableCollection<ActiveCoreModel> NewAutoOCProfiles { get; set; }
    }
}

/*
 * Holds the values shown for a new auto-overclocking result as bindable strings, plus a collection
 * of active-core entries. Each property except RatioButtonCollection goes through Prism's
 * SetProperty, which raises PropertyChanged only when the value actually changes.
 */
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class NewAutoOCResultViewModel : BindableBase
    {
        private string _cacheRatio;
        private string _coreVoltageOffset;
        private string _xtuBenchmark;
        private ObservableCollection<ActiveCoreModel> _newAutoOCProfiles;

        public string CacheRatio
        {
            get { return _cacheRatio; }
            set { SetProperty(ref _cacheRatio, value); }
        }
        /// <summary>
        /// Exposed as CoreVoltage but stored in _coreVoltageOffset, so bindings to CoreVoltage read
        /// and write that field.
        /// </summary>
        public string CoreVoltage
        {
            get { return _coreVoltageOffset; }
            set { SetProperty(ref _coreVoltageOffset, value); }
        }
        public string XTUBenchmark
        {
            get { return _xtuBenchmark; }
            set { SetProperty(ref _xtuBenchmark, value); }
        }
        public ObservableCollection<IMenuItem> RatioButtonCollection { get; set; }

        public ObservableCollection<ActiveCoreModel> NewAutoOCProfiles { get => _newAutoOCProfiles; set => SetProperty(ref _newAutoOCProfiles, value); }
    }
}

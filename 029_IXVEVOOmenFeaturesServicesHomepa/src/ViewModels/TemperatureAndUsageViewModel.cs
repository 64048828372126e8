using System;
using System.Windows.Threading;
using IXVEVO.Omen.Features.Services.Homepage.Module.Events;
using IXVEVO.Omen.Features.Services.Homepage.Module.Models;
using Prism.Events;
using Prism.Mvvm;
using static IXVEVO.Omen.Core.Common.OmenHsaConsts;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.ViewModels
{
    /// <summary>
    /// One temperature-and-usage panel of the vitals widget (CPU or GPU): reads the panel's figures
    /// from the home model while updating is enabled, and again whenever the temperature changes.
    /// </summary>
    public abstract class TemperatureAndUsageViewModel : BindableBase
    {
        private const int UPDATE_INTERVAL_MS = 1000;
        private readonly IEventAggregator _eventAggregator;
        private readonly IHomeControlModel _homeControlModel;
        private readonly SystemType _systemType;
        private TemperatureUsageData _data;
        private DispatcherTimer _timer;

        protected TemperatureAndUsageViewModel(IEventAggregator eventAggregator, IHomeControlModel homeControlModel, SystemType systemType)
        {
            _eventAggregator = eventAggregator;
            _homeControlModel = homeControlModel;
            _systemType = systemType;
        }

        public TemperatureUsageData Data
        {
            get => _data;
            set => SetProperty(ref _data, value);
        }

        public void Initialize()
        {
            _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(UPDATE_INTERVAL_MS) };
            _timer.Tick += (sender, e) => Update();
            _eventAggregator.GetEvent<TemperatureChangedEvent>().Subscribe(Update);
            Update();
        }

        public void SetEnableUpdating(bool enable)
        {
            if (enable)
            {
                Update();
                _timer?.Start();
            }
            else
            {
                _timer?.Stop();
            }
        }

        private void Update()
        {
            Data = _homeControlModel.GetPerfMonitorData(_systemType);
        }
    }
}

using System;
using System.Windows.Threading;
using IXVEVO.Omen.Features.Services.Homepage.Module.Models;
using Prism.Events;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.ViewModels
{
    /// <summary>
    /// The memory panel of the vitals widget: reads the memory figures from the home model while
    /// the widget is shown (SetEnableUpdating) and the main window is not minimized (KeepUpdating).
    /// </summary>
    public class RamWidgetViewModel : BindableBase
    {
        private const int UPDATE_INTERVAL_MS = 1000;
        private readonly IEventAggregator _eventAggregator;
        private readonly IHomeControlModel _homeControlModel;
        private RamData _ramData;
        private bool _keepUpdating = true;
        private bool _updatingEnabled;
        private DispatcherTimer _timer;

        public RamWidgetViewModel(IEventAggregator eventAggregator, IHomeControlModel homeControlModel)
        {
            _eventAggregator = eventAggregator;
            _homeControlModel = homeControlModel;
        }

        public RamData RamData
        {
            get => _ramData;
            set => SetProperty(ref _ramData, value);
        }

        public bool KeepUpdating
        {
            get => _keepUpdating;
            set
            {
                SetProperty(ref _keepUpdating, value);
                ApplyTimerState();
            }
        }

        public void Initialize()
        {
            _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(UPDATE_INTERVAL_MS) };
            _timer.Tick += (sender, e) => Update();
            Update();
        }

        public void LoadedExecute()
        {
            Update();
        }

        public void UnloadedExecute()
        {
            _timer?.Stop();
        }

        public void SetEnableUpdating(bool enable)
        {
            _updatingEnabled = enable;
            ApplyTimerState();
        }

        private void ApplyTimerState()
        {
            if (_timer == null)
            {
                return;
            }

            if (_updatingEnabled && _keepUpdating)
            {
                _timer.Start();
            }
            else
            {
                _timer.Stop();
            }
        }

        private void Update()
        {
            RamData = _homeControlModel.GetRamData();
        }
    }
}

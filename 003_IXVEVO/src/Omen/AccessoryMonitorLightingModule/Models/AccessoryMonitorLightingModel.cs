using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

using Prism.Commands;
using Prism.Mvvm;

using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{
    /// <summary>
    /// Lighting state of one monitor zone.
    /// </summary>
    public class AccessoryMonitorLightingModel : BindableBase
    {
        public static CancellationTokenSource ModeCommandTokenSource { get; set; } = new CancellationTokenSource();

        private CancellationTokenSource _modeTaskTokenSource = new CancellationTokenSource();
        private LightingMode _currentMode = LightingMode.Off;
        private bool _previewPlayIsEnabled;
        private bool _previewPlayIsPause = true;
        private bool _previewPlayIsPlay;

        public AccessoryMonitorLightingModel(dynamic monitorModel)
        {
            Zone = (LightingZone)monitorModel.Zone;
        }

        public LightingZone Zone { get; }
        public ObservableCollection<string> ActiveLightingModeAnalyticNames { get; set; }
        public Dictionary<LightingMode, AccessoryMonitorLightingInfo> LightingLayoutData { get; set; } = new Dictionary<LightingMode, AccessoryMonitorLightingInfo>();
        public DelegateCommand<AccessoryMonitorLightingInfo> ModeTypeCommand { get; set; }
        public CancellationToken ModeTaskCancellationToken => _modeTaskTokenSource.Token;
        public MonitorAnimator MonitorAnimator { get; } = new MonitorAnimator();
        public string CheckedZoneName { get; private set; }

        public bool PreviewPlayIsEnabled { get => _previewPlayIsEnabled; set => SetProperty(ref _previewPlayIsEnabled, value); }
        public bool PreviewPlayIsPause { get => _previewPlayIsPause; set => SetProperty(ref _previewPlayIsPause, value); }
        public bool PreviewPlayIsPlay { get => _previewPlayIsPlay; set => SetProperty(ref _previewPlayIsPlay, value); }

        public void UpdateCheckedState(string zoneName)
        {
            CheckedZoneName = zoneName;
            RaisePropertyChanged(nameof(LightingLayoutData));
        }

        public Task SetModeTask(LightingMode mode, AccessoryMonitorLightingInfo info, CancellationToken token = default)
        {
            return Task.Run(() =>
            {
                if (token.IsCancellationRequested) return;
                _currentMode = mode;
                LightingLayoutData[mode] = info;
            }, token);
        }

        public Task SetModeTask(CancellationToken token)
        {
            LightingLayoutData.TryGetValue(_currentMode, out AccessoryMonitorLightingInfo info);
            return SetModeTask(_currentMode, info, token);
        }

        public void LeaveLightingControl()
        {
            _modeTaskTokenSource.Cancel();
            _modeTaskTokenSource = new CancellationTokenSource();
            PreviewPlayIsPlay = false;
            PreviewPlayIsPause = true;
        }
    }

    /// <summary>
    /// Boot animation state of one monitor zone.
    /// </summary>
    public class MonitorAnimator
    {
        public int Frame { get; private set; }

        public void InitBootAnimation()
        {
            Frame = 0;
        }
    }
}

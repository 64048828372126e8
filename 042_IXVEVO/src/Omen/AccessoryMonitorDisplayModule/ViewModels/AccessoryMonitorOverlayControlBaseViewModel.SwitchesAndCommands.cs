/*
 * Holds the overlay switches, combo-box selections and lazily created commands for the accessory
 * monitor overlay control. The crosshair and game timer switch setters follow one path. When not
 * refreshing, they stop if the on-screen display is open. Otherwise they record the new state in
 * _appliedDataInfo, save it to the profile and send it to the monitor model on a background task.
 * In every case that gets past the OSD check, they then update the bound field, the overlay
 * configuration and the common button. While _isRefreshing is true, only the view-side state
 * changes and nothing is sent to the model.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Views;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorOverlayControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        protected int _comboboxActualWidth = 208;
        protected bool _isDCMAvailable = true;
        protected List<string> _colorList = new List<string>();
        protected MenuItem _staticCrosshairColor = new MenuItem();
        /// <summary>
        /// Mirrors the switch states already applied; the setters compare against it before saving
        /// and assign it again even during refresh, so it follows what the view shows.
        /// </summary>
        protected OverlayDataInfo _appliedDataInfo = new OverlayDataInfo();

        public OnOffSwitch CrosshairOverlaySwitch
        {
            get => _crosshairOverlaySwitch;
            set
            {
                if (!_isRefreshing)
                {
                    // Resolve disability conflict
                    if (CheckIsOSDOpen())
                    {
                        // Returning here leaves the backing field untouched and raises no change
                        // notification, so the switch keeps its previous state while the OSD is
                        // open.
                        return;
                    }

                    // Set Dataobj.
                    if (value != _appliedDataInfo.CrosshairOverlayStatus)
                    {
                        _appliedDataInfo.CrosshairOverlayStatus = value;
                        // The profile is saved only when the value differs from the recorded
                        // state, so setting the same value twice does not save twice.
                        SaveDataToProfile(false, false);
                    }
                    // The task is not awaited: the setter returns before the model is updated, and
                    // exceptions inside the task are not observed here.
                    _ = Task.Run(async () =>
                    {
                        // For Dynamic crosshair, need delay some times. Because Dynamic_crosshair cannot update coordinate during MANUAL setting.
                        if (_model.DynamicCrosshairSupport && DynamicCrosshairEnabled)
                        {
                            // With dynamic crosshair supported and enabled, it is switched first
                            // and the crosshair status follows 500 ms later; for ON this runs
                            // SetDynamicCrosshair(true), waits, then calls SetCrosshairStatus(ON).
                            bool flag = value == OnOffSwitch.ON;
                            _model.SetDynamicCrosshair(flag);
                            await Task.Delay(500);
                        }
                        _model.SetCrosshairStatus(value);
                    });
                }
                SetProperty(ref _crosshairOverlaySwitch, value);
                UpdateOverlayConfiguration();
                // Assigned outside the refresh check so that a refresh from stored data keeps
                // _appliedDataInfo equal to the displayed value.
                _appliedDataInfo.CrosshairOverlayStatus = value;
                ShowCommonButton();
            }
        }

        public OnOffSwitch GameTimerSwitch
        {
            get => _gameTimerSwitch;
            set
            {
                if (!_isRefreshing)
                {
                    // Resolve disability conflict
                    if (CheckIsOSDOpen())
                    {
                        return;
                    }

                    // Set Dataobj.
                    if (value != _appliedDataInfo.TimerStatus)
                    {
                        _appliedDataInfo.TimerStatus = value;
                        SaveDataToProfile(false, false);
                    }
                    _ = Task.Run(() =>
                    {
                        _model.SetTimerStatus(value);
                    });
                }
                SetProperty(ref _gameTimerSwitch, value);
                UpdateOverlayConfiguration();
                _appliedDataInfo.TimerStatus = value;
                // FPS and timer cannot be opened at the same time.
                if (_model.GameTimerConflictWithFPS && value == OnOffSwitch.ON && FPSCounterSwitch == OnOffSwitch.ON)
                {
                    // Going through the FPSCounterSwitch setter runs that property's own logic;
                    // with the conflict flag set, timer ON while FPS is ON leaves the timer ON and
                    // FPS OFF.
                    _appliedDataInfo.FpsCounterStatus = OnOffSwitch.OFF;
                    FPSCounterSwitch = OnOffSwitch.OFF;
                }

                // This save runs unconditionally, including during refresh, so it can follow the
                // conditional save above within the same set.
                SaveDataToProfile(false, false);
                ShowCommonButton();
            }
        }

        public IMenuItem TimerComboBox
        {
            get => _timerComboBox;
            set => SetProperty(ref _timerComboBox, value);
        }

        public string TimerPeriod
        {
            get => _timerPeriod;
            set => SetProperty(ref _timerPeriod, value);
        }

        public IMenuItem MessageComboBox
        {
            get => _messageComboBox;
            set => SetProperty(ref _messageComboBox, value);
        }

        public bool DynamicCrosshairEnabled
        {
            get => _dynamicCrosshairEnabled;
            set => SetProperty(ref _dynamicCrosshairEnabled, value);
        }

        public bool DCMWarningVisible
        {
            get => _dcmWarningVisible;
            set => SetProperty(ref _dcmWarningVisible, value);
        }

        public bool IsDCMAvailable
        {
            get => _isDCMAvailable;
            set
            {
                SetProperty(ref _isDCMAvailable, value);
                // Keeps the warning visible exactly when DCM is not available, so only
                // IsDCMAvailable needs to be set.
                DCMWarningVisible = !IsDCMAvailable;
            }
        }

        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    // Built on first read and reused afterwards, with GoDefaultButtonClickAsync as
                    // its handler.
                    _commonButtonDataContext = new CommonActionButtonViewModel(GoDefaultButtonClickAsync, true);
                }
                return _commonButtonDataContext;
            }
        }

        #region Static Crosshair Property
        /// <summary>
        /// Each command is created on first access and cached in its field, so every binding
        /// receives the same instance.
        /// </summary>
        public DelegateCommand<string> CrosshairStyleClickCommand => _crosshairStyleClickCommand ?? (_crosshairStyleClickCommand = new DelegateCommand<string>(crosshairStyle_CheckChanged));
        public DelegateCommand<string> CrosshairColorClickCommand => _crosshairColorClickCommand ?? (_crosshairColorClickCommand = new DelegateCommand<string>(ColorButtonClick));
        public DelegateCommand CrosshairResetCommand => _crosshairResetCommand ?? (_crosshairResetCommand = new DelegateCommand(CrosshairResetClicked));

        public DelegateCommand<object> TimerActionCommand => _timerActionCommand ?? (_timerActionCommand = new DelegateCommand<object>(SetTimerAction));

        public DelegateCommand<ComboBoxMenuItem> TimerSelectedChangeCommand => _timerSelectedChangeCommand ?? (_timerSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(TimerTypeChanged));

        public DelegateCommand<ComboBoxMenuItem> MessageSelectedChangeCommand => _messageSelectedChangeCommand ?? (_messageSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(MessageChanged));

        public DelegateCommand DynamicCrosshairCommand => _dynamicCrosshairCommand ?? (_dynamicCrosshairCommand = new DelegateCommand(DynamicCrosshairClicked));

        #endregion Static Crosshair Property

        /// <summary>
        /// All setup is delegated to ComponentInitialization.
        /// </summary>
        public AccessoryMonitorOverlayControlBaseViewModel()
        {
            ComponentInitialization();
        }
    }
}

/*
 * View-model state for an accessory monitor's overlay control page: the button collections for
 * crosshair style, crosshair color, FPS counter color and timer color, the tooltip and preview
 * view models, and the on/off switches bound to them. The FPS counter switch setter does the
 * coordinating work. It can turn off a conflicting game timer, then saves the new state to the
 * profile and hands it to the model in the background, unless a refresh is in progress. It then
 * raises the change, updates the overlay configuration and shows the common action buttons.
 */
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Properties;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorOverlayControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        #region Field
        private OnOffSwitch _gameTimerSwitch;
        private IMenuItem _timerComboBox;
        private string _timerPeriod;
        private IMenuItem _messageComboBox;
        private bool _dynamicCrosshairEnabled;
        private bool _dcmWarningVisible;
        private ObservableCollection<IMenuItem> _crosshairStyleButtonCollection;
        private ObservableCollection<IMenuItem> _crosshairColorButtonCollection;
        private ObservableCollection<IMenuItem> _fPSCounterColorButtonCollection;
        private ObservableCollection<IMenuItem> _timerColorButtonCollection;
        /// <summary>
        /// These protected fields are shared with subclasses; nothing here reads them.
        /// </summary>
        protected CrosshairDimension _crosshairDimension;
        protected bool _isCrosshairCanMove;
        protected OverlayDataInfo _defaultConfiguration;
        private MonitorOverlayPreviewControlViewModel _monitorOverlayPreviewVM;
        private TooltipControlViewModel _fpsCounterTooltipVM;
        private TooltipControlViewModel _crosshairOverlayTooltipVM;
        private TooltipControlViewModel _dynamicColorTooltipVM;
        private TooltipControlViewModel _gameTimerTooltipVM;
        protected string _previewDescription;
        /// <summary>
        /// While true, the FPS counter setter skips the on-screen-display check, the profile save
        /// and the model call. It still stores the value, updates the overlay configuration and
        /// shows the common buttons, so a refresh can sync the UI without writing anything back.
        /// </summary>
        protected bool _isRefreshing;
        private OnOffSwitch _fpsCounterSwitch;
        private OnOffSwitch _crosshairOverlaySwitch;
        private DelegateCommand<object> _timerActionCommand;
        private DelegateCommand _dynamicCrosshairCommand;
        private DelegateCommand<ComboBoxMenuItem> _timerSelectedChangeCommand;
        private DelegateCommand<ComboBoxMenuItem> _messageSelectedChangeCommand;
        private DelegateCommand<string> _crosshairStyleClickCommand;
        private DelegateCommand<string> _crosshairColorClickCommand;
        private DelegateCommand _crosshairResetCommand;
        private CommonActionButtonViewModel _commonButtonDataContext;
        #endregion

        #region Property
        /// <summary>
        /// A WPF pack URI that points at an image resource inside the Core.UI.Common assembly.
        /// </summary>
        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        public ObservableCollection<IMenuItem> CrosshairStyleButtonCollection
        {
            get { return _crosshairStyleButtonCollection; }
            set { SetProperty(ref _crosshairStyleButtonCollection, value); }
        }

        public virtual ObservableCollection<IMenuItem> CrosshairColorButtonCollection
        {
            get { return _crosshairColorButtonCollection; }
            set { SetProperty(ref _crosshairColorButtonCollection, value); }
        }

        public ObservableCollection<IMenuItem> FPSCounterColorButtonCollection
        {
            get { return _fPSCounterColorButtonCollection; }
            set { SetProperty(ref _fPSCounterColorButtonCollection, value); }
        }

        public ObservableCollection<IMenuItem> TimerColorButtonCollection
        {
            get { return _timerColorButtonCollection; }
            set { SetProperty(ref _timerColorButtonCollection, value); }
        }

        public virtual MonitorOverlayPreviewControlViewModel MonitorOverlayPreviewVM
        {
            get
            {
                return _monitorOverlayPreviewVM;
            }
            set { SetProperty(ref _monitorOverlayPreviewVM, value); }
        }
        public TooltipControlViewModel FPSCounterTooltipVM { get => _fpsCounterTooltipVM; set => SetProperty(ref _fpsCounterTooltipVM, value); }
        public TooltipControlViewModel CrosshairOverlayTooltipVM { get => _crosshairOverlayTooltipVM; set => SetProperty(ref _crosshairOverlayTooltipVM, value); }
        public TooltipControlViewModel DynamicColorTooltipVM { get => _dynamicColorTooltipVM; set => SetProperty(ref _dynamicColorTooltipVM, value); }
        public TooltipControlViewModel GameTimerTooltipVM { get => _gameTimerTooltipVM; set => SetProperty(ref _gameTimerTooltipVM, value); }

        /// <summary>
        /// Computed lazily and then cached. The first read while the field is null or empty picks
        /// the text from the model's conflict flag. Later reads return that text until someone sets
        /// the property to null or empty again.
        /// </summary>
        public virtual string PreviewDescription
        {
            get
            {
                if (string.IsNullOrEmpty(_previewDescription))
                {
                    if (_model.GameTimerConflictWithFPS)
                    {
                        _previewDescription = Resources.Text_OverlayPreviewDescription;
                    }
                    else
                    {
                        _previewDescription = Resources.Text_SelectAndMove;
                    }
                }

                return _previewDescription;
            }
            set
            {
                SetProperty(ref _previewDescription, value);
            }
        }

        public OnOffSwitch FPSCounterSwitch
        {
            get { return _fpsCounterSwitch; }
            set
            {
                // Update GameTimerSwitch, FPSCounter is conflict with Game Timer
                if (_model.GameTimerConflictWithFPS && _model.GameTimerSupport && value == OnOffSwitch.ON && GameTimerSwitch == OnOffSwitch.ON)
                {
                    GameTimerSwitch = OnOffSwitch.OFF;
                    // Also written to the applied data so a later profile save records the timer
                    // as off.
                    _appliedDataInfo.TimerStatus = OnOffSwitch.OFF;
                }

                if (!_isRefreshing)
                {
                    // If the display check reports open, the setter returns before storing the
                    // value. The backing field, overlay configuration and buttons stay as they
                    // were, although a timer switch-off above has already happened.
                    if (CheckIsOSDOpen())
                    {
                        return;
                    }
                    else
                    {
                        // The profile is saved only when the value differs from the applied data,
                        // which avoids a write for a repeated value.
                        if (value != _appliedDataInfo.FpsCounterStatus)
                        {
                            _appliedDataInfo.FpsCounterStatus = value;
                            SaveDataToProfile(false, false);
                        }

                        // The model call runs on a background task and the setter does not wait
                        // for it. The model receives the value about 100 ms after the setter
                        // returns.
                        _ = Task.Run(async () =>
                        {
                            await Task.Delay(100);
                            await _model.SetFPSCounterStatus(value);
                        });
                    }
                }

                SetProperty(ref _fpsCounterSwitch, value);
                // Runs even when SetProperty found no change, so the overlay configuration is
                // refreshed on every assignment.
                UpdateOverlayConfiguration();
                // This repeats the earlier write so the applied data also matches the switch when
                // the refresh path skipped that write.
                _appliedDataInfo.FpsCounterStatus = value;
                ShowCommonButton();
            }
        }
        #endregion
    }
}

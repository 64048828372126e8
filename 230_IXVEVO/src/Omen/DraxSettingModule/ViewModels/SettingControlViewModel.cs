/*
 * Keeps a settings page for a second display in step with HpseuSettingHelper: bindable properties
 * show the helper's values, and commands write the user's changes back to it. The constructor
 * subscribes to the helper's change events, then reads the initial values if the helper reports a
 * connection. From then on, each change event refreshes one property. Auto-sleep is shown in
 * minutes but stored in seconds. A drag flag blocks incoming brightness updates while the slider
 * is held. The auto-launch flag is the one setting kept through the injected model rather than the
 * helper.
 */
namespace IXVEVO.Omen.DraxSettingModule.ViewModels
{
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.Common.HpseuSetting;
    using IXVEVO.Omen.Core.Model.Device;
    using IXVEVO.Omen.Core.UI.Common.Enums;
    using IXVEVO.Omen.Core.UI.Common.Events;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using IXVEVO.Omen.DraxSettingModule.Enums;
    using IXVEVO.Omen.DraxSettingModule.Models;
    using Prism.Commands;
    using Prism.Events;
    using System;

    public class SettingControlViewModel : DraxSettingBaseViewModel
    {
        // Fields
        private IDraxSettingControlModel _settingControlModel;
        /// <summary>
        /// True between BrightnessDragStartedCommand and BrightnessDragCompletedCommand. While it
        /// is set, brightness change events from the helper are ignored, so they cannot move the
        /// slider while the user is dragging it.
        /// </summary>
        private bool _isBrightnessDragging = false;

        // Properties
        #region Binding Properties
        private int _brightnessValue;
        /// <summary>
        /// The setter only raises change notification. The helper receives the value only when
        /// BrightnessValueChangedCommand runs BrightnessValueChanged.
        /// </summary>
        public int BrightnessValue
        {
            get => _brightnessValue;
            set => SetProperty(ref _brightnessValue, value);
        }

        private int _textLength;
        /// <summary>
        /// Width estimate from GetTextLength. It is recomputed whenever AutoSleepValue is set or
        /// the shell appearance changes.
        /// </summary>
        public int TextLength
        {
            get => _textLength;
            set => SetProperty(ref _textLength, value);
        }

        private int _autoSleepValue;
        /// <summary>
        /// Holds the timeout in minutes. Setting it, whether from the view or from a helper event,
        /// also writes the value in seconds back to the helper.
        /// </summary>
        public int AutoSleepValue
        {
            get => _autoSleepValue;
            set
            {
                // SetProperty's result is ignored. Assigning an unchanged value still reformats
                // the label, rewrites the helper and recomputes the width.
                SetProperty(ref _autoSleepValue, value);
                // Fills the Text_Minute format with the minute count. This must run before
                // GetTextLength below, because the width is measured from this string.
                AutoSleepMinutes = string.Format(Properties.Resources.Text_Minute, _autoSleepValue);
                AutoSleepValueChanged();
                TextLength = GetTextLength();
            }
        }

        private string _autoSleepMinutes;
        public string AutoSleepMinutes
        {
            get => _autoSleepMinutes;
            set => SetProperty(ref _autoSleepMinutes, value);
        }

        private SwitchEnum _secondaryScreenAutoSleep;
        /// <summary>
        /// This setter and the two SwitchEnum setters below only notify the view. The matching
        /// parameterless commands push the current value to the helper.
        /// </summary>
        public SwitchEnum SecondaryScreenAutoSleep
        {
            get => _secondaryScreenAutoSleep;
            set => SetProperty(ref _secondaryScreenAutoSleep, value);
        }

        private SwitchEnum _secondaryScreenTouch;
        public SwitchEnum SecondaryScreenTouch
        {
            get => _secondaryScreenTouch;
            set => SetProperty(ref _secondaryScreenTouch, value);
        }

        private SwitchEnum _appWindowsSwitcher;
        public SwitchEnum AppWindowsSwitcher
        {
            get => _appWindowsSwitcher;
            set => SetProperty(ref _appWindowsSwitcher, value);
        }

        private bool _touchDisableDuringD3D;
        /// <summary>
        /// Set from helper reads and events. User changes reach the helper through
        /// SecondDisplayTouchDisableDuringD3DCommand, using the command parameter rather than this
        /// property.
        /// </summary>
        public bool TouchDisableDuringD3D
        {
            get => _touchDisableDuringD3D;
            set => SetProperty(ref _touchDisableDuringD3D, value);
        }

        private bool _maxWindowsInSecondDisplay;
        public bool MaxWindowsInSecondDisplay
        {
            get => _maxWindowsInSecondDisplay;
            set => SetProperty(ref _maxWindowsInSecondDisplay, value);
        }

        private bool _autoLaunchOMENCC;
        public bool AutoLaunchOMENCC
        {
            get => _autoLaunchOMENCC;
            set => SetProperty(ref _autoLaunchOMENCC, value);
        }

        #endregion

        // Commands
        #region Commands
        private DelegateCommand _brightnessValueChangedCommand;
        /// <summary>
        /// Each command is created on first access and then reused from its backing field.
        /// </summary>
        public DelegateCommand BrightnessValueChangedCommand =>
            _brightnessValueChangedCommand ?? (_brightnessValueChangedCommand = new DelegateCommand(BrightnessValueChanged));

        private DelegateCommand _brightnessDragStartedCommand;
        public DelegateCommand BrightnessDragStartedCommand =>
            _brightnessDragStartedCommand ?? (_brightnessDragStartedCommand = new DelegateCommand(BrightnessDragStarted));

        private DelegateCommand _brightnessDragCompletedCommand;
        public DelegateCommand BrightnessDragCompletedCommand =>
            _brightnessDragCompletedCommand ?? (_brightnessDragCompletedCommand = new DelegateCommand(BrightnessDragCompleted));        

        private DelegateCommand _secondaryScreenAutoSleepCommand;
        public DelegateCommand SecondaryScreenAutoSleepCommand =>
            _secondaryScreenAutoSleepCommand ?? (_secondaryScreenAutoSleepCommand = new DelegateCommand(OnSecondaryScreenAutoSleep));

        private DelegateCommand _secondaryScreenTouchCommand;
        public DelegateCommand SecondaryScreenTouchCommand =>
            _secondaryScreenTouchCommand ?? (_secondaryScreenTouchCommand = new DelegateCommand(OnSecondaryScreenTouch));

        private DelegateCommand _appWindowsSwitcherCommand;
        public DelegateCommand AppWindowsSwitcherCommand =>
            _appWindowsSwitcherCommand ?? (_appWindowsSwitcherCommand = new DelegateCommand(OnAppWindowsSwitcher));

        private DelegateCommand<bool?> _secondDisplayTouchDisableDuringD3DCommand;
        /// <summary>
        /// The bool? parameter passes through Convert.ToBoolean, so a null parameter writes false.
        /// </summary>
        public DelegateCommand<bool?> SecondDisplayTouchDisableDuringD3DCommand =>
            _secondDisplayTouchDisableDuringD3DCommand ?? (_secondDisplayTouchDisableDuringD3DCommand = new DelegateCommand<bool?>(SecondDisplayTouchDisableDuringD3D));

        private DelegateCommand<bool?> _maxWindowsWhenMovingToSecondDisplayCommand;
        public DelegateCommand<bool?> MaxWindowsWhenMovingToSecondDisplayCommand =>
            _maxWindowsWhenMovingToSecondDisplayCommand ?? (_maxWindowsWhenMovingToSecondDisplayCommand = new DelegateCommand<bool?>(MaxWindowsWhenMovingToSecondDisplay));

        private DelegateCommand<bool?> _autoLaunchOMENCCCommand;
        /// <summary>
        /// Routes to OnAutoLanuchOMENCC, which stores the value through the model instead of the
        /// helper.
        /// </summary>
        public DelegateCommand<bool?> AutoLaunchOMENCCCommand =>
            _autoLaunchOMENCCCommand ?? (_autoLaunchOMENCCCommand = new DelegateCommand<bool?>(OnAutoLanuchOMENCC));

        private DelegateCommand<string> _tutorialCommand;
        /// <summary>
        /// The string parameter is ignored by TutorialCommandClicked.
        /// </summary>
        public DelegateCommand<string> TutorialCommand =>
            _tutorialCommand ?? (_tutorialCommand = new DelegateCommand<string>(TutorialCommandClicked));
        #endregion

        // Constructor
        public SettingControlViewModel(IDraxSettingControlModel settingControlModel)
        {
            // The model must be assigned before the auto-launch read below.
            _settingControlModel = settingControlModel;
            // Builds the button collection before the helper events are hooked, because the touch
            // handler indexes CommonButtonCollection[0].
            CommonButtonCollection = GetResetButton();
            SetupHpseuSettingHelper();
            AutoLaunchOMENCC = _settingControlModel.GetAutoLaunchValue();
            // A shell appearance change runs UpdateAppearance, which recomputes TextLength.
            OmenPubSubEventBase<ShellAppearanceChangedEvent, ShellAppearanceEnum>.Instance.Subscribe(UpdateAppearance);
            // Leaves the reset menu enabled once setup is done, whatever the outcome of the
            // connection check.
            CommonButtonCollection[0].MenuEnabled = ResetToDefaultEnable = true;
        }

        /// <summary>
        /// Setup HpseuSettingHelper.
        /// </summary>
        private void SetupHpseuSettingHelper()
        {
            // The handlers are attached before the initial read, so changes that arrive after the
            // connection check are still reflected.
            HpseuSettingHelper.DraxAppSwitchEnabledChanged += HpseuSettingHelper_DraxAppSwitchEnabledChanged;
            HpseuSettingHelper.DraxAppSwitchForManualMoveChanged += HpseuSettingHelper_DraxAppSwitchForManualMoveChanged;
            HpseuSettingHelper.DraxSecondDisplayBrightnessChanged += HpseuSettingHelper_DraxSecondDisplayBrightnessChanged;
            HpseuSettingHelper.DraxSecondDisplaySleeperEnabledChanged += HpseuSettingHelper_DraxSecondDisplaySleeperEnabledChanged;
            HpseuSettingHelper.DraxSecondDisplaySleeperTimeoutSecondChanged += HpseuSettingHelper_DraxSecondDisplaySleeperTimeoutSecondChanged;
            HpseuSettingHelper.DraxSecondDisplayTouchAutoDisableDuringD3dChanged += HpseuSettingHelper_DraxSecondDisplayTouchAutoDisableDuringD3dChanged;
            HpseuSettingHelper.DraxSecondDisplayTouchEnabledChanged += HpseuSettingHelper_DraxSecondDisplayTouchEnabledChanged;
            // If the check with argument 2000 fails, the properties keep their defaults until
            // change events supply values.
            if (HpseuSettingHelper.IsConnectedToHpseu(2000))
            {
                BrightnessValue = (int)HpseuSettingHelper.DraxSecondDisplayBrightness;
                // Each nullable setting is read with .Value, so the code expects every one to hold
                // a value when connected; Nullable.Value throws InvalidOperationException
                // otherwise.
                SecondaryScreenTouch = HpseuSettingHelper.DraxSecondDisplayTouchEnabled.Value ? SwitchEnum.ON : SwitchEnum.OFF;
                AppWindowsSwitcher = HpseuSettingHelper.DraxAppSwitchEnabled.Value ? SwitchEnum.ON : SwitchEnum.OFF;
                TouchDisableDuringD3D = HpseuSettingHelper.DraxSecondDisplayTouchAutoDisableDuringD3d.Value;
                MaxWindowsInSecondDisplay = HpseuSettingHelper.DraxAppSwitchForManualMove.Value;
                // The cast applies before the division, which is integer division. For example,
                // 330 seconds gives 5 minutes, and the setter then writes 300 seconds back.
                AutoSleepValue = (int)HpseuSettingHelper.DraxSecondDisplaySleeperTimeoutSecond / 60;
                SecondaryScreenAutoSleep = HpseuSettingHelper.DraxSecondDisplaySleeperEnabled.Value ? SwitchEnum.ON : SwitchEnum.OFF;
            }
        }

        /// <summary>
        /// HpseuSettingHelper_DraxAppSwitchEnabledChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="newValue">new Value</param>
        private void HpseuSettingHelper_DraxAppSwitchEnabledChanged(object sender, bool? newValue)
        {
            // Ignores newValue and re-reads the helper property instead.
            AppWindowsSwitcher = HpseuSettingHelper.DraxAppSwitchEnabled.Value ? SwitchEnum.ON : SwitchEnum.OFF;
        }

        /// <summary>
        /// HpseuSettingHelper_DraxSecondDisplaySleeperTimeoutSecondChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="newValue">new Value</param>
        private void HpseuSettingHelper_DraxSecondDisplaySleeperTimeoutSecondChanged(object sender, bool? newValue)
        {
            // Same seconds-to-minutes conversion as the initial read, with the same write-back of
            // the truncated value from the setter.
            AutoSleepValue = (int)HpseuSettingHelper.DraxSecondDisplaySleeperTimeoutSecond / 60;
        }

        /// <summary>
        /// HpseuSettingHelper_DraxAppSwitchForManualMoveChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="newValue">new Value</param>
        private void HpseuSettingHelper_DraxAppSwitchForManualMoveChanged(object sender, bool? newValue)
        {
            MaxWindowsInSecondDisplay = HpseuSettingHelper.DraxAppSwitchForManualMove.Value;
        }
        
        /// <summary>
        /// HpseuSettingHelper_DraxSecondDisplayBrightnessChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="newValue">new Value</param>
        private void HpseuSettingHelper_DraxSecondDisplayBrightnessChanged(object sender, uint? newValue)
        {
            // Events that arrive mid-drag are dropped, not queued. After the drag ends, only the
            // next event updates the slider.
            if (_isBrightnessDragging == false)
            {
                // Convert.ToInt32 on a null uint? gives 0.
                BrightnessValue = Convert.ToInt32(newValue);
            }
        }

        /// <summary>
        /// HpseuSettingHelper_DraxSecondDisplaySleeperEnabledChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="newValue">new Value</param>
        private void HpseuSettingHelper_DraxSecondDisplaySleeperEnabledChanged(object sender, bool? newValue)
        {
            SecondaryScreenAutoSleep = HpseuSettingHelper.DraxSecondDisplaySleeperEnabled.Value ? SwitchEnum.ON : SwitchEnum.OFF;
        }

        /// <summary>
        /// HpseuSettingHelper_DraxSecondDisplayTouchAutoDisableDuringD3dChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="newValue">new Value</param>
        private void HpseuSettingHelper_DraxSecondDisplayTouchAutoDisableDuringD3dChanged(object sender, bool? newValue)
        {
            TouchDisableDuringD3D = HpseuSettingHelper.DraxSecondDisplayTouchAutoDisableDuringD3d.Value;
        }

        /// <summary>
        /// HpseuSettingHelper_DraxSecondDisplayTouchEnabledChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="newValue">new Value</param>
        private void HpseuSettingHelper_DraxSecondDisplayTouchEnabledChanged(object sender, bool? newValue)
        {
            // Unlike the other handlers, this one uses newValue directly, so a null value throws
            // here.
            SecondaryScreenTouch = newValue.Value ? SwitchEnum.ON : SwitchEnum.OFF;
            if (ResetToDefaultEnable == false)
            {
                // A touch change also re-enables the reset menu if a reset left it disabled.
                CommonButtonCollection[0].MenuEnabled = ResetToDefaultEnable = true;
            }
        }

        /// <summary>
        /// ResetToDefault
        /// </summary>
        /// <param name="obj">obj</param>
        public override void ResetToDefault(string obj)
        {
            // The reset menu is off while the restore request is sent and is turned back on once
            // the auto-launch default has been saved.
            CommonButtonCollection[0].MenuEnabled = ResetToDefaultEnable = false;
            // Only sends the restore request. The helper-backed properties change here only
            // through the helper's change events.
            HpseuSettingHelper.SendToHpseu("RequestDraxRestoreDefaultSettings");
            // Auto-launch is reset locally to true and saved through the model as its ToString
            // text.
            AutoLaunchOMENCC = true;
            _settingControlModel.SetAutoLaunchValue(AutoLaunchOMENCC.ToString());
            CommonButtonCollection[0].MenuEnabled = ResetToDefaultEnable = true;
        }

        /// <summary>
        /// Sets whether second display touch is disabled during d3d.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void SecondDisplayTouchDisableDuringD3D(bool? obj)
        {
            // Convert.ToBoolean maps a null parameter to false.
            HpseuSettingHelper.DraxSecondDisplayTouchAutoDisableDuringD3d = Convert.ToBoolean(obj);
        }

        /// <summary>
        /// Sets whether windows are maximized when moving to second display.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void MaxWindowsWhenMovingToSecondDisplay(bool? obj)
        {
            // Same null-to-false conversion as the D3D touch setting.
            HpseuSettingHelper.DraxAppSwitchForManualMove = Convert.ToBoolean(obj);
        }

        /// <summary>
        /// Saves the auto launch setting.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnAutoLanuchOMENCC(bool? obj)
        {
            // Stores the nullable's ToString text through the model. It does not update
            // AutoLaunchOMENCC, which the view binding is expected to carry.
            _settingControlModel.SetAutoLaunchValue(obj.ToString());
        }

        /// <summary>
        /// Handles the Click event of the TutorialCommand control.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void TutorialCommandClicked(string obj)
        {
            // Sends a fixed request string to the helper and ignores the parameter.
            HpseuSettingHelper.SendToHpseu("RequestShowDraxTutorial");
        }

        /// <summary>
        /// BrightnessValueChanged
        /// </summary>
        private void BrightnessValueChanged()
        {
            // Pushes the current BrightnessValue. Convert.ToUInt32 throws OverflowException if the
            // value is negative.
            HpseuSettingHelper.DraxSecondDisplayBrightness = Convert.ToUInt32(BrightnessValue);
        }

        /// <summary>
        /// AutoSleepValueChanged
        /// </summary>
        private void AutoSleepValueChanged()
        {
            // Converts minutes to seconds, for example 5 minutes to 300. It is called from the
            // AutoSleepValue setter, so every assignment reaches the helper.
            HpseuSettingHelper.DraxSecondDisplaySleeperTimeoutSecond = Convert.ToUInt32(AutoSleepValue) * 60;
        }

        /// <summary>
        /// OnSecondaryScreenAutoSleep
        /// </summary>
        private void OnSecondaryScreenAutoSleep()
        {
            // ON writes true; every other SwitchEnum value writes false.
            if (SecondaryScreenAutoSleep == SwitchEnum.ON)
            {
                HpseuSettingHelper.DraxSecondDisplaySleeperEnabled = true;
            }
            else
            {
                HpseuSettingHelper.DraxSecondDisplaySleeperEnabled = false;
            }

        }

        /// <summary>
        /// OnSecondaryScreenTouch
        /// </summary>
        private void OnSecondaryScreenTouch()
        {
            // Maps by the enum's integer value: zero gives false, any other value gives true.
            HpseuSettingHelper.DraxSecondDisplayTouchEnabled = Convert.ToBoolean((int)SecondaryScreenTouch);
        }

        /// <summary>
        /// OnAppWindowsSwitcher
        /// </summary>
        private void OnAppWindowsSwitcher()
        {
            // Same integer-to-boolean mapping as the touch setting.
            HpseuSettingHelper.DraxAppSwitchEnabled = Convert.ToBoolean((int)AppWindowsSwitcher);
        }

        /// <summary>
        /// Updates the appearance.
        /// </summary>
        /// <param name="appearance">The appearance.</param>
        public override void UpdateAppearance(ShellAppearanceEnum appearance)
        {
            // Calls the base first, so the width is computed from state as it stands after the
            // base update.
            base.UpdateAppearance(appearance);
            TextLength = GetTextLength();
        }

        /// <summary>
        /// Brightness Start Dragging
        /// </summary>
        private void BrightnessDragStarted()
        {
            // Set by the slider's drag-start command; checked in the brightness change handler.
            _isBrightnessDragging = true;
        }

        /// <summary>
        /// Brightness Stop Dragging
        /// </summary>
        private void BrightnessDragCompleted()
        {
            // Clearing the flag lets later helper brightness events update the slider again.
            _isBrightnessDragging = false;
        }
        
        /// <summary>
        /// Gets the length of the text.
        /// </summary>
        /// <returns>int</returns>
        private int GetTextLength()
        {
            // Per-character width: 28 when MiniViewVisible is set, 20 otherwise.
            int singleWordLength = this.MiniViewVisible ? 28 : 20;
            // The label is null until AutoSleepValue is first set, and then the width is 0.
            if (this.AutoSleepMinutes == null)
                return 0;
            // Labels of five characters or fewer get a fixed width: 165 in the mini view, 114
            // otherwise. Longer labels scale with length, so an 8-character label outside the mini
            // view gives 8 × 20 = 160.
            return this.AutoSleepMinutes.Length <= 5 ? (this.MiniViewVisible ? 165 : 114) : this.AutoSleepMinutes.Length * singleWordLength;
        }
    }
}

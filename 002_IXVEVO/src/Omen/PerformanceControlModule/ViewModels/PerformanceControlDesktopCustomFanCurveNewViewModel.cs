/*
 * Extends the desktop custom fan-curve view model with overheat and extreme-mode dialogs, a
 * reference-temperature picker, a switch between system fans and lighting-board fans, and a
 * per-model motherboard pin map. Fan settings flow two ways: backend pushes arrive through
 * UpdateSettings, ReceivePipeMsg and the performance-monitor handler and are copied into the
 * slider collections, while user edits go through the Save methods into _currentSettings and are
 * then sent back with SendReloadSettings. Most overrides branch on
 * _currentSettings.HasMigratedToV4, defer to the base class for the older per-type layout and
 * otherwise address settings lists by each slider's Index. IsLightingBoardChecked decides which
 * slider collection and which settings list every edit, curve lookup and pin highlight works on.
 * Lighting-board RPMs come from a HID handle polled by a timer that runs only while the view is
 * navigated to.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.PerformanceControlModule.Enums;
using IXVEVO.Omen.PerformanceControlModule.Models;
using IXVEVO.Omen.PerformanceControlModule.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using TyphonChasisLightingSDK;
using Application = System.Windows.Application;
using CheckBox = System.Windows.Controls.CheckBox;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Regions;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using IXVEVO.Omen.Core.Common.PowerControl;

namespace IXVEVO.Omen.PerformanceControlModule.ViewModels
{
    public class PerformanceControlDesktopCustomFanCurveNewViewModel : PerformanceControlDesktopCustomFanCurveViewModel
    {
        /// <summary>
        /// Windows power-broadcast message id, matched in OnPowerEventHandler together with the
        /// resume-from-suspend event below.
        /// </summary>
        private const int WM_POWERBROADCAST = 0x0218;
        private const int PBT_APMRESUMESUSPEND = 0x0012;
        /// <summary>
        /// Pipe command value that carries the BIOS overheat flag; any other command is handed to
        /// the base handler.
        /// </summary>
        private const int SetBiosThermalOverheatCommand = 0;
        /// <summary>
        /// FuncType of performance-monitor pipe messages whose payload is fan data.
        /// </summary>
        private const int PerformanceMonitorFuncType = 5;

        /// <summary>
        /// Keeps the overheat dialog to one automatic showing per navigation; OnNavigatedTo clears
        /// it, and both the automatic path and the warning button set it.
        /// </summary>
        private bool _hasShownOverheatModeDialog;
        /// <summary>
        /// Set on navigation and on resume from suspend so that the next timer tick closes and
        /// reopens the lighting-board HID handle.
        /// </summary>
        private bool _reopenLightingBoardHandle;
        /// <summary>
        /// HID handle of the lighting board; any value below 1, including the initial 0 and the -1
        /// written on close, means no open device.
        /// </summary>
        private int _lightingBoardHandle;
        /// <summary>
        /// Only created when lighting-board support is reported, so every use of it is
        /// null-conditional.
        /// </summary>
        private DispatcherTimer _lightingBoardFanSpeedTimer;

        #region Overheat

        private bool _isOverheating;
        /// <summary>
        /// Bound to the overheat warning; ReceivePipeMsg sets it from the boolean payload of the
        /// overheat command.
        /// </summary>
        public bool IsOverheating
        {
            get => _isOverheating;
            set => SetProperty(ref _isOverheating, value);
        }

        public virtual DelegateCommand<object> OverheatWarningCommand => _overheatWarningCommand ??= new DelegateCommand<object>(OverheatWarningClick);
        private DelegateCommand<object> _overheatWarningCommand;
        /// <summary>
        /// Opening the dialog by hand also marks it as shown, so a later overheat message during
        /// this navigation will not pop it up again.
        /// </summary>
        private void OverheatWarningClick(object obj)
        {
            _hasShownOverheatModeDialog = true;
            OverheatModeDialog.MenuVisibility = true;
        }

        /// <summary>
        /// Created lazily so the command properties it refers to exist by the time it is built; the
        /// don't-show-again checkbox result arrives through MenuObjCommand.
        /// </summary>
        public AlertDialogMenuItem OverheatModeDialog
        {
            get
            {
                _overheatModeDialog ??= new AlertDialogMenuItem()
                {
                    DialogType = DialogType.Alert,
                    MenuDescription = Resources.Text_OverheatDialogDescription,
                    MenuWidth = 400,
                    MenuVisibility = false,
                    MenuCommand = OverheatDialogButtonCommand,
                    MenuObjCommand = OverheatDontShowAgainButtonCommand,
                    HasDontShowAgainCheckbox = true
                };

                return _overheatModeDialog;
            }
        }
        private AlertDialogMenuItem _overheatModeDialog;

        public DelegateCommand<string> OverheatDialogButtonCommand => _overheatDialogButtonCommand ??= new DelegateCommand<string>(OverheatDialogButtonHandler);
        private DelegateCommand<string> _overheatDialogButtonCommand;
        /// <summary>
        /// Any button just hides the dialog; the don't-show-again choice is stored separately by
        /// OverheatDontShowAgainButtonHandler.
        /// </summary>
        protected virtual void OverheatDialogButtonHandler(string buttonAction)
        {
            OverheatModeDialog.MenuVisibility = false;
        }

        public DelegateCommand<object> OverheatDontShowAgainButtonCommand => _overheatDontShowAgainButtonCommand ??= new DelegateCommand<object>(OverheatDontShowAgainButtonHandler);
        private DelegateCommand<object> _overheatDontShowAgainButtonCommand;
        /// <summary>
        /// Receives the checkbox itself as the command parameter and copies its checked state into
        /// the setting that ReceivePipeMsg consults before showing the dialog.
        /// </summary>
        protected virtual void OverheatDontShowAgainButtonHandler(object obj)
        {
            var checkbox = obj as CheckBox;
            _currentSettings.DontShowOverheatPopupAgain = checkbox.IsChecked.Value;
        }

        /// <summary>
        /// Assigned only by the constructor that takes a fan-control model; the parameterless
        /// constructor leaves it null.
        /// </summary>
        public AlertDialogMenuItem ExtremeModeDialog { get; set; }

        #endregion

        #region Rename

        protected virtual DelegateCommand<object> RenameClickCommand => _renameClickCommand ??= new DelegateCommand<object>(OnRenameClick);
        private DelegateCommand<object> _renameClickCommand;
        /// <summary>
        /// Toggles the slider name between read-only and editable; the edited name is saved later
        /// by the key-up or lost-focus handlers, not here.
        /// </summary>
        private void OnRenameClick(object obj)
        {
            ThermalControlSlider _slider = (ThermalControlSlider)obj;
            if (_slider != null)
            {
                this.LogInfo(GetType().Name + ", OnRenameClick(), type = " + _slider.Type);
                _slider.IsNameReadOnly = !_slider.IsNameReadOnly;
            }
        }

        /// <summary>
        /// Always collapsed, so the test toggle below can only be reached if the binding or this
        /// value changes.
        /// </summary>
        public Visibility BiosControlTestButtonVisibility => Visibility.Collapsed;
        public DelegateCommand<object> BiosControlTestButtonCommand => _biosControlTestButtonCommand ??= new DelegateCommand<object>(BiosControlTestButtonHandler);
        private DelegateCommand<object> _biosControlTestButtonCommand;
        private void BiosControlTestButtonHandler(object obj)
        {
            IsBiosControl = !IsBiosControl;
        }

        /// <summary>
        /// Refreshed from PerformanceControlHelper.IsDTBiosControl on every navigation and cleared
        /// when the user confirms the BIOS-control dialog.
        /// </summary>
        public bool IsBiosControl
        {
            get => _isBiosControl;

            set
            {
                SetProperty(ref _isBiosControl, value);
            }
        }

        private bool _isBiosControl;

        public DelegateCommand BiosControlWarningLinkCommand => _biosControlWarningLinkCommand ??= new DelegateCommand(BiosControlWarningLinkClick);
        private DelegateCommand _biosControlWarningLinkCommand;
        /// <summary>
        /// Only shows the dialog; the actual override happens in BiosControlDialogButtonHandler
        /// when the OK action arrives.
        /// </summary>
        public void BiosControlWarningLinkClick()
        {
            BiosControlDialog.MenuVisibility = true;
        }

        public AlertDialogMenuItem BiosControlDialog
        {
            get
            {
                _biosControlDialog ??= new AlertDialogMenuItem()
                {
                    DialogType = DialogType.Info,
                    MenuDescription = Resources.Text_DesktopBiosControlDialogDescription,
                    MenuWidth = 400,
                    MenuVisibility = false,
                    MenuCommand = BiosControlButtonCommand,
                    MainButtonContent = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Yes,
                    HasCancelButton = true
                };

                return _biosControlDialog;
            }
        }
        private AlertDialogMenuItem _biosControlDialog;

        public DelegateCommand<string> BiosControlButtonCommand => _biosControlButtonCommand ??= new DelegateCommand<string>(BiosControlDialogButtonHandler);
        private DelegateCommand<string> _biosControlButtonCommand;
        /// <summary>
        /// Only the OK action string hands fan control from the BIOS to the software and clears the
        /// flag; cancel just closes the dialog, leaving IsBiosControl unchanged.
        /// </summary>
        protected virtual void BiosControlDialogButtonHandler(string buttonAction)
        {
            if (buttonAction == IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.CommonButtonActions.Ok.ToString()) // OK Button
            {
                _fanControlModel.DTBiosControlOverriddenBySw();

                IsBiosControl = false;
            }
            BiosControlDialog.MenuVisibility = false;
        }

		protected virtual DelegateCommand<KeyEventArgs> RenameKeyUpCommand => _renameKeyUpCommand ??= new DelegateCommand<KeyEventArgs>(OnRenameKeyUp);
        private DelegateCommand<KeyEventArgs> _renameKeyUpCommand;
        /// <summary>
        /// Enter commits the edit by making the name read-only and saving it; other keys are
        /// ignored, and nothing happens if the name is already read-only.
        /// </summary>
        private void OnRenameKeyUp(KeyEventArgs param)
        {
            TextBox _tb = param.Source as TextBox;
            ThermalControlSlider _slider = _tb.DataContext as ThermalControlSlider;
            if (!_slider.IsNameReadOnly)
            {
                Key key = param.Key;
                if (key == Key.Return)
                {
                    _slider.IsNameReadOnly = true;
                    SaveFanNameValue(_slider);
                }
            }
        }

        protected virtual DelegateCommand<RoutedEventArgs> RenameLostFocusCommand => _renameLostFocusCommand ??= new DelegateCommand<RoutedEventArgs>(OnRenameLostFocus);
        private DelegateCommand<RoutedEventArgs> _renameLostFocusCommand;
        /// <summary>
        /// Leaving the text box commits the same way as Enter, so a name is saved whichever way the
        /// user finishes editing; the read-only check prevents saving twice after Enter.
        /// </summary>
        private void OnRenameLostFocus(RoutedEventArgs param)
        {
            TextBox _tb = param.Source as TextBox;
            ThermalControlSlider _slider = _tb.DataContext as ThermalControlSlider;
            if (!_slider.IsNameReadOnly)
            {
                _slider.IsNameReadOnly = true;
                SaveFanNameValue(_slider);
            }
        }
        #endregion

        #region Reference Temp

        /// <summary>
        /// Lazily built list of reference-temperature choices; each item's MenuData is the
        /// ReferenceTemp enum name, which OnReferenceTempChange parses back to the enum.
        /// </summary>
        public ComboBoxMenuItem ReferenceTempComboBox
        {
            get
            {
                if (_referenceTempComboBox == null)
                {
                    _referenceTempComboBox = new ComboBoxMenuItem(){
                            MenuName = "",
                            MenuStyle = Application.Current.Resources["ComboBoxDropDownNoMarginWithCustomContainerStyle"] as Style,
                            MenuItemContainerStyle = Application.Current.Resources["CategoryComboBoxItemStyle"] as Style,
                            MenuSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>(OnReferenceTempChange),
                            MenuEnabled = true
                    };
                    _referenceTempComboBox.MenuItemsSource = new ObservableCollection<IMenuItem>();
                    _referenceTempComboBox.MenuItemsSource.Add(new IXVEVO.Omen.Core.UI.Common.Models.MenuItem(){MenuName = "CPU",MenuData = ReferenceTemp.CPU.ToString(), MenuAutomationId= "ThermalFancurveDropdownlistCpu"});
                    // With an Intel GPU there is no GPU entry, so a slider whose reference is GPU
                    // finds no match in UpdateReferenceTempComboBox and the previous selection
                    // stays.
                    if (!OmenHsaClient.IsIntelGPU)
                    {
                        _referenceTempComboBox.MenuItemsSource.Add(new IXVEVO.Omen.Core.UI.Common.Models.MenuItem() { MenuName = "GPU", MenuData = ReferenceTemp.GPU.ToString(), MenuAutomationId = "ThermalFancurveDropdownlistGpu" });
                    }
                    _referenceTempComboBox.MenuItemsSource.Add(new IXVEVO.Omen.Core.UI.Common.Models.MenuItem(){MenuName = Resources.Text_Ambient,MenuData = ReferenceTemp.Ambient.ToString(), MenuAutomationId= "ThermalFancurveDropdownlistAmbient"});
                    // Starts on the first entry (CPU) until UpdateReferenceTempComboBox syncs it
                    // to the selected slider.
                    _referenceTempComboBox.MenuSelectedIndex = 0;
                }
                return _referenceTempComboBox;
            }
        }
        private ComboBoxMenuItem _referenceTempComboBox;

        /// <summary>
        /// True while UpdateReferenceTempComboBox is changing the selection, so
        /// OnReferenceTempChange can tell program changes from user changes.
        /// </summary>
        protected bool _updateReferenceTempComboBoxByProgram;

        /// <summary>
        /// Writes the chosen reference temperature to the selected slider and to settings, but only
        /// a user change sends a reload to the backend; a change made while syncing the combo box
        /// stays local.
        /// </summary>
        protected virtual void OnReferenceTempChange(ComboBoxMenuItem menuItem)
        {
            var _referenceTemp = (ReferenceTemp)Enum.Parse(typeof(ReferenceTemp), menuItem.MenuSelectedItem.MenuData);
            SelectedSlider.ReferenceTemp = _referenceTemp;
            SaveFanReferenceTempValue(SelectedSlider, _referenceTemp);
            if(!_updateReferenceTempComboBoxByProgram)
            {
                _fanControlModel.SendReloadSettings(true, false);
            }
        }

        /// <summary>
        /// Selects the item whose MenuData equals the selected slider's reference temperature, e.g.
        /// ReferenceTemp.Ambient matches the third entry ("Ambient"). With no selected slider or no
        /// match the selection is left as it was.
        /// </summary>
        protected virtual void UpdateReferenceTempComboBox()
        {
            _updateReferenceTempComboBoxByProgram = true;
            for (int i = 0; i < ReferenceTempComboBox.MenuItemsSource.Count; i++)
            {
                string menuData = ReferenceTempComboBox.MenuItemsSource[i].MenuData;

                if (menuData == SelectedSlider?.ReferenceTemp.ToString())
                {
                    ReferenceTempComboBox.MenuSelectedItem = ReferenceTempComboBox.MenuItemsSource[i];
                    break;
                }
            }
            _updateReferenceTempComboBoxByProgram = false;
        }

		#endregion

		#region Extreme Mode

		public DelegateCommand<string> ExtremeDialogButtonCommand => _extremeDialogButtonCommand ??= new DelegateCommand<string>(ExtremeDialogButtonHandler);
        private DelegateCommand<string> _extremeDialogButtonCommand;
        /// <summary>
        /// OK replays the fan-mode click that was held back in OnFanModeClick, through the base
        /// handler so the dialog check is not repeated; any other action calls ApplySettings
        /// instead of switching mode.
        /// </summary>
        protected virtual void ExtremeDialogButtonHandler(string buttonAction)
        {
            if (buttonAction == IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts.CommonButtonActions.Ok.ToString()) // OK Button
            {
                if (FanModeButton != null)
                {
                    base.OnFanModeClick(FanModeButton);
                }
            }
            else
            {
                ApplySettings();
            }
            ExtremeModeDialog.MenuVisibility = false;
        }

        public DelegateCommand<object> ExtremeDontShowAgainButtonCommand => _extremeDontShowAgainButtonCommand ??= new DelegateCommand<object>(ExtremeDontShowAgainButtonHandler);
        private DelegateCommand<object> _extremeDontShowAgainButtonCommand;
        /// <summary>
        /// Same pattern as the overheat checkbox: the checkbox comes in as the parameter and its
        /// state is stored in _currentSettings, where OnFanModeClick reads it.
        /// </summary>
        protected virtual void ExtremeDontShowAgainButtonHandler(object obj)
        {
            var checkbox = obj as CheckBox;
            _currentSettings.DontShowExtremeModePopupAgain = checkbox.IsChecked.Value;
        }
		#endregion

		/// <summary>
		/// Remembers the radio button of the last mode click so ExtremeDialogButtonHandler can
		/// complete it after the user confirms.
		/// </summary>
		private object FanModeButton { get; set; }

        /// <summary>
        /// Selecting mode X while its popup is still enabled opens the extreme-mode dialog and
        /// stops here; the mode only changes if the user presses OK. Every other mode, or X with
        /// the popup turned off, goes straight to the base handler.
        /// </summary>
        protected override void OnFanModeClick(object obj)
        {
            FanModeButton = obj;
            RadioButton _radioButton = obj as RadioButton;
            FanModeButton<PerformanceMode> _fanModeButton = _radioButton.DataContext as FanModeButton<PerformanceMode>;
            if(_fanModeButton.Mode == PerformanceMode.X && !_currentSettings.DontShowExtremeModePopupAgain)
            {
                ExtremeModeDialog.MenuVisibility = true;
                return;
            }

            base.OnFanModeClick(obj);
        }

		#region Motherboard Image

        /// <summary>
        /// Motherboard or lighting-board picture template, chosen in GetPinHeaderCollection to
        /// match the pin positions it produces.
        /// </summary>
        public ControlTemplate MotherboardControl
        {
            get => _motherboardControl;

            set
            {
                SetProperty(ref _motherboardControl, value);
            }
        }
        private ControlTemplate _motherboardControl;

        #endregion

        #region ThermalControlSource + LightingBoard list

        /// <summary>
        /// The source selector is only shown when there is something to choose, i.e. when the
        /// lighting-board entry was added next to System.
        /// </summary>
        public Visibility ThermalControlSourceCollectionVisibility
        {
            get
            {
                if (ThermalControlSourceCollection.Count < 2)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Always starts with System checked; the lighting-board entry is added only if the
        /// platform supports it and the constructor managed to build its slider collection, which
        /// is null when the device could not be opened.
        /// </summary>
        public ObservableCollection<IXVEVO.Omen.Core.UI.Common.Models.MenuItem> ThermalControlSourceCollection
        {
            get
            {
                if (_thermalControlSourceCollection == null)
                {
                    _thermalControlSourceCollection = new ObservableCollection<IXVEVO.Omen.Core.UI.Common.Models.MenuItem>() {
                        new IXVEVO.Omen.Core.UI.Common.Models.MenuItem(){ MenuName = Resources.Text_SystemCapital, MenuGroupName = "ThermalControlSourceGroup", MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,  MenuCommand=ThermalControlSourceClickCommand, MenuData = ThermalControlSource.System.ToString()},
                    };
                    if (PerformanceControlHelper.IsLightingBoardSupport && LightingBoardSliderCollection != null)
                    {
                        _thermalControlSourceCollection.Add(new IXVEVO.Omen.Core.UI.Common.Models.MenuItem() { MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_LightingBoard, MenuGroupName = "ThermalControlSourceGroup", MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style, MenuCommand = ThermalControlSourceClickCommand, MenuData = ThermalControlSource.LightingBoard.ToString() });
                    }
                    _thermalControlSourceCollection[0].MenuChecked = true;
                }
                return _thermalControlSourceCollection;
            }

            set
            {
                SetProperty(ref _thermalControlSourceCollection, value);
            }
        }
        private ObservableCollection<IXVEVO.Omen.Core.UI.Common.Models.MenuItem> _thermalControlSourceCollection;

        private DelegateCommand<string> ThermalControlSourceClickCommand => _thermalControlSourceClickCommand ??= new DelegateCommand<string>(OnThermalControlSourceClick);
        private DelegateCommand<string> _thermalControlSourceClickCommand;
        /// <summary>
        /// Switching source rebuilds the pin map and picture for the new source, highlights the
        /// checked slider of the newly active collection, shows its curve and syncs the reference
        /// combo box. IsLightingBoardChecked must be updated first because every later call reads
        /// it.
        /// </summary>
        private void OnThermalControlSourceClick(object obj)
        {
            IsLightingBoardChecked = ThermalControlSourceCollection.Any(x => x.MenuChecked && x.MenuData == ThermalControlSource.LightingBoard.ToString());

            PinHeaderCollection.Clear();
            PinHeaderCollection = GetPinHeaderCollection();
            UpdatePinHeaders();

            SelectedSlider = ManualFanSliderCollection.FirstOrDefault(x => x.MenuChecked);
            UpdateSelectedCustomFanCurve(SelectedSlider);

            UpdateReferenceTempComboBox();
        }

        /// <summary>
        /// Selects between system fans and lighting-board fans for ManualFanSliderCollection,
        /// CurrentFanListSettings, the pin map and curve updates.
        /// </summary>
        public bool IsLightingBoardChecked
        {
            get => _isLightingBoardChecked;

            set
            {
                SetProperty(ref _isLightingBoardChecked, value);
            }
        }
        private bool _isLightingBoardChecked;

        /// <summary>
        /// Null when lighting-board support is off or the device could not be opened at
        /// construction; the timer and UpdateSettings check it before use.
        /// </summary>
        public ObservableCollection<ThermalControlSlider> LightingBoardSliderCollection
        {
            get => _lightingBoardSliderCollection;

            set
            {
                SetProperty(ref _lightingBoardSliderCollection, value);
            }
        }
        private ObservableCollection<ThermalControlSlider> _lightingBoardSliderCollection;

        /// <summary>
        /// The slider collection that edits, pin highlights and drag handling act on, following the
        /// current source.
        /// </summary>
        public ObservableCollection<ThermalControlSlider> ManualFanSliderCollection => IsLightingBoardChecked == false ? ThermalControlSliderCollection : LightingBoardSliderCollection;
        /// <summary>
        /// Settings list matching ManualFanSliderCollection; sliders index into it by their Index,
        /// so the two must stay in the same order.
        /// </summary>
        private ObservableCollection<FanSettingsDT> CurrentFanListSettings => IsLightingBoardChecked == false ? _currentSettings.FanList : _currentSettings.LightingBoardFanList;

        #endregion

        public PerformanceControlDesktopCustomFanCurveNewViewModel(IFanControlModel fanControlModel)
                        : base(fanControlModel)
        {
            // The description is built from nine resource strings, separated by blank lines into
            // three groups.
            ExtremeModeDialog = new AlertDialogMenuItem()
            { 
                DialogType = DialogType.Alert,
                MenuDescription = Resources.Text_ExtremeModeDialogDescription1
                + "\n\n" +
                Resources.Text_ExtremeModeDialogDescription2
                + "\n" + Resources.Text_ExtremeModeDialogDescription3
                + "\n" + Resources.Text_ExtremeModeDialogDescription4
                + "\n" + Resources.Text_ExtremeModeDialogDescription5
                + "\n" + Resources.Text_ExtremeModeDialogDescription6
                + "\n\n" + Resources.Text_ExtremeModeDialogDescription7
                + "\n" + Resources.Text_ExtremeModeDialogDescription8
                + "\n" + Resources.Text_ExtremeModeDialogDescription9,
                MenuWidth = 600,
                MenuVisibility = false,
                MenuCommand = ExtremeDialogButtonCommand,
                MenuObjCommand = ExtremeDontShowAgainButtonCommand,
                MenuAutomationId = "ExtremeModeOkButton",
                MenuAutomationId2 = "ExtremeModeCancelButton",
                HasCancelButton = true,
                HasDontShowAgainCheckbox = true
            };

            // The HID device is probed once here to build the lighting-board sliders; the
            // one-second timer is created but not started, since OnNavigatedTo starts it and
            // OnNavigatedFrom stops it.
            if (PerformanceControlHelper.IsLightingBoardSupport)
            {
                LightingBoardSliderCollection = GetLightingBoardSliderCollection();

                _lightingBoardFanSpeedTimer = new DispatcherTimer();
                _lightingBoardFanSpeedTimer.Tick += LightingBoardFanSpeedUpdater;
                _lightingBoardFanSpeedTimer.Interval = TimeSpan.FromMilliseconds(1000);
            }
        }

		/// <summary>
		/// Builds neither the extreme-mode dialog nor the lighting-board timer, so those members
		/// stay null with this constructor.
		/// </summary>
		public PerformanceControlDesktopCustomFanCurveNewViewModel() 
                        : base()
        {
        }

        /// <summary>
        /// Runs on the dispatcher each second but does the HID work on the thread pool. It skips
        /// ticks while the main window is minimized, reopens the handle when requested, stops the
        /// timer if no handle can be obtained, and maps the returned per-fan bytes onto the
        /// lighting-board sliders by position.
        /// </summary>
        private void LightingBoardFanSpeedUpdater(object sender, EventArgs e)
        {
            if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
            {
                return;
            }

            Task.Run(async () =>
            {
                // The flag is cleared before reopening, so a failed open is not retried on later
                // ticks; the timer is stopped just below instead.
                if (_reopenLightingBoardHandle)
                {
                    _reopenLightingBoardHandle = false;
                    CloseLightingBoardDevice();
                    _lightingBoardHandle = HIDHelper.OpenDeviceAsync(PerformanceControlHelper.PlatformSettings.LightingBoardPid, PerformanceControlHelper.PlatformSettings.LightingBoardVid, string.Empty).Result;
                    this.LogInfo($"OpenDeviceAsync={_lightingBoardHandle}");
                }

                // The timer stays stopped until the next navigation sets the reopen flag and
                // starts it again.
                if (_lightingBoardHandle < 1)
                {
                    _lightingBoardFanSpeedTimer?.Stop();
                    return;
                }

                List<byte> fanSpeeds = await FanHelper.GetFanSpeed(_lightingBoardHandle);

                // A failed read closes the handle, so the next tick finds a handle below 1 and
                // stops the timer.
                if (fanSpeeds == null || fanSpeeds.Count == 0)
                {
                    this.LogError($"GetFanSpeed failed");
                    CloseLightingBoardDevice();
                    return;
                }

                // Only fans present both in the reply and in the slider list are updated; extra
                // entries on either side are left alone.
                int minLength = Math.Min(LightingBoardSliderCollection.Count, fanSpeeds.Count);
                for (int i = 0; i < minLength; ++i)
                {
                    ThermalControlSlider slider = LightingBoardSliderCollection[i];
                    byte speed = fanSpeeds[i];
                    // The byte is shown with "00" appended, so a reading of 12 displays as "1200"
                    // followed by the RPM text; 0 displays as "0" rather than "000".
                    if (speed > 0)
                    {
                        slider.FanRPM = $"{speed}00 {IXVEVO.Omen.PerformanceControlModule.Properties.Resources .Text_RPM}";
                    }           
                    else
                    {
                        slider.FanRPM = $"{speed} {IXVEVO.Omen.PerformanceControlModule.Properties.Resources.Text_RPM}";
                    }
                }
            });
        }

        /// <summary>
        /// Closes only a valid handle and logs any exception from the call; the handle is reset to
        /// -1 either way so later ticks treat the device as closed.
        /// </summary>
        private void CloseLightingBoardDevice()
        {
            if (_lightingBoardHandle >= 1)
            {
                try
                {
                    HIDHelper.CloseDeviceAsync(_lightingBoardHandle);
                }
                catch (Exception ex)
                {
                    this.LogError($"{ex}");
                }
            }
            _lightingBoardHandle = -1;
        }

        /// <summary>
        /// Before migration the name goes into the per-type name field, so sliders of types outside
        /// the four listed are not stored. After migration it is written into the active fan list
        /// at the slider's Index, and an Index beyond the list is skipped. Both paths finish by
        /// sending a reload to the backend.
        /// </summary>
        protected virtual void SaveFanNameValue(ThermalControlSlider slider)
        {
            if (!_currentSettings.HasMigratedToV4)
            {
                switch (slider.Type)
                {
                    case FanType.Cpu:
                        _currentSettings.CpuFanName = slider.Name;
                        break;
                    case FanType.Gpu:
                        _currentSettings.GpuFanName = slider.Name;
                        break;
                    case FanType.Intake:
                        _currentSettings.IntakeFanName = slider.Name;
                        break;
                    case FanType.Exhaust:
                        _currentSettings.ExhaustFanName = slider.Name;
                        break;
                    default: // Do nothing.
                        break;
                }
                _fanControlModel.SendReloadSettings(true, false);
                return;
            }

            if (slider.Index < CurrentFanListSettings.Count)
            {
                CurrentFanListSettings[slider.Index].FanName = slider.Name;
                _currentSettings.OnFanListChanged(IsLightingBoardChecked);
            }

            _fanControlModel.SendReloadSettings(true, false);
        }

        /// <summary>
        /// Mirrors SaveFanNameValue but sends no reload itself; OnReferenceTempChange sends one for
        /// user changes, and ResetButtonHandler leaves that to the base reset.
        /// </summary>
        protected virtual void SaveFanReferenceTempValue(ThermalControlSlider slider, ReferenceTemp referenceTemp)
        {
            if (!_currentSettings.HasMigratedToV4)
            {
                switch (slider.Type)
                {
                    case FanType.Cpu:
                        _currentSettings.CpuFanReferenceTemp = referenceTemp;
                        break;
                    case FanType.Gpu:
                        _currentSettings.GpuFanReferenceTemp = referenceTemp;
                        break;
                    case FanType.Intake:
                        _currentSettings.IntakeFanReferenceTemp = referenceTemp;
                        break;
                    case FanType.Exhaust:
                        _currentSettings.ExhaustFanReferenceTemp = referenceTemp;
                        break;
                    default: // Do nothing.
                        break;
                }
                return;
            }

            if (slider.Index < CurrentFanListSettings.Count)
            {
                CurrentFanListSettings[slider.Index].FanReferenceTemp = referenceTemp;
                _currentSettings.OnFanListChanged(IsLightingBoardChecked);
            }
        }

        /// <summary>
        /// Header label for each position in the common, LaprasI2 and Musasabi layouts; positions 0
        /// to 6 have names and any other index returns "UNKNOWN".
        /// </summary>
        private string GetPinHeaderName(int index)
        {
            switch(index)
            {
                case 0:
                    return "SYS FAN/LCFAN1";
                case 1:
                    return "CFAN/PUMP";
                case 2:
                    return "LCFAN";
                case 3:
                    return "TFAN/LCFAN2";
                case 4:
                    return "FFAN3";
                case 5:
                    return "FFAN2";
                case 6:
                    return "FFAN1";
            }
            return "UNKNOWN";
        }

        /// <summary>
        /// Opens the device only to check that it responds and closes it again; polling later uses
        /// its own handle. Returns null when the device cannot be opened or no lighting-board fan
        /// list exists, and an empty collection when that list is empty.
        /// </summary>
        protected virtual ObservableCollection<ThermalControlSlider> GetLightingBoardSliderCollection()
        {
            ObservableCollection<ThermalControlSlider> thermalControlSliderCollection = null;

            int tmpHandle = HIDHelper.OpenDeviceAsync(PerformanceControlHelper.PlatformSettings.LightingBoardPid, PerformanceControlHelper.PlatformSettings.LightingBoardVid, string.Empty).Result;
            this.LogInfo($"OpenDeviceAsync={tmpHandle}");
            if (tmpHandle < 1)
            {
                return thermalControlSliderCollection;
            }
            HIDHelper.CloseDeviceAsync(tmpHandle);

            if (_currentSettings.LightingBoardFanList == null)
            {
                this.LogError($"LightingBoardFanList is null");
                return thermalControlSliderCollection;
            }

            thermalControlSliderCollection = new ObservableCollection<ThermalControlSlider>();

            // Default temperature range for the sliders; when fans exist, the ends of the first
            // fan's temperature table are used instead, e.g. a table of 30, 45, 60, 90 gives 30
            // and 90 for every slider.
            int min = 50;
            int max = 100;

            if (_currentSettings.LightingBoardFanList.Count > 0)
            {
                min = _currentSettings.LightingBoardFanList[0].CustomFanCurve.DtCustomTable.TemperatureTable.First();
                max = _currentSettings.LightingBoardFanList[0].CustomFanCurve.DtCustomTable.TemperatureTable.Last();
            }

            for (int i = 0; i < _currentSettings.LightingBoardFanList.Count; ++i)
            {
                FanSettingsDT lightingFan = _currentSettings.LightingBoardFanList[i];
                thermalControlSliderCollection.Add(new ThermalControlSlider {
                    Index = i,
                    Name = lightingFan.FanName,
                    ReferenceTemp = lightingFan.FanReferenceTemp,
                    Type = lightingFan.FanType,
                    FanSpeed = lightingFan.FanSpeed,
                    MenuEnabled = true,
                    FanClick = FanSliderClickCommand,
                    LineDataPoints = new PointCollection(),
                    CustomFanCurveLineDataCollection = new ObservableCollection<CustomFanCurveLineData>(),
                    ResetButtonClick = ResetButtonCommand,
                    OnCustomFanCurveEnableChange = OnCustomFanCurveEnableChangeCommand,
                    TemperatureLowest = min.ToString(),
                    TemperatureHighest = max.ToString()
                });
            }

            // Every slider here is created enabled, so the first slider is the one checked.
            if (thermalControlSliderCollection.Count > 0)
            {
                ThermalControlSlider firstEnabled = thermalControlSliderCollection.FirstOrDefault(x => x.MenuEnabled);
                if (firstEnabled != null)
                {
                    foreach (ThermalControlSlider slider in thermalControlSliderCollection)
                    {
                        slider.MenuChecked = slider == firstEnabled;
                    }
                }
            }


            // Rename commands are attached after construction, like in
            // GetThermalControlSliderCollection, so both sources support renaming.
            foreach (ThermalControlSlider slider in thermalControlSliderCollection)
            {
                slider.RenameClick = RenameClickCommand;
                slider.RenameKeyUp = RenameKeyUpCommand;
                slider.RenameLostFocus = RenameLostFocusCommand;
            }

            return thermalControlSliderCollection;
        }

        /// <summary>
        /// On a power broadcast whose event is resume-from-suspend, only a flag is set; the actual
        /// reopen happens on the next timer tick, off the UI thread.
        /// </summary>
        protected override void OnPowerEventHandler(PowerEventObject obj)
        {
            base.OnPowerEventHandler(obj);

            if (obj.Payload.Msg == WM_POWERBROADCAST)
            {
                if ((int)(IntPtr)obj.Payload.Flags == PBT_APMRESUMESUSPEND)
                {
                    _reopenLightingBoardHandle = true;
                }
            }
        }

        /// <summary>
        /// Overheat messages are handled here and never reach the base handler. A true flag opens
        /// the dialog once per navigation unless the user chose not to see it again; a false flag
        /// only clears IsOverheating and leaves an open dialog up.
        /// </summary>
        protected override void ReceivePipeMsg(object obj)
        {
            PerseusRevMsg message = obj as PerseusRevMsg;
            PerformanceControlMsg param = message.SendParameter as PerformanceControlMsg;
            if (param.Command == SetBiosThermalOverheatCommand)
            {
                IsOverheating = (bool)param.Data;
                if (IsOverheating && !_hasShownOverheatModeDialog && !_currentSettings.DontShowOverheatPopupAgain)
                {
                    _hasShownOverheatModeDialog = true;
                    OverheatModeDialog.MenuVisibility = true;
                }
            }
            else
            {
                base.ReceivePipeMsg(obj);
            }
        }

        /// <summary>
        /// Builds the pin headers in the order of FanTypeList, or of the lighting-board sliders, so
        /// that a slider's Index is the position of its pin header, and picks the matching board
        /// picture. The pin list and the picture depend on the current source and on CurrentSSID.
        /// </summary>
        protected override ObservableCollection<PinHeader> GetPinHeaderCollection()
        {

            this.LogInfo($"{GetType().Name}, GetPinHeaderCollection()");
            bool isSnowball = false;
            bool isMusasabi = false;
            bool isLaprasI2 = false;
            // Only the listed SSIDs get their own layout; any other value uses the common layout
            // and picture.
            switch (CurrentSSID)
            {
                case "8CF2":
                case "8CF3":
                case "8CF4":
                case "8D2C":
                    isSnowball = true;
                    break;
                case "8A96":
                    isMusasabi = true;
                    break;
                case "8B1D":
                    isLaprasI2 = true;
                    break;
                default:
                    break;
            }

            // Each entry is a margin plus a header label. The lighting-board list has six entries
            // and the motherboard lists seven, and the loops below index them by position.
            var thickness = new List<(Thickness, string)>();

            // Lighting-board pins are spaced evenly along one row, right to left, and carry no
            // labels.
            if (IsLightingBoardChecked)
            {
                thickness.Add((new Thickness(220, 19, 0, 0), null));
                thickness.Add((new Thickness(187, 19, 0, 0), null));
                thickness.Add((new Thickness(155, 19, 0, 0), null));
                thickness.Add((new Thickness(122, 19, 0, 0), null));
                thickness.Add((new Thickness(90, 19, 0, 0), null));
                thickness.Add((new Thickness(57, 19, 0, 0), null));
            }
            else
            {
                if (isSnowball)
                {
                    thickness.Add((new Thickness(160, 8, 0, 0), "CPU FAN/LCS Pump"));
                    thickness.Add((new Thickness(218, 264, 0, 0), "FRONT FAN 2"));
                    thickness.Add((new Thickness(240, 264, 0, 0), "FRONT FAN 1"));
                    thickness.Add((new Thickness(246, 8, 0, 0), "TOP FAN1/LCS FAN1"));
                    thickness.Add((new Thickness(268, 8, 0, 0), "TOP FAN2/LCS FAN2"));
                    thickness.Add((new Thickness(280, 52, 0, 0), "REAR FAN"));
                    thickness.Add((new Thickness(8, 8, 0, 0), "Unknown"));
                }
                else if (isLaprasI2)
                {
                    thickness.Add((new Thickness(22, 7, 0, 0), GetPinHeaderName(0)));
                    thickness.Add((new Thickness(180, 7, 0, 0), GetPinHeaderName(1)));
                    thickness.Add((new Thickness(261, 7, 0, 0), GetPinHeaderName(2)));
                    thickness.Add((new Thickness(228, 54, 0, 0), GetPinHeaderName(3)));
                    thickness.Add((new Thickness(276, 34, 0, 0), GetPinHeaderName(4)));
                    thickness.Add((new Thickness(276, 58, 0, 0), GetPinHeaderName(5)));
                    thickness.Add((new Thickness(276, 263, 0, 0), GetPinHeaderName(6)));
                }
                else if (isMusasabi)
                {
                    thickness.Add((new Thickness(12, 12, 0, 0), GetPinHeaderName(0)));
                    thickness.Add((new Thickness(140, 12, 0, 0), GetPinHeaderName(1)));
                    thickness.Add((new Thickness(228, 12, 0, 0), GetPinHeaderName(2)));
                    thickness.Add((new Thickness(228, 54, 0, 0), GetPinHeaderName(3)));
                    thickness.Add((new Thickness(276, 34, 0, 0), GetPinHeaderName(4)));
                    thickness.Add((new Thickness(276, 58, 0, 0), GetPinHeaderName(5)));
                    thickness.Add((new Thickness(276, 170, 0, 0), GetPinHeaderName(6)));
                }
                else
                {
                    thickness.Add((new Thickness(12, 12, 0, 0), GetPinHeaderName(0)));
                    thickness.Add((new Thickness(140, 12, 0, 0), GetPinHeaderName(1)));
                    thickness.Add((new Thickness(228, 12, 0, 0), GetPinHeaderName(2)));
                    thickness.Add((new Thickness(228, 54, 0, 0), GetPinHeaderName(3)));
                    thickness.Add((new Thickness(276, 34, 0, 0), GetPinHeaderName(4)));
                    thickness.Add((new Thickness(276, 58, 0, 0), GetPinHeaderName(5)));
                    thickness.Add((new Thickness(276, 260, 0, 0), GetPinHeaderName(6)));
                }
            }

            // The Musasabi layout uses its own margins but shares the common board picture.
            if (IsLightingBoardChecked)
            {
                MotherboardControl = Application.Current.Resources["LightingBoardSnowball24C2Control"] as ControlTemplate;
            }
            else if (isSnowball)
            {
                MotherboardControl = Application.Current.Resources["MotherboardSnowball24C2Control"] as ControlTemplate;
            }
            else if (isLaprasI2)
            {
                MotherboardControl = Application.Current.Resources["MotherboardLaprasI23C1Control"] as ControlTemplate;
            }
            else
            {
                MotherboardControl = Application.Current.Resources["MotherboardCommonControl"] as ControlTemplate;
            }

            var pinHeaders = new ObservableCollection<PinHeader>();
            // Lighting-board headers are all visible and typed LightingBoard, one per slider, and
            // the method returns before the motherboard loop.
            if (IsLightingBoardChecked)
            {
                for (int j = 0; j < LightingBoardSliderCollection.Count; ++j)
                {
                    pinHeaders.Add(new PinHeader() { Margin = thickness[j].Item1, Type = FanType.LightingBoard, Name = thickness[j].Item2, IsVisible = true }); ;
                }
                return pinHeaders;
            }

            // Motherboard headers follow FanTypeList; unsupported positions keep their place in
            // the list but are hidden, so indexes still match slider Index values.
            for (int i = 0; i < FanTypeList.Count; ++i)
            {
                this.LogInfo($"pin[{i}]: {FanTypeList[i]}");
                pinHeaders.Add(new PinHeader() { Margin = thickness[i].Item1, Type = FanTypeList[i], Name = thickness[i].Item2, IsVisible = FanTypeList[i] != FanType.Unsupported });
            }
            return pinHeaders;
        }

        /// <summary>
        /// After migration one slider is made for each FanTypeList entry, ordered by FanOrderList
        /// but keeping its FanTypeList position as Index. Name, reference and speed are
        /// placeholders until UpdateSettings fills them from the backend.
        /// </summary>
        protected override ObservableCollection<ThermalControlSlider> GetThermalControlSliderCollection()
        {
            ObservableCollection<ThermalControlSlider> fanSliderCollection;
            if (!_currentSettings.HasMigratedToV4)
            {
                fanSliderCollection = base.GetThermalControlSliderCollection();
            }
            else
            {
                this.LogInfo($"{GetType().Name}, GetThermalControlSliderCollection()");
                fanSliderCollection = new ObservableCollection<ThermalControlSlider>();

                foreach (FanType fanType in FanOrderList)
                {
                    int index = 0;
                    // FindIndex continues from the position after the previous match, so repeated
                    // types all get sliders. For example, with FanTypeList Cpu, Intake, Cpu and
                    // FanOrderList Cpu, Intake the sliders get Index 0, 2 and then 1.
                    while ((index = FanTypeList.FindIndex(index, x => x == fanType)) >= 0)
                    {
                        var name = "";
                        bool menuEnabled = true;
                        int fanSpeed = 50;
                        fanSliderCollection.Add(new ThermalControlSlider()
                        {
                            Name = name,
                            ReferenceTemp = ReferenceTemp.NONE,
                            Type = fanType,
                            Index = index,
                            FanSpeed = fanSpeed,
                            MenuEnabled = menuEnabled,
                            FanClick = FanSliderClickCommand,
                            LineDataPoints = new PointCollection(),
                            CustomFanCurveLineDataCollection = new ObservableCollection<CustomFanCurveLineData>(),
                            ResetButtonClick = ResetButtonCommand,
                            OnCustomFanCurveEnableChange = OnCustomFanCurveEnableChangeCommand
                        });
                        index += 1;
                    }
                }

                // Automation ids number the sliders in display order starting at 1, not by their
                // Index.
                for (int i = 0; i < fanSliderCollection.Count; ++i)
                {
                    fanSliderCollection[i].MenuAutomationId = $"ThermalFanBar{i + 1}Button";
                    fanSliderCollection[i].MenuAutomationId2 = $"ThermalFanSpeed{i + 1}Rpm";
                }

                // After migration the override below leaves the sliders unchanged, so all stay
                // enabled and the first one is checked.
                UpdateConnectedState(fanSliderCollection);

                if (fanSliderCollection.Count > 0)
                {
                    var firstEnabled = fanSliderCollection.FirstOrDefault(x => x.MenuEnabled);
                    if (firstEnabled != null)
                    {
                        foreach(var slider in fanSliderCollection)
                        {
                            slider.MenuChecked = slider == firstEnabled;
                        }
                    }
                }
            }

            foreach (ThermalControlSlider slider in fanSliderCollection)
            {
                slider.RenameClick = RenameClickCommand;
                slider.RenameKeyUp = RenameKeyUpCommand;
                slider.RenameLostFocus = RenameLostFocusCommand;
            }

            return fanSliderCollection;
        }

        /// <summary>
        /// Connected-state handling exists only for the pre-migration layout; after migration the
        /// collection is left as built.
        /// </summary>
        protected override void UpdateConnectedState(ObservableCollection<ThermalControlSlider> collection)
        {
            if (!_currentSettings.HasMigratedToV4)
            {
                base.UpdateConnectedState(collection);
                return;
            }
        }

        /// <summary>
        /// Marks the one pin header whose position equals the checked slider's Index; this relies
        /// on GetPinHeaderCollection building headers in FanTypeList order. If no slider is
        /// checked, the highlights are left unchanged.
        /// </summary>
        protected override void UpdatePinHeaders()
        {
            if (!_currentSettings.HasMigratedToV4)
            {
                base.UpdatePinHeaders();
                return;
            }

            foreach (ThermalControlSlider slider in ManualFanSliderCollection)
            {
                if (slider.MenuChecked)
                {
                        for (int i = 0; i < PinHeaderCollection.Count; ++i)
                        {
                            PinHeaderCollection[i].IsSelected = (i == slider.Index);
                        }
                    return;
                }
            }
        }

        /// <summary>
        /// After the base selects the clicked slider, the reference combo box is synced to that
        /// slider.
        /// </summary>
        protected override void OnFanSliderClick(object obj)
        {
            base.OnFanSliderClick(obj);
            UpdateReferenceTempComboBox();
        }

        /// <summary>
        /// Finishing a drag makes the dragged slider the only checked one, moves the pin highlight,
        /// shows its curve, stores the new speed, applies the custom fan settings and sends a
        /// reload. The drag flag and the combo box are reset even when no slider was passed.
        /// </summary>
        protected override void OnDragCompleted(object obj)
        {
            this.LogInfo($"Called");
            if (obj != null)
            {
                ThermalControlSlider _slider = (ThermalControlSlider)obj;
                if (_slider != null)
                {
                    foreach (ThermalControlSlider slider in ManualFanSliderCollection)
                    {
                        slider.MenuChecked = false;
                    }
                    _slider.MenuChecked = true;
                    UpdatePinHeaders();

                    UpdateSelectedCustomFanCurve(_slider);
                    SaveFanSpeedValue(_slider);
                    _fanControlModel.ApplySettingsDTcustomFan(false);
                    _fanControlModel.SendReloadSettings(true, false);
                }
            }

            IsDragStarted = false;

            UpdateReferenceTempComboBox();
        }

        /// <summary>
        /// The reference temperature is reset to the per-type default and saved before the base
        /// reset runs, so the combo box already shows the default by then.
        /// </summary>
        protected override void ResetButtonHandler(object obj)
        {
            ThermalControlSlider _slider = (ThermalControlSlider)obj;
            ReferenceTemp _referenceTemp = PerformanceControlHelper.GetDefaultReferenceTempDT(_slider.Type);
            _slider.ReferenceTemp = _referenceTemp;
            UpdateReferenceTempComboBox();

            SaveFanReferenceTempValue(_slider, _referenceTemp);
            base.ResetButtonHandler(obj);
        }

        #region Notify from backend

        /// <summary>
        /// After migration, copies the system and lighting-board fan lists into _currentSettings
        /// and pushes name, reference, speed and curve-enable state onto the matching sliders.
        /// _updateSettingsByProgram is set for the whole update and cleared in finally even when an
        /// exception is logged. Only the checked slider of the active source redraws its curve.
        /// </summary>
        protected override void UpdateSettings(PerformanceControlSettingsDTcustomFan settings)
        {
            if (!settings.HasMigratedToV4)
            {
                base.UpdateSettings(settings);
                return;
            }

            try
            {
                _updateSettingsByProgram = true;
                    // Cloned so later edits to _currentSettings do not change the object received
                    // from the backend.
                    _currentSettings.FanList = Utility.JsonClone(settings.FanList);

                if (ThermalControlSliderCollection != null)
                {
                    string fanName = "";
                    ReferenceTemp referenceTemp = ReferenceTemp.NONE;
                    int fanSpeed = 50;
                    bool isCustomFanCurveEnable = false;

                    // These bounds carry over between iterations: GPU fans, and fans without a
                    // temperature table, get the values from the last fan that had one, or 50 and
                    // 100 if none came before.
                    int temperatureLowest = 50;
                    int temperatureHighest = 100;
                    foreach (ThermalControlSlider slider in ThermalControlSliderCollection)
                    {
                        // Sliders whose Index is past the end of the received list keep their
                        // current values.
                        if (slider.Index < settings.FanList.Count)
                        {
                            fanName = settings.FanList[slider.Index].FanName;
                            referenceTemp = settings.FanList[slider.Index].FanReferenceTemp;
                            fanSpeed = settings.FanList[slider.Index].FanSpeed;
                            isCustomFanCurveEnable = settings.FanList[slider.Index].CustomFanCurve?.IsEanble ?? false;
                            if(slider.Type != FanType.Gpu && settings.FanList[slider.Index].CustomFanCurve != null && settings.FanList[slider.Index].CustomFanCurve.DtCustomTable != null && settings.FanList[slider.Index].CustomFanCurve.DtCustomTable.TemperatureTable != null && settings.FanList[slider.Index].CustomFanCurve.DtCustomTable.TemperatureTable.Count > 0)
                            {
                                temperatureLowest = settings.FanList[slider.Index].CustomFanCurve.DtCustomTable.TemperatureTable.First();
                                temperatureHighest = settings.FanList[slider.Index].CustomFanCurve.DtCustomTable.TemperatureTable.Last();
                            }
                            slider.Name = fanName;
                            slider.ReferenceTemp = referenceTemp;
                            slider.FanSpeed = fanSpeed;
                            slider.IsCustomFanCurveEnable = isCustomFanCurveEnable;
                            slider.TemperatureLowest = temperatureLowest.ToString();
                            slider.TemperatureHighest = temperatureHighest.ToString();
                            this.LogInfo($"{GetType().Name}, UpdateSettings(): Index={slider.Index}, FanSpeed={slider.FanSpeed}, Name={slider.Name}, ReferenceTemp={slider.ReferenceTemp}");

                            if (!IsLightingBoardChecked && slider.MenuChecked)
                            {
                                UpdateSelectedCustomFanCurve(slider);
                            }
                        }
                    }
                }

                // The lighting-board sliders are matched by position, not by Index, and only the
                // shorter of the two lists is walked; their temperature bounds are not changed
                // here.
                _currentSettings.LightingBoardFanList = Utility.JsonClone(settings.LightingBoardFanList);
                if(LightingBoardSliderCollection != null && settings.LightingBoardFanList != null)
                {
                    int minLength = Math.Min(LightingBoardSliderCollection.Count, settings.LightingBoardFanList.Count);
                    for (int i = 0; i < minLength; ++i) 
                    {
                        ThermalControlSlider slider = LightingBoardSliderCollection[i];
                        FanSettingsDT lightingFan = settings.LightingBoardFanList[i];
                        slider.Name = lightingFan.FanName;
                        slider.ReferenceTemp = lightingFan.FanReferenceTemp;
                        slider.FanSpeed = lightingFan.FanSpeed;
                        slider.IsCustomFanCurveEnable = lightingFan.CustomFanCurve?.IsEanble ?? false;

                        if (IsLightingBoardChecked && slider.MenuChecked)
                        {
                            UpdateSelectedCustomFanCurve(slider);
                        }
                    }
                }

                _currentSettings.DontShowExtremeModePopupAgain = settings.DontShowExtremeModePopupAgain;

                UpdateSettingsPostAction(settings);
            }
            catch (Exception ex)
            {
                this.LogError($"{ex}");
            }
            finally
            {
                _updateSettingsByProgram = false;
            }
        }

        /// <summary>
        /// Runs after the base post-update steps so the combo box reflects the reference values
        /// just received.
        /// </summary>
        protected override void UpdateSettingsPostAction(PerformanceControlSettingsDTcustomFan settings)
        {
            base.UpdateSettingsPostAction(settings);
            UpdateReferenceTempComboBox();
        }
        #endregion

        /// <summary>
        /// After migration the curve comes from the active fan list at the slider's Index; a null
        /// slider, a missing list or an out-of-range Index returns null.
        /// </summary>
        protected override DtCustomFanCurve GetCustomFanCurve(ThermalControlSlider slider)
        {
            if (!_currentSettings.HasMigratedToV4)
            {
                return base.GetCustomFanCurve(slider);
            }

            if (slider != null && CurrentFanListSettings != null && slider.Index < CurrentFanListSettings.Count)
            {
                return CurrentFanListSettings[slider.Index].CustomFanCurve;
            }
            return null;
        }

        /// <summary>
        /// After migration the speed is written into the active fan list and the change is reported
        /// together with which list it belongs to; nothing is sent to the backend here.
        /// </summary>
        protected override void SaveFanSpeedValue(ThermalControlSlider slider)
        {
            if (!_currentSettings.HasMigratedToV4)
            {
                base.SaveFanSpeedValue(slider);
                return;
            }

            if (slider.Index < CurrentFanListSettings.Count)
            {
                CurrentFanListSettings[slider.Index].FanSpeed = slider.FanSpeed;
                _currentSettings.OnFanListChanged(IsLightingBoardChecked);
            }
        }

        /// <summary>
        /// Stores the curve object itself in the active fan list; an Index past the end of the list
        /// is ignored.
        /// </summary>
        protected override void SaveCustomFanCurve(ThermalControlSlider slider, DtCustomFanCurve customFanCurve)
        {
            if (!_currentSettings.HasMigratedToV4)
            {
                base.SaveCustomFanCurve(slider, customFanCurve);
                return;
            }

            if (slider.Index < CurrentFanListSettings.Count)
            {
                CurrentFanListSettings[slider.Index].CustomFanCurve = customFanCurve;
                _currentSettings.OnFanListChanged(IsLightingBoardChecked);
            }
        }

        /// <summary>
        /// After migration only the temperature part is refreshed, on the thread pool, and any
        /// exception there is logged instead of reaching the timer.
        /// </summary>
        protected override void FanInfoUpdater(object sender, EventArgs e)
        {
            if (!_currentSettings.HasMigratedToV4)
            {
                base.FanInfoUpdater(sender, e);
                return;
            }

            Task.Run(() =>
            {
                try
                {
                    FanInfoUpdaterTemperature();
                }
                catch (Exception ex)
                {
                    this.LogError("FanInfoUpdater: Exception " + ex.Message);
                }
                return;
            });
        }

        #region Process pipe messages

        /// <summary>
        /// The base handler runs first; for fan data the payload JSON is deserialized and copied
        /// into _fan_Perf_Data on the dispatcher, and Invoke waits for that before the system
        /// sliders are updated.
        /// </summary>
        protected override void ReceiveMsg_PerformanceMonitor(object obj)
        {
            base.ReceiveMsg_PerformanceMonitor(obj);

            PerseusRevMsg message = (PerseusRevMsg)obj;
            if (message.FuncType == PerformanceMonitorFuncType)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PerformanceMonitorData_Fan fanData = JsonConvert.DeserializeObject<PerformanceMonitorData_Fan>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Fan(ref _fan_Perf_Data, fanData);
                });

                int fanSpeed = 0;
                var fanRPMs = _fan_Perf_Data.FanSpeedList;
                // Speeds are looked up by slider Index and shown with "00" appended, e.g. 15
                // becomes "1500" plus the RPM text, while a speed of 0 shows the inactive text.
                foreach (ThermalControlSlider slider in ThermalControlSliderCollection)
                {
                    if (fanRPMs.Count > 0 && slider.Index < fanRPMs.Count)
                    {
                        fanSpeed = fanRPMs[slider.Index];
                    }
                    if (fanSpeed > 0)
                    {
                        slider.FanRPM = $"{fanSpeed}00 {IXVEVO.Omen.PerformanceControlModule.Properties.Resources.Text_RPM}";
                    }
                    else
                    {
                        slider.FanRPM = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Inactive;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Appends the extreme-mode button to the base modes only where it is supported; it is
        /// enabled only when the mode is unlocked, and otherwise shown with its disabled
        /// description and icon.
        /// </summary>
        public override ObservableCollection<FanModeButton<PerformanceMode>> GetFanModeCollection()
        {
            var fanModeCollection = base.GetFanModeCollection();

            if (PowerControlHelper.IsExtremeModeSupport)
            {
                var descriptions = PerformanceControlHelper.SupportModeDescriptions;
                FanModeButton<PerformanceMode> extremeMode = this.CreateFanModeButton(PerformanceMode.X, false, IXVEVO.Omen.Core.Common.Properties.Resources.Text_Extreme, descriptions[PerformanceModeOnUI.Extreme], Application.Current.FindResource("ExtremeModeIcon_unselected").ToString(), Application.Current.FindResource("ExtremeModeIcon_selected").ToString(), Application.Current.FindResource("ExtremeModeIcon_disabled").ToString(), Resources.Text_Extreme_Description_Disabled, "FanModeBtn", true, "ExtremeModeButton");
                if (PowerControlHelper.IsExtremeModeUnlock)
                {
                    extremeMode.MenuEnabled = true;
                }
                else
                {
                    extremeMode.MenuEnabled = false;
                }
                fanModeCollection.Add(extremeMode);
            }
            return fanModeCollection;
        }

        #region Navigation

        /// <summary>
        /// Each visit resets the once-per-navigation overheat flag, refreshes the BIOS-control
        /// state and, with lighting-board support, asks for a fresh handle before starting the RPM
        /// timer.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            _hasShownOverheatModeDialog = false;

            IsBiosControl = PerformanceControlHelper.IsDTBiosControl;
            if (PerformanceControlHelper.IsLightingBoardSupport)
            {
                _reopenLightingBoardHandle = true;
                _lightingBoardFanSpeedTimer?.Start();
            }
        }

        /// <summary>
        /// Stopping the timer before closing the handle keeps a tick from starting on a handle that
        /// is about to be released.
        /// </summary>
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);
            if (PerformanceControlHelper.IsLightingBoardSupport)
            {
                _lightingBoardFanSpeedTimer?.Stop();
                CloseLightingBoardDevice();
            }
        }

        #endregion

    }
}

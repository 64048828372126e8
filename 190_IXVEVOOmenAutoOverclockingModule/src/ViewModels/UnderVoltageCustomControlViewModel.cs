/*
 * Backs the custom core-voltage-offset panel: one slider in volts, whose range depends on the view
 * mode the model reports, and a row of Reset, Cancel and Apply buttons. Moving the slider snaps
 * its value to the 0.005 step and enables the buttons, while Cancel restores the slider from the
 * model's current profile. Reset and Apply go through NavigateToConfrimPage, which either applies
 * a zero offset at once in the BIOS undervolting view or navigates EntireRegion to a confirm view
 * and passes ButtonActionEventHandler along as its callback. That handler writes the chosen offset
 * to the profile, the registry and the hardware, or saves a preset, and then notifies any
 * subscribers.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.AutoOverclockingModule.Enums;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class UnderVoltageCustomControlViewModel : BindableBase
    {
        protected IRegionManager _regionManager;
        protected IAutoOverclockingControlModel _model;

        public delegate void CustomCommonButtonClick(Enums.ButtonActions act);

        /// <summary>
        /// Subscribers are combined with +=, so every delegate added through
        /// SetCustomCommonButtonCallBack runs. It is invoked with ?.Invoke, so having no subscriber
        /// is allowed.
        /// </summary>
        private CustomCommonButtonClick CustomCommonButtonCallback;

        /// <summary>
        /// Built in GetSliderValues during construction. It holds the offset in volts, from the
        /// computed minimum up to 0.
        /// </summary>
        public SliderControlV2ViewModel SliderVM_1 { get; set; }

        public void SetCustomCommonButtonCallBack(CustomCommonButtonClick _callBack)
        {
            CustomCommonButtonCallback += _callBack;
        }

        private bool _isCustomVisible;
        public string CustomPageTitle { get; set; }
        public bool IsCustomVisible
        {
            get { return _isCustomVisible; }
            set { SetProperty(ref _isCustomVisible, value); }
        }
        private bool _customPageVisible;
        public bool CustomPageVisible
        {
            get { return _customPageVisible; }
            set { SetProperty(ref _customPageVisible, value); }
        }

        private string _text_Core_Voltage;
        public string Text_Core_Voltage
        {
            get { return _text_Core_Voltage; }
            set { SetProperty(ref _text_Core_Voltage, value); }
        }

        public ObservableCollection<IMenuItem> CommonButtonCollection { get; set; }

        #region Command

        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _sliderValueChanged;
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> SliderValueChanged
        {
            get
            {
                // Created once on first access. GetSliderValues hands it to the slider so that
                // value changes reach OnSliderChanged.
                return _sliderValueChanged ?? (_sliderValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnSliderChanged));
            }
        }
        private DelegateCommand<string> _discard_applyCommand;
        private DelegateCommand<string> DiscardApplyMenuClickCommand
        {
            get
            {
                return _discard_applyCommand ?? (_discard_applyCommand = new DelegateCommand<string>(DiscardApplyMenuClick));
            }
        }

        /// <summary>
        /// Used by the Cancel button, whose MenuData is the enum name "CANCEL", so Enum.Parse maps
        /// it back to ButtonActions.CANCEL. A string that is not an enum name makes Enum.Parse
        /// throw.
        /// </summary>
        private void DiscardApplyMenuClick(string obj)
        {
            var act = (ButtonActions)Enum.Parse(typeof(ButtonActions), obj);
            ButtonActionEventHandler(act, null);
        }

        private DelegateCommand<string> _navigateToConfirmPageCommand;
        private DelegateCommand<string> NavigateToConfirmPageCommand
        {
            get
            {
                return _navigateToConfirmPageCommand ?? (_navigateToConfirmPageCommand = new DelegateCommand<string>(NavigateToConfrimPage));
            }
        }
        #endregion

        /// <summary>
        /// Entry point for Apply, Cancel and Save-preset. It is also the ConfirmCallback handed to
        /// the confirm view, where obj carries extra data such as a preset name.
        /// </summary>
        private void ButtonActionEventHandler(ButtonActions act, object obj)
        {
            bool isOp = false;
            double customValue = 0.0;
            switch (act)
            {
                case ButtonActions.APPLY:
                    // With no string argument, the slider value is applied.
                    if (string.IsNullOrEmpty(obj as string))
                    {
                        // Volts are scaled to millivolts here: a slider value of -0.05 gives -50.
                        customValue = SliderVM_1.CurrentValue * 1000;
                    }
                    else
                    {
                        SliderVM_1.CurrentValue = customValue;
                    }
                    // A nonzero applied offset is what keeps the Reset button enabled afterwards.
                    isOp = customValue != 0;
                    // The value is divided back by 1000, so the stored profile keeps volts: -50
                    // becomes -0.05.
                    var selectedProfile = new AutoOverclockingPreset() { IsCurrent = true, Name = "None Preset", Date = _model.GenerateTimestamp(), PresetType = AutoOverclockingPresetType.Custom, CoreVoltage = customValue / 1000 };
                    _model.SetCurrentProfile(selectedProfile);
                    _model.WriteProfileToRegistry(selectedProfile, -1, false);

                    // Subscribers are told after the profile is stored, so they can read the new
                    // current profile from the model.
                    CustomCommonButtonCallback?.Invoke(act);
                    SystemInfoHelper.SetAdvSystemVitalInfo("Undervolting", 1, 0, selectedProfile.CoreVoltage, true);
                    // The hardware receives the millivolt value, not the volts stored in the
                    // profile.
                    SetCustomVoltageToHW((decimal)customValue);
                    // After applying, Reset is enabled only for a nonzero offset, and Cancel and
                    // Apply are disabled until the slider moves again.
                    SetCommonButtonStatus(isOp, false);
                    break;
                case ButtonActions.CANCEL:
                    // Cancel discards the slider edit and reloads the profile the model holds as
                    // current. The button state then mirrors that profile's offset.
                    AutoOverclockingPreset preset = _model.GetCurrentProfile();
                    isOp = preset.CoreVoltage != 0;
                    SliderVM_1.CurrentValue = preset.CoreVoltage;
                    SetCommonButtonStatus(isOp, false);
                    break;
                case ButtonActions.SAVEPRESET:

                    // obj is used as the preset name. The multipliers are read live from the
                    // service, and the voltage is taken from the slider in volts.
                    var newProfile = SliderToPresetFile(obj as string);
                    _model.RecordLastOptimizedDate();
                    newProfile.Date = _model.GenerateTimestamp();
                    newProfile.IsAutoOC = false;
                    _model.AddProfile(newProfile);

                    SystemInfoHelper.SetAdvSystemVitalInfo("Undervolting", 1, 0, newProfile.CoreVoltage, true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The ConfirmCallback lets the confirm view call ButtonActionEventHandler once the user
        /// decides. The second parameter tells that view which control it was opened from.
        /// </summary>
        private void NavigateToConfrimPage(string obj)
        {
            var parameters = new NavigationParameters();
            var entireViewParameter = new EntireViewParameter(new EntireViewParameter.ConfirmCallback(ButtonActionEventHandler));
            parameters.Add("CallbackParameter", entireViewParameter);
            parameters.Add("AutoOverclockingConfirmOCControl", "CPUCustomControl");

            // Matches the Reset button, whose MenuData is this same resource string. Apply carries
            // an empty string and falls through to plain navigation.
            if (obj.Equals(Core.UI.Common.Properties.Resources.Text_ResetToDefault))
            {
                // In the BIOS undervolting view, reset skips the confirm page and applies a zero
                // offset directly, following the same steps as Apply.
                if (_model.GetOCUVGUIView() == OCUVGUIView.BIOSUndervolting)
                {
                    double defaultValue = 0;
                    var selectedProfile = new AutoOverclockingPreset() { IsCurrent = true, Name = "None Preset", Date = _model.GenerateTimestamp(), PresetType = AutoOverclockingPresetType.Custom, CoreVoltage = defaultValue };
                    _model.SetCurrentProfile(selectedProfile);
                    _model.WriteProfileToRegistry(selectedProfile, -1, false);
                    SliderVM_1.CurrentValue = defaultValue;
                    CustomCommonButtonCallback?.Invoke(ButtonActions.APPLY);
                    SystemInfoHelper.SetAdvSystemVitalInfo("Undervolting", 0, 0, selectedProfile.CoreVoltage, true);
                    SetCustomVoltageToHW((decimal)defaultValue);
                    // With the offset at zero, Reset, Cancel and Apply are all disabled.
                    SetCommonButtonStatus(false, false);
                    return;
                }
                // In other views, the reset text is added as a key with value 0, so the confirm
                // view can tell a reset from an apply.
                parameters.Add(obj, 0);
                _regionManager.RequestNavigate("EntireRegion", "AutoOverclockingConfirmOCControl", parameters);
                return;
            }

            _regionManager.RequestNavigate("EntireRegion", "AutoOverclockingConfirmOCControl", parameters);
        }
        
        private void OnSliderChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            // The sending Slider's DataContext identifies which slider view model moved. Anything
            // that is not a SliderControlV2ViewModel is ignored.
            var sliderVM = (obj.Source as System.Windows.Controls.Slider).DataContext as SliderControlV2ViewModel;
            if (sliderVM == null)
            {
                return;
            }
            sliderVM.NeedShowDefaultStr = false;
            if (sliderVM.Name.Equals(Properties.Resources.Text_CoreVoltageOffset))
            {
                // This equals CurrentValue / TickFrequency. The int cast truncates toward zero, so
                // the value snaps to a whole step nearer 0: with a tick of 0.005, -0.0137 gives
                // -2.74, then -2, so the value becomes -0.010.
                double result = sliderVM.CurrentValue * 1000 / (sliderVM.TickFrequency * 1000);
                sliderVM.CurrentValue = ((int)result) * sliderVM.TickFrequency;
                // A snapped value of 0 shows the default label in place of a number.
                if (sliderVM.CurrentValue == 0) { sliderVM.NeedShowDefaultStr = true; }
            }
            // Any slider movement enables all buttons. This indexes CommonButtonCollection, which
            // the constructor builds before the slider exists.
            SetCommonButtonStatus(true, true);
        }

        public UnderVoltageCustomControlViewModel(IAutoOverclockingControlModel cpuModel, IRegionManager regionManager)
        {
            _model = cpuModel;
            _regionManager = regionManager;

            // Only the BIOS undervolting view gets a page title. Otherwise CustomPageTitle stays
            // null.
            if (_model.GetOCUVGUIView() == OCUVGUIView.BIOSUndervolting)
            {
                CustomPageTitle = Properties.Resources.Text_Custom;
            }

            // Must come before GetSliderValues: the slider's change command calls
            // SetCommonButtonStatus, which indexes this collection.
            CommonButtonCollection = GetCommonButtonCollection();
            GetSliderValues();

            CustomPageVisible = true;
        }

        private void SetCustomVoltageToHW(decimal voltValue)
        {
            _model.SetUndervoltingToHW(voltValue);
        }

        private void GetSliderValues()
        {
            // The defaults give a range of -0.995 V to 0 with the midpoint label at -0.5. Only the
            // CPUOC view narrows this.
            double result = -0.995;
            double middle = -0.5;
            if (_model.GetOCUVGUIView() == OCUVGUIView.CPUOC)
            {
                // The control's minimum is divided by 1000 to match the slider's volt scale.
                double minPossible = (double)_model.DefauleFiles[CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET].MinPossibleValue / 1000;
                // The minimum is accepted only inside [-0.995, -0.2]. For example, -250 gives
                // -0.25, which is kept and yields a middle of -0.125; -1000 gives -1.0, which
                // falls back to -0.2 with a middle of -0.1.
                if (minPossible <= -0.2 && minPossible >= -0.995)
                {
                    result = minPossible;
                }
                else
                {
                    result = -0.2;
                }
                middle = result / 2;
            }

            SliderVM_1 = new SliderControlV2ViewModel();
            SliderVM_1.SetDisplayInfo(Properties.Resources.Text_CoreVoltageOffset, "v", "0.000", Properties.Resources.Text_Tip_CoreVoltageOffset);
            SliderVM_1.DefaultStr = Properties.Resources.Text_Default;
            // The 0.005 step is also the divisor OnSliderChanged uses for snapping.
            SliderVM_1.TickFrequency = Convert.ToDouble(0.005);
            SliderVM_1.SliderValue_Maximum = 0;
            SliderVM_1.SliderValue_Minimum = result;
            SliderVM_1.SliderStyle = Application.Current.Resources["HorizSliderBigToSmall"] as System.Windows.Style;
            SliderVM_1.SliderValueChanged = SliderValueChanged;
            // The three range labels read minimum, middle and "0v", matching the maximum of 0 set
            // above.
            SliderVM_1.RangeTextCollection = new ObservableCollection<IMenuItem>()
                            {
                                new MenuItem {MenuName=string.Format("{0}", result), MenuStyle=Application.Current.Resources["RangeTextRightStyle"] as System.Windows.Style },
                                new MenuItem {MenuName=string.Format("{0}", middle), MenuStyle=Application.Current.Resources["RangeTextStyle"] as System.Windows.Style },
                                new MenuItem {MenuName="0v",  MenuStyle=Application.Current.Resources["RangeTextLeftStyle"] as System.Windows.Style }
                            };
            // The left button takes the "Right" arrow and the right button takes the "Left" arrow,
            // in line with the big-to-small slider style set above.
            SliderVM_1.Btn_Left = SliderVM_1.GetArrowBtn("Right");
            SliderVM_1.Btn_Left.MenuAutomationId = "UndervoltingCustomCorevoltageoffsetLeftbutton";
            SliderVM_1.Btn_Right = SliderVM_1.GetArrowBtn("Left");
            SliderVM_1.Btn_Right.MenuAutomationId = "UndervoltingCustomCorevoltageoffsetRightbutton";
            SliderVM_1.TooltipVM.TipButton.MenuAutomationId = "UndervoltingCustomCorevoltageoffsetTipButton";
            SliderVM_1.TooltipVM.InfoPopup.MenuAutomationId = "UndervoltingCorevoltageoffsetTipDialog";
            SliderVM_1.CurrentValueStrAutoID = "UndervoltingCustomCorevoltageoffsetSettingText";
        }

        /// <summary>
        /// Loads a preset's offset, in volts, into the slider. The text field is updated only for
        /// Intelligent presets and otherwise keeps its old value.
        /// </summary>
        public void SetSliderValue(AutoOverclockingPreset sliderValue)
        {
            SliderVM_1.CurrentValue = sliderValue.CoreVoltage;
            if (sliderValue.PresetType == AutoOverclockingPresetType.Intelligent)
            {
                Text_Core_Voltage = sliderValue.CoreVoltage.ToString();
            }
        }

        /// <summary>
        /// In the BIOS undervolting view, index 0 is Reset and follows isReset, while Cancel and
        /// Apply follow isOp. In the CPUOC view Reset has been removed, so indexes 0 and 1 are
        /// Cancel and Apply.
        /// </summary>
        public void SetCommonButtonStatus(bool isReset, bool isOp)
        {
            if (_model.GetOCUVGUIView() == OCUVGUIView.BIOSUndervolting)
            {
                CommonButtonCollection[0].MenuEnabled = isReset;
                CommonButtonCollection[1].MenuEnabled = CommonButtonCollection[2].MenuEnabled = isOp;
            }
            else
            {
                CommonButtonCollection[0].MenuEnabled = CommonButtonCollection[1].MenuEnabled = isOp;
            }
        }

        private ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            string styleRestoreDefault = "StyleRestoreDefault";
            string styleApply = "StyleIntelOCButton";

            // CPUOC uses different button styles and drops the Reset button below.
            if (_model.GetOCUVGUIView() == OCUVGUIView.CPUOC)
            {
                styleRestoreDefault = "StyleBIOSButton";
                styleApply = "StyleBIOSUVApplyButton";
            }

            var menus = new ObservableCollection<IMenuItem>()
            {
                new MenuItem 
                {   
                    // Reset and Apply share NavigateToConfirmPageCommand. The MenuData value is
                    // what that handler checks to tell them apart.
                    MenuName= Properties.Resources.Text_Reset, 
                    MenuStyle = Application.Current.Resources[styleRestoreDefault] as Style, 
                    MenuCommand = NavigateToConfirmPageCommand, 
                    MenuData = Core.UI.Common.Properties.Resources.Text_ResetToDefault , 
                    MenuVisibility = true, 
                    MenuEnabled=true,
                    MenuAutomationId = "UndervoltingCustomCorevoltageoffsetResetButton" 
                },
                new MenuItem 
                { 
                    MenuName=Core.UI.Common.Properties.Resources.Text_Cancel_UpperCase, 
                    MenuStyle = Application.Current.Resources[styleRestoreDefault] as Style, 
                    MenuCommand = DiscardApplyMenuClickCommand, 
                    MenuData = ButtonActions.CANCEL.ToString() , 
                    MenuVisibility = true, 
                    MenuEnabled=true,
                    MenuAutomationId = "UndervoltingCustomCorevoltageoffsetCancelButton"
                },
                new MenuItem 
                { 
                    MenuName=Properties.Resources.Text_Apply, 
                    MenuStyle = Application.Current.Resources[styleApply] as Style, 
                    MenuCommand = NavigateToConfirmPageCommand, 
                    MenuData = string.Empty, 
                    MenuVisibility = true, 
                    MenuEnabled=true,
                    MenuAutomationId = "UndervoltingCustomCorevoltageoffsetApplyButton" 
                } ,
                
            };

            if (_model.GetOCUVGUIView() == OCUVGUIView.CPUOC)
            {
                // Removing index 0 shifts Cancel and Apply to indexes 0 and 1, which is the layout
                // SetCommonButtonStatus expects for CPUOC.
                menus.RemoveAt(0);
            }
            return menus;
        }        

        /// <summary>
        /// Each call creates a new preset with a fresh Guid, marked as current and Custom. The core
        /// and cache ratios are read from the service, and the voltage comes from the slider.
        /// </summary>
        private AutoOverclockingPreset SliderToPresetFile(string name)
        {
            return new AutoOverclockingPreset()
            {
                UniqueId = Guid.NewGuid(),
                IsCurrent = true,
                PresetType = AutoOverclockingPresetType.Custom,
                CoreMultiplier = (double)_model.GetControlValueFromOmenCapService(CONTROL_ID.PROCESSOR_CORE_RATIO).ActiveValue,
                CacheRatio = (double)_model.GetControlValueFromOmenCapService(CONTROL_ID.PROCESSOR_CACHE_RATIO).ActiveValue,
                CoreVoltage = SliderVM_1.CurrentValue,
                Name = name,
            };
        }        
    }
}

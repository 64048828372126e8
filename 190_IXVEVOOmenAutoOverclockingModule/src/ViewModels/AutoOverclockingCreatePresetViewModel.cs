/*
 * Drives the overlay that asks whether to save an overclocking or undervolting result as a named
 * preset. The constructor picks overclocking or undervolting wording from Intel chipset support.
 * When the model reports new auto-overclocking data, it also builds a two-option panel choosing
 * between the first and last returned profiles. Each navigation to the view resets the name and
 * decides whether that panel shows. Save and don't-save both report to the model, apply the chosen
 * profile when the panel is shown, and then deactivate the overlay in "EntireRegion".
 */
using IXVEVO.Omen.AutoOverclockingModule.Enums;
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.AutoOverclockingModule.Views;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class AutoOverclockingCreatePresetViewModel : BindableBase, INavigationAware
    {
        private DelegateCommand<object> _savePresetButtonCommand;
        private DelegateCommand<object> _dontSavePresetButtonCommand;
        private DelegateCommand<object> _editButtonCommand;
        private IRegionManager _regionManager;
        private EntireViewParameter _parameterFromCaller;
        /// <summary>
        /// Commands are created on first access and cached, so bindings always receive the same
        /// instance.
        /// </summary>
        public DelegateCommand<object> SavePresetButtonCommand => _savePresetButtonCommand ?? (_savePresetButtonCommand = new DelegateCommand<object>(ExecuteSavePresetButtonCommand));
        public DelegateCommand<object> DontSavePresetButtonCommand => _dontSavePresetButtonCommand ?? (_dontSavePresetButtonCommand = new DelegateCommand<object>(ExecuteDontSavePresetButtonCommand));
        public DelegateCommand<object> EditButtonCommand => _editButtonCommand ?? (_editButtonCommand = new DelegateCommand<object>(ExecuteEditButtonCommand));

        private bool _intelligentVisible;
        private string _presetName;
        private bool _isEditName;
        public bool IntelligentVisible
        {
            get { return _intelligentVisible; }
            set { SetProperty(ref _intelligentVisible, value); }
        }

        public string PresetName
        {
            get { return _presetName; }
            set { SetProperty(ref _presetName, value); }
        }

        public bool IsEditName
        {
            get { return _isEditName; }
            set { SetProperty(ref _isEditName, value); }
        }

        public string SuccessString { get; set; } 

        //////New AutoOC/////////////////////////////////

        private bool _isNewAutoOCVisible;
        public bool IsNewAutoOCVisible
        {
            get { return _isNewAutoOCVisible; }
            set { SetProperty(ref _isNewAutoOCVisible, value); }
        }
        public NewAutoOCResultViewModel NewAutoOCResult { get; set; }

        private DelegateCommand<string> _newAutoOCRadioButton;
        public DelegateCommand<string> NewAutoOCRadioButton => _newAutoOCRadioButton ?? (_newAutoOCRadioButton = new DelegateCommand<string>(OnNewAutoOCRadioButtonClick));
        /// <summary>
        /// Filled once in the constructor. The first entry backs the benchmark option and the last
        /// backs the frequency option, so with a single profile both options apply it.
        /// </summary>
        readonly ObservableCollection<OcProfile> newProfiles;
        /// <summary>
        /// The radio items pass their MenuData string here. Any value other than "Benchmark" or
        /// "Frequency" leaves the shown values unchanged.
        /// </summary>
        private void OnNewAutoOCRadioButtonClick(string obj)
        {
            if (obj.Equals("Benchmark"))
            {
                SetNewAutoOCResultValues(NewAutoOCResult, newProfiles.First());
            }
            if (obj.Equals("Frequency"))
            {
                SetNewAutoOCResultValues(NewAutoOCResult, newProfiles.Last());
            }
        }
        public string BtnDontSaveAutoID { get; set; }
        public string BtnSavePresetAutoID { get; set; }

        private IAutoOverclockingControlModel _model;
        /// <summary>
        /// Set from navigation parameters. A value of "CPUCustomControl" hides the intelligent
        /// section.
        /// </summary>
        private string navigateFrom = string.Empty;
        /// <summary>
        /// Overwritten with "Undervolting" on non-Intel systems and passed to SetAdvSystemVitalInfo
        /// when a profile is applied.
        /// </summary>
        private string CreatPreset_SystemVitalControlName = "AutoOverclocking";

        public AutoOverclockingCreatePresetViewModel(IAutoOverclockingControlModel model, IRegionManager regionManager)
        {
            _model = model;
            _regionManager = regionManager;

            SuccessString = Properties.Resources.Text_OC_Success;
            // Without an Intel overclocking chipset, the success text, vital-info name and
            // automation IDs switch to undervolting. Otherwise the two automation IDs stay null.
            if (!DeviceModel.Instance.IsOverclockingChipsetAvailable(ChipsetType.Intel))
            {
                SuccessString = Properties.Resources.Text_Undervolting_success;
                CreatPreset_SystemVitalControlName = "Undervolting";
                BtnDontSaveAutoID = "UndervoltingPresetNotSaveButton";
                BtnSavePresetAutoID = "UndervoltingPresetSaveButton";
            }
            //新的autoOC
            newProfiles = _model.GetNewAutoOCData(out var isNewAutoOC);
            IsNewAutoOCVisible = isNewAutoOC;
            // Returning here leaves NewAutoOCResult null, which OnNavigatedTo reads to keep the
            // new auto-OC panel hidden.
            if (!IsNewAutoOCVisible)
            {
                return;
            }
            NewAutoOCResult = new NewAutoOCResultViewModel()
            {
                NewAutoOCProfiles = new ObservableCollection<ActiveCoreModel>(),
            };
            // The benchmark item starts checked, matching the first profile loaded just below.
            NewAutoOCResult.RatioButtonCollection = new ObservableCollection<IMenuItem>()
            {
                new MenuItem(){MenuName=Properties.Resources.Text_Optimize_for_best_benchmark_score,MenuCommand=NewAutoOCRadioButton,MenuData="Benchmark",MenuChecked=true},
                new MenuItem(){MenuName=Properties.Resources.Text_Optimize_for_highest_CPU_frequency,MenuCommand=NewAutoOCRadioButton,MenuData="Frequency"},
            };
            SetNewAutoOCResultValues(NewAutoOCResult, newProfiles.First());
        }

        /// <summary>
        /// Copies the formatted figures into the result view model and lets the model refill
        /// NewAutoOCProfiles for this profile.
        /// </summary>
        private void SetNewAutoOCResultValues(NewAutoOCResultViewModel newAutoOCResult, OcProfile ocProfile)
        {
            newAutoOCResult.CacheRatio = ocProfile.CacheRatio.ToString("0");
            // The "0.000" format keeps three decimals, so an offset of -0.05 displays as "-0.050".
            newAutoOCResult.CoreVoltage = ocProfile.CoreVoltageOffset.ToString("0.000");
            newAutoOCResult.XTUBenchmark = ocProfile.XtuScore.ToString("0");
            _model.GetNewAutoOCProfiles(newAutoOCResult.NewAutoOCProfiles, ocProfile);
        }

        #region overlay
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _model.HPA_CreatePresetViewHit();
            var parameter = navigationContext.Parameters;
            // The callback is used only on the save path when the new auto-OC panel is hidden.
            _parameterFromCaller = navigationContext.Parameters["CallbackParameter"] as EntireViewParameter;
            navigateFrom = parameter["AutoOverclockingConfirmOCControl"]?.ToString();
            // IntelligentVisible is true for any caller other than "CPUCustomControl", including
            // when the parameter is absent.
            IntelligentVisible = (navigateFrom != "CPUCustomControl");
            // Reset on every navigation, so the panel reappears only if the constructor built
            // NewAutoOCResult.
            IsNewAutoOCVisible = IntelligentVisible && NewAutoOCResult != null;
            // Clearing the name and edit flag here means each visit starts from the default
            // untitled preset.
            PresetName = Properties.Resources.Text_Untitled_Preset;
            IsEditName = false;
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance on every navigation instead of creating a
        /// new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion

        #region overlayCommands

        private void ExecuteSavePresetButtonCommand(object data)
        {
            _model.HPA_SavePreset();
            // With the panel shown, the chosen intelligent profile is saved through the model and
            // the caller's callback is not invoked.
            if (IsNewAutoOCVisible)
            {
                SetSelectIntelligentProfile(true);
            }
            else
            {
                _parameterFromCaller?.Callback(ButtonActions.SAVEPRESET, PresetName);
            }

            // Runs on both branches, so the overlay always closes after saving.
            var viewVale = _regionManager.Regions["EntireRegion"].GetView("AutoOverclockingCreatePreset");
            _regionManager.Regions["EntireRegion"].Deactivate(viewVale);
        }

        /// <summary>
        /// isSavePreset separates saving from applying without saving. Both paths apply the
        /// profile, record vital info and navigate the main content to the CPU control.
        /// </summary>
        private void SetSelectIntelligentProfile(bool isSavePreset)
        {
            var checkedRadionButton = NewAutoOCResult.RatioButtonCollection.FirstOrDefault(x => x.MenuChecked);
            OcProfile ocProfile = newProfiles.First();
            AutoOverclockingPresetType presetType = AutoOverclockingPresetType.Intelligent_High_Benchmark;
            // Matches on the displayed text rather than MenuData. Any checked item other than the
            // frequency one keeps the first profile with the High_Benchmark type.
            if (checkedRadionButton.MenuName.Equals(Properties.Resources.Text_Optimize_for_highest_CPU_frequency))
            {
                ocProfile =newProfiles.Last();
                presetType = AutoOverclockingPresetType.Intelligent_High_Frequency;
            }
            _model.SetNewAutoOCProfile(isSavePreset, PresetName, presetType, ocProfile);

            // The CPU ratio and voltage offset are widened to double for the vital-info record,
            // under the control name chosen in the constructor.
            SystemInfoHelper.SetAdvSystemVitalInfo(CreatPreset_SystemVitalControlName, 2, (double)ocProfile.CpuRatio, (double)ocProfile.CoreVoltageOffset, true);
            _regionManager.RequestNavigate("OCMainContentRegion", "AutoOverclockingCpuControl");
        }

        /// <summary>
        /// Unlike save, this path never calls the caller's callback. It only applies the profile
        /// when the panel is shown, then closes the overlay.
        /// </summary>
        private void ExecuteDontSavePresetButtonCommand(object data)
        {
            _model.HPA_DiscardPreset();
            if (IsNewAutoOCVisible)
            {
                SetSelectIntelligentProfile(false);
            }
            var viewVale = _regionManager.Regions["EntireRegion"].GetView("AutoOverclockingCreatePreset");
            _regionManager.Regions["EntireRegion"].Deactivate(viewVale);
        }

        private void ExecuteEditButtonCommand(object data)
        {
            // Only turns on name editing. The typed name is read from PresetName when a preset is
            // saved.
            IsEditName = true;
        }
        #endregion
    }
}

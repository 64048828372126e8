/*
 * Backs the preset list screen for automatic overclocking or, when no Intel overclocking chipset
 * is available, for undervolting. It copies the model's profiles into a bindable collection and
 * turns row commands into model calls. Delete, apply and restore-default all share one
 * confirmation dialog. The command that opens the dialog either stores the target preset in
 * _selectedPresetDeleteItem or sets isRestoreDefaultClick, and OnDialogButtonClick reads that
 * state when a button is pressed, matching the button's text against localized resource strings.
 * Applying a preset also pushes its multiplier and voltage into system vital info and publishes an
 * apply event.
 */
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.AutoOverclockingModule.Enums;
using IXVEVO.Omen.AutoOverclockingModule.Properties;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class AutoOverclockingPresetControlViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Cleared when a preset rename is committed on lost focus, so the next ApplyCommand only
        /// resets it to true instead of opening the dialog.
        /// </summary>
        private bool _canApply = true;
        private IAutoOverclockingControlModel _model = null;
        /// <summary>
        /// Set by DefaultCommandDelegate so that the next dialog button press is handled as a
        /// restore-default confirmation; OnDialogButtonClick clears it whichever button is pressed.
        /// </summary>
        private bool isRestoreDefaultClick;

        private ObservableCollection<AutoOverclockingPreset> _presetCollection = new ObservableCollection<AutoOverclockingPreset>();
        /// <summary>
        /// Preset targeted by the pending dialog, used for both delete and apply; set by
        /// DeleteCommandDelegate and ApplyCommandDelegate.
        /// </summary>
        private AutoOverclockingPreset _selectedPresetDeleteItem = null;

        /// <summary>
        /// Name passed to SetAdvSystemVitalInfo; the constructor switches it to "Undervolting",
        /// which also decides whether restoring defaults publishes CustomNotApply.
        /// </summary>
        private String PresetVM_SystemVitalControlName = "AutoOverclocking";

        #region Dialog Action
        /// <summary>
        /// The OK and Cancel commands both route to OnDialogButtonClick, which tells the buttons
        /// apart by their string parameter, not by which command fired.
        /// </summary>
        private DelegateCommand<string> _dialogOkCommand;

        public DelegateCommand<string> DialogOkCommand
        {
            get
            {
                return _dialogOkCommand ?? (_dialogOkCommand = new DelegateCommand<string>(OnDialogButtonClick));
            }
        }

        private DelegateCommand<string> _dialogCancelCommand;

        public DelegateCommand<string> DialogCancelCommand
        {
            get
            {
                return _dialogCancelCommand ?? (_dialogCancelCommand = new DelegateCommand<string>(OnDialogButtonClick));
            }
        }

        private DelegateCommand<string> _lostfocusCommand;

        public DelegateCommand<string> LostfocusCommand
        {
            get
            {
                if (this._lostfocusCommand == null)
                {
                    this._lostfocusCommand = new DelegateCommand<string>(this.ExecuteLostfocusCommand);
                }
                return this._lostfocusCommand;
            }
        }
        /// <summary>
        /// Commits every preset still in name-edit mode: it leaves edit mode, saves the rename
        /// through the model and clears _canApply so the next apply click is swallowed. If no
        /// preset is being edited, nothing changes.
        /// </summary>
        private void ExecuteLostfocusCommand(object selectedObject)
        {
            foreach (var item in PresetCollection)
            {
                if (item.IsEditPresetName == true)
                {
                    item.IsEditPresetName = false;
                    _canApply = false;
                    _model.RenameProfile(item);
                }
            }
        }

        private System.Windows.Visibility _dialogVisibility;
        public System.Windows.Visibility DialogVisibility
        {
            get
            {
                return this._dialogVisibility;
            }
            set
            {
                this.SetProperty<System.Windows.Visibility>(ref this._dialogVisibility, value, nameof(DialogVisibility));
            }
        }

        private string _presetControlTitle;
        public string PresetControlTitle
        {
            get { return _presetControlTitle; }
            set { SetProperty(ref _presetControlTitle, value); }
        }

        /// <summary>
        /// Handles every dialog button. The dialog is hidden first. Then either the restore-default
        /// branch runs and returns early, or the button text is compared with the Delete, Apply,
        /// Cancel and Close texts, each match calling its model step, and finally the Preset
        /// navigation is reported.
        /// </summary>
        private void OnDialogButtonClick(string obj)
        {
            DialogVisibility = System.Windows.Visibility.Collapsed;


            // In restore-default mode only Apply does anything, and Close just clears the flag.
            // Returning here skips the HPA_NavigateToSubModule call at the end.
            if (this.isRestoreDefaultClick)
            {
                this.isRestoreDefaultClick = false;
                if (obj == Resources.Text_Apply)
                {
                    this._model.ApplyDefaultProfile();

                    // The default profile is applied first and then recorded as current, so the
                    // model's current profile matches what was applied.
                    var defaultProfile = _model.GetDefaultProfile();
                    _model.SetCurrentProfile(defaultProfile);

                    // Passes 0 as the second argument for the default profile, while the preset
                    // apply path below passes the capped preset type.
                    IXVEVO.Omen.Core.Common.Utilities.SystemInfoHelper.SetAdvSystemVitalInfo(
                        PresetVM_SystemVitalControlName, 0, defaultProfile.CoreMultiplier, defaultProfile.CoreVoltage, true);

                    if (PresetVM_SystemVitalControlName.Equals("Undervolting"))
                    {
                        OverclockingIntelEvent<CustomApplyEnum>.Instance.Publish(CustomApplyEnum.CustomNotApply);
                    }
                }
                return;
            }


            if (obj == Resources.Text_Delete)
            {
                // The preset leaves the bound list before the model deletes it.
                this._model.HPA_DeleteDone();

                PresetCollection.Remove(_selectedPresetDeleteItem);
                _model.DeleteProfile(_selectedPresetDeleteItem);
            }
            if (obj == Resources.Text_Apply)
            {
                this._model.HPA_PresetApplyDone();

                _model.ApplyProfile(_selectedPresetDeleteItem);
                _model.SetCurrentProfile(_selectedPresetDeleteItem);

                // Preset type as an integer, capped at 2: a type value of 3 is passed as 2, while
                // 0, 1 and 2 pass unchanged.
                int _isRest = (int)_selectedPresetDeleteItem.PresetType;
                if(_isRest > 2)
                    _isRest = 2;

                IXVEVO.Omen.Core.Common.Utilities.SystemInfoHelper.SetAdvSystemVitalInfo(
                    PresetVM_SystemVitalControlName, _isRest, _selectedPresetDeleteItem.CoreMultiplier, _selectedPresetDeleteItem.CoreVoltage, true);
                OverclockingIntelEvent<CustomApplyEnum>.Instance.Publish(CustomApplyEnum.CustomApplied);
            }
            // Cancel comes from the shared UI resources, while the other button texts come from
            // this module's resources. Close is the cancel text of the apply dialogs.
            if(obj == Core.UI.Common.Properties.Resources.Text_Cancel)
            {
                this._model.HPA_DeleteCancelDone();
            }

            if (obj == Resources.Text_Close)
            {
                this._model.HPA_PresetCloseDone();
            }

            // Reached after every button outside restore-default mode, including text that matches
            // none of the cases above.
            this._model.HPA_NavigateToSubModule(TopNavMenu.Preset);
        }

        private string _dialogOkText;
        public string DialogOkText
        {
            get { return _dialogOkText; }
            set { SetProperty(ref _dialogOkText, value); }
        }
        private string _dialogCancelText;
        public string DialogCancelText
        {
            get { return _dialogCancelText; }
            set { SetProperty(ref _dialogCancelText, value); }
        }
        private string _dialogDescription;
        public string DialogDescription
        {
            get { return _dialogDescription; }
            set { SetProperty(ref _dialogDescription, value); }
        }
        public string DialogBtnCancelAutoID { get; set; }
        public string DialogBtnOKAutoID { get; set; }
        #endregion

        #region Tooltip ViewModel
        private TooltipControlViewModel _tooltipVM;
        public TooltipControlViewModel TooltipVM
        {
            get { return _tooltipVM; }
            set { SetProperty(ref _tooltipVM, value); }
        }
        #endregion

        /// <summary>
        /// Sets the title and tooltip for the overclocking case, then switches them to the
        /// undervolting texts when no Intel overclocking chipset is available. Row commands are
        /// created here, while the dialog commands are created on first access; the dialog starts
        /// collapsed.
        /// </summary>
        public AutoOverclockingPresetControlViewModel(IAutoOverclockingControlModel model)
        {
            _model = model;
            PresetControlTitle = Resources.Text_Preset_Title;

            TooltipVM = new TooltipControlViewModel(
                 Resources.Text_Preset_Tip,
                 Core.UI.Common.Enums.PopMsgType.General, null);
            TooltipVM.TipButton.MenuEnabled = true;

            if (!DeviceModel.Instance.IsOverclockingChipsetAvailable(Core.Common.Models.ChipsetType.Intel))
            {
                PresetControlTitle = Resources.Text_Undervolting_preset_title;
                PresetVM_SystemVitalControlName = "Undervolting";
                TooltipVM.TipButton.MenuAutomationId = "UndervoltingPresetTipButton";
            }

            ShowDetailCommand = new DelegateCommand<object>(ShowDetailCommandDelegate);
            HideDetailCommand = new DelegateCommand<object>(HideDetailCommandDelegate);
            DeleteCommand = new DelegateCommand<object>(DeleteCommandDelegate);
            ReturnKeyPressedCommand = new DelegateCommand<object>(ReturnKeyPressedCommandDelegate);
            EditCommand = new DelegateCommand<object>(EditCommandDelegate);
            ApplyCommand = new DelegateCommand<object>(ApplyCommandDelegate);
            DefaultCommand = new DelegateCommand<object>(DefaultCommandDelegate);

            DialogVisibility = System.Windows.Visibility.Collapsed;


        }
        public ObservableCollection<AutoOverclockingPreset> PresetCollection { get => _presetCollection; }

        public DelegateCommand<object> ShowDetailCommand { get; set; }
        public DelegateCommand<object> HideDetailCommand { get; set; }
        public DelegateCommand<object> DeleteCommand { get; set; }
        public DelegateCommand<object> ApplyCommand { get; set; }
        public DelegateCommand<object> ReturnKeyPressedCommand { get; set; }
        public DelegateCommand<object> DefaultCommand { get; set; }

        public DelegateCommand<object> EditCommand { get; set; }

        /// <summary>
        /// Expands only the chosen preset by first collapsing every preset in the list.
        /// </summary>
        private void ShowDetailCommandDelegate(object selectedObject)
        {
            foreach (var item in PresetCollection)
            {
                item.IsShowDetail = false;
            }
            (selectedObject as AutoOverclockingPreset).IsShowDetail = true;
        }
        private void HideDetailCommandDelegate(object selectedObject)
        {
            (selectedObject as AutoOverclockingPreset).IsShowDetail = false;
        }
        /// <summary>
        /// Remembers the preset and opens the shared dialog in delete mode; nothing is deleted
        /// until OnDialogButtonClick receives the Delete text.
        /// </summary>
        private void DeleteCommandDelegate(object selectedObject)
        {
            _model.HPA_DeleteDialogHit();

            _selectedPresetDeleteItem = selectedObject as AutoOverclockingPreset;

            DialogVisibility = System.Windows.Visibility.Visible;

            DialogDescription = Resources.Text_Delete_Preset;
            DialogOkText = Resources.Text_Delete;
            DialogCancelText = Core.UI.Common.Properties.Resources.Text_Cancel;
        }

        /// <summary>
        /// Enter ends editing and saves the rename at once; unlike the lost-focus path, it leaves
        /// _canApply untouched.
        /// </summary>
        private void ReturnKeyPressedCommandDelegate(object selectedObject)
        {
            (selectedObject as AutoOverclockingPreset).IsEditPresetName = false;

            _model.RenameProfile(selectedObject as AutoOverclockingPreset);
        }

        private void EditCommandDelegate(object selectedObject)
        {
            (selectedObject as AutoOverclockingPreset).IsEditPresetName = true;
        }

        /// <summary>
        /// Offers restore-default only when the current profile is not already Default. The
        /// description names the current mode and Default: a Custom profile, for example, formats
        /// Text_ModeChangConfirmDes with the Custom text and the Default text. Any type other than
        /// Custom or Intelligent falls back to the Default text.
        /// </summary>
        private void DefaultCommandDelegate(object selectedObject)
        {
            if(_model != null)
            {
                var currentProfile = _model.GetCurrentProfile();
                if (currentProfile.PresetType != AutoOverclockingPresetType.Default)
                {
                    this.isRestoreDefaultClick = true;
                    string presetName = Resources.Text_Default;

                    switch (currentProfile.PresetType)
                    {
                        case AutoOverclockingPresetType.Custom:
                            presetName = Resources.Text_Custom;
                            break;
                        case AutoOverclockingPresetType.Intelligent:
                            presetName = Resources.Text_Intelligent;
                            break;
                        default:
                            break;
                    }

                    DialogOkText = Resources.Text_Apply;
                    DialogCancelText = Resources.Text_Close;
                    DialogDescription = string.Format(Resources.Text_ModeChangConfirmDes, presetName, Resources.Text_Default);
                    DialogVisibility = System.Windows.Visibility.Visible;
                }
            }           
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _model.HPA_NavigateToSubModule(TopNavMenu.Preset);
        }
        /// <summary>
        /// Reloads the preset list from the model each time Prism asks whether this instance can
        /// handle a navigation request, and returns true so this instance is reused.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            _presetCollection.Clear();
            _presetCollection.AddRange(_model.GetProfiles());
            return true;
        }
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        /// <summary>
        /// Stores the target preset even when no dialog opens. If a lost-focus rename has just
        /// cleared _canApply, this click only restores it, so a second click is needed to open the
        /// dialog.
        /// </summary>
        private void ApplyCommandDelegate(object selectedObject)
        {
            _selectedPresetDeleteItem = selectedObject as AutoOverclockingPreset;
            if(_canApply == true)
            {
                _model.HPA_ApplyPresetDialogHit();

                DialogVisibility = System.Windows.Visibility.Visible;
                DialogDescription = Resources.Text_ApplyPresetAlertString;
                DialogOkText = Resources.Text_Apply;
                DialogCancelText = Resources.Text_Close;
            }
            else
            {
                _canApply = true;
            }
          
        }
    }
}

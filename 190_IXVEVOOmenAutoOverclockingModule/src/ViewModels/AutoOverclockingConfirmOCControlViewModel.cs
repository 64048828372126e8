/*
 * Backs the confirmation step shown before automatic overclocking or undervolting runs. Navigation
 * parameters supply a caller callback and the name of the screen that opened this view; coming
 * from CPUCustomControl selects custom mode. Custom mode decides where Proceed navigates and
 * whether Cancel notifies the caller. Proceed reports APPLY to the callback and forwards the same
 * parameters into EntireRegion, while Cancel just deactivates this view. A restart confirmation
 * dialog is built once in the constructor, shown only when the model reports the BIOS overclocking
 * GUI view, and its APPLY answer is relayed to the caller.
 */
using IXVEVO.Omen.AutoOverclockingModule.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System.Text;
using System.Windows;
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class AutoOverclockingConfirmOCControlViewModel : BindableBase, INavigationAware
    {
        private DelegateCommand<object> _confirmButtonCommand;
        /// <summary>
        /// Created on first access and then reused, so bindings always see the same command
        /// instance.
        /// </summary>
        public DelegateCommand<object> ConfirmButtonCommand => _confirmButtonCommand ?? (_confirmButtonCommand = new DelegateCommand<object>(ExecuteConfirmButtonCommand));

        private DelegateCommand<object> _cancelButtonCommand;
        public DelegateCommand<object> CancelButtonCommand => _cancelButtonCommand ?? (_cancelButtonCommand = new DelegateCommand<object>(ExecuteCancelButtonCommand));

        private IRegionManager _regionManager;
        private EntireViewParameter _parameterFromCaller;

        private bool _customVisible;
        public bool CustomVisible
        {
            get { return _customVisible; }
            set { SetProperty(ref _customVisible, value); }
        }

        /// <summary>
        /// Plain auto-property with no change notification; it is set only in the constructor,
        /// before any binding reads it.
        /// </summary>
        public string TopDescriptionString { get; set; }

        private string _textConfirmOCStepsDescIntelligent;
        public string TextConfirmOCStepsDescIntelligent
        {
            get
            {
                // Built on first read and then cached: the model's running time is formatted into
                // the resource text once, so later changes to that running time are not reflected
                // here.
                if (_textConfirmOCStepsDescIntelligent == null)
                {
                    var runningTimeString = _model.GetRunningTimeForAutoOC();
                    _textConfirmOCStepsDescIntelligent = string.Format(Properties.Resources.Text_Confirm_OC_StepsDesc_Intelligent, runningTimeString);
                }
                return _textConfirmOCStepsDescIntelligent;
            }
        }

        public CommonConfirmDialogViewModel RestartConfirmVM { get; set; }

        private string _btnCancelAutoID;
        public string BtnCancelAutoID
        {
            get
            {
                return _btnCancelAutoID;
            }
            set
            {
                SetProperty(ref _btnCancelAutoID, value);
            }
        }

        private string _btnConfirmAutoID;
        public string BtnConfirmAutoID
        {
            get
            {
                return _btnConfirmAutoID;
            }
            set
            {
                SetProperty(ref _btnConfirmAutoID, value);
            }
        }

        /// <summary>
        /// Name of the screen that opened this view, taken from the navigation parameters and
        /// passed on unchanged when Proceed navigates onward.
        /// </summary>
        string navigateFrom = string.Empty;
        private NavigationParameters naviParameters;
        private IAutoOverclockingControlModel _model;

        public AutoOverclockingConfirmOCControlViewModel(IAutoOverclockingControlModel model, IRegionManager regionManager)
        {
            _model = model;
            _regionManager = regionManager;
            TopDescriptionString = Properties.Resources.Text_Confirm_OC_Action;

            // Without an Intel overclocking chipset the wording switches to undervolting and the
            // buttons get the custom undervolting automation IDs; OnNavigatedTo may replace these
            // with the intelligent-mode IDs.
            if (!DeviceModel.Instance.IsOverclockingChipsetAvailable(ChipsetType.Intel))
            {
                TopDescriptionString = Properties.Resources.Text_Undervolting_confirm_action;
                BtnCancelAutoID = "UndervoltingCustomCancelButton";
                BtnConfirmAutoID = "UndervoltingCustomProceedButton";
            }

            // The dialog body is the settings line, a blank line and then the restart prompt.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Resources.Text_OC_UV_settings);
            sb.AppendLine();
            sb.AppendLine(Resources.Text_RestartYourPcNow);
            RestartConfirmVM = new CommonConfirmDialogViewModel()
            {
                TextBorderMaxWidth = 400,
                DialogContent = new MenuItem { MenuName = sb.ToString() }
            };
            // Indexes 0 and 1 assume the dialog holds at least two buttons; these IDs mark the
            // first as cancel and the second as OK.
            RestartConfirmVM.ButtonCollection[0].MenuAutomationId = "UndervoltingRestartConfirmationCancelButton";
            RestartConfirmVM.ButtonCollection[1].MenuAutomationId = "UndervoltingRestartConfirmationOKButton";
            // This sets only the initial visibility; OnNavigatedTo can turn it on again after
            // OnCommonRestartClick has hidden it.
            RestartConfirmVM.DialogContent.MenuVisibility = _model.GetOCUVGUIView() == OCUVGUIView.BIOSOC;
            RestartConfirmVM.CallbackCommand = new DelegateCommand<string>(OnCommonRestartClick);
        }
        /// <summary>
        /// Handles the restart dialog's answer: this view is deactivated and the dialog hidden
        /// whatever was chosen, but only APPLY reaches the caller. When exactly three navigation
        /// parameters were passed, the reset-to-default text is sent with APPLY; otherwise the text
        /// is empty. A CANCEL answer notifies nobody.
        /// </summary>
        void OnCommonRestartClick(string obj)
        {
            var region = _regionManager.Regions["EntireRegion"];
            object view = region.GetView("AutoOverclockingConfirmOCControl");
            region.Deactivate(view);
            RestartConfirmVM.DialogContent.MenuVisibility = false;
            string resetText = string.Empty;
            var parameterAction = ButtonActions.CANCEL;
            if (obj.Equals(Core.UI.Common.Enums.CommonButtonAction.APPLY.ToString()))
            {
                // naviParameters stays null until the first OnNavigatedTo.
                if (naviParameters != null && naviParameters.Count == 3)
                {
                    resetText = Core.UI.Common.Properties.Resources.Text_ResetToDefault;
                }
                parameterAction = ButtonActions.APPLY;
                _parameterFromCaller?.Callback.Invoke(parameterAction, resetText);
            }
        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _model.HPA_ConfirmOCViewHit();
            naviParameters = navigationContext.Parameters;
            // A missing or wrongly typed CallbackParameter leaves this null, and the
            // null-conditional then skips the callback calls in this class.
            _parameterFromCaller = naviParameters["CallbackParameter"] as EntireViewParameter;
            navigateFrom = naviParameters["AutoOverclockingConfirmOCControl"]?.ToString();

            // Custom mode is chosen only for the exact value "CPUCustomControl"; a missing
            // parameter gives null, which selects intelligent mode.
            CustomVisible = navigateFrom == "CPUCustomControl";
            if (!CustomVisible && !DeviceModel.Instance.IsOverclockingChipsetAvailable(ChipsetType.Intel))
            {
                BtnCancelAutoID = "UndervoltingIntelligentCancelButton";
                BtnConfirmAutoID = "UndervoltingIntelligentProceedButton";
            }
            if (_model.GetOCUVGUIView() == OCUVGUIView.BIOSOC)
            {
                RestartConfirmVM.DialogContent.MenuVisibility = true;
            }
        }
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }
        /// <summary>
        /// Reports APPLY to the caller before navigating, then passes the same callback and origin
        /// to the next screen: the preset creation view in custom mode, or the running view
        /// otherwise.
        /// </summary>
        private void ExecuteConfirmButtonCommand(object data)
        {
            _model.HPA_Proceed();
            _parameterFromCaller?.Callback.Invoke(ButtonActions.APPLY, string.Empty);
            var parameters = new NavigationParameters();
            parameters.Add("CallbackParameter", _parameterFromCaller);
            parameters.Add("AutoOverclockingConfirmOCControl", navigateFrom);
            if (CustomVisible)
            {
                _regionManager.RequestNavigate("EntireRegion", "AutoOverclockingCreatePreset", parameters);
            }
            else
            {
                _regionManager.RequestNavigate("EntireRegion", "AutoOverclockingRunningOCControl", parameters);
            }
        }

        /// <summary>
        /// In custom mode the caller is not told about the cancel; in both modes the view is only
        /// deactivated, with no navigation.
        /// </summary>
        private void ExecuteCancelButtonCommand(object data)
        {
            _model.HPA_Cancel();
            if (!CustomVisible)
            {
                _parameterFromCaller?.Callback.Invoke(ButtonActions.CANCEL, string.Empty);
            }
            var region = _regionManager.Regions["EntireRegion"];
            object view = region.GetView("AutoOverclockingConfirmOCControl");
            region.Deactivate(view);
        }
    }
}

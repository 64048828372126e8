/*
 * Backs the overlay shown while automatic overclocking or undervolting runs, with a single cancel
 * button. Its texts are chosen once in the constructor, depending on whether an Intel overclocking
 * chipset is available. On navigation it stores the caller's EntireViewParameter from the
 * CallbackParameter key. Cancelling reports to the model, notifies that caller with CANCEL and an
 * empty string when one was passed, and deactivates this view in EntireRegion.
 */
using IXVEVO.Omen.AutoOverclockingModule.Enums;
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.AutoOverclockingModule.Properties;
using IXVEVO.Omen.Core.Common.Utilities;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System.Windows;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class AutoOverclockingRunningOCControlViewModel : BindableBase, INavigationAware
    {
        #region Commands

        private DelegateCommand<object> _cancelButtonCommand;
        public DelegateCommand<object> CancelButtonCommand
        {
            get
            {
                return _cancelButtonCommand ?? (_cancelButtonCommand = new DelegateCommand<object>(ExecuteCancelButtonCommand));
            }
        }

        #endregion

        /// <summary>
        /// Plain auto-properties with no change notification; only the constructor sets them.
        /// </summary>
        public string RunningDesc { get; set; }
        public string ButtonText { get; set; }

        private IRegionManager _regionManager = null;
        private EntireViewParameter _parameterFromCaller;
        private IAutoOverclockingControlModel _model = null;

        public AutoOverclockingRunningOCControlViewModel(IAutoOverclockingControlModel model, IRegionManager regionManager)
        {
            _model = model;
            _regionManager = regionManager;

            RunningDesc = Resources.Text_OC_Running;
            ButtonText = Resources.Text_Cancel_OC;

            if (!IXVEVO.Omen.Core.Model.Device.Models.DeviceModel.Instance.IsOverclockingChipsetAvailable(Core.Common.Models.ChipsetType.Intel))
            {
                RunningDesc = Resources.Text_Undervolting_Running;
                ButtonText = Resources.Text_Undervolting_Cancel;
            }
        }

        private void ExecuteCancelButtonCommand(object data)
        {
            _model.HPA_CancelBenchmark();

            // When no CallbackParameter was passed, only the model call and the view deactivation
            // happen.
            if (_parameterFromCaller != null)
            {
                _parameterFromCaller.Callback(ButtonActions.CANCEL, string.Empty);
            }

            object view = _regionManager.Regions["EntireRegion"].GetView("AutoOverclockingRunningOCControl");
            _regionManager.Regions["EntireRegion"].Deactivate(view);

        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _model.HPA_RunningOCViewHit();
            NavigationParameters parameters = navigationContext.Parameters;
            // The as-cast leaves the field null when the value is not an EntireViewParameter,
            // which the cancel handler checks for.
            _parameterFromCaller = parameters["CallbackParameter"] as EntireViewParameter;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }
    }
}

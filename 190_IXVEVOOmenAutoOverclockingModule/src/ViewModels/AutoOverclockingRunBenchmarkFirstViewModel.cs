/*
 * Drives the prompt that asks the user to run a baseline benchmark first, offering either cancel
 * or run. Cancel deactivates this prompt's view in EntireRegion. Run navigates EntireRegion to the
 * benchmark progress view, passing the region manager along as a navigation parameter, and then
 * starts the benchmark worker on the model. Both actions call the model's HPA_ step before acting.
 */
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.AutoOverclockingModule.Properties;
using IXVEVO.Omen.AutoOverclockingModule.ViewModels;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System.Windows;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class AutoOverclockingRunBenchmarkFirstViewModel : BindableBase
    {
        #region Commands

        private IAutoOverclockingControlModel _model = null;
        private IRegionManager _regionManager = null;

        private DelegateCommand<object> _cancelButtonCommand;
        public DelegateCommand<object> CancelButtonCommand
        {
            get
            {
                return _cancelButtonCommand ?? (_cancelButtonCommand = new DelegateCommand<object>(OnCancelButtonClick));
            }
        }
        private DelegateCommand<string> _runBenchmarkButtonCommand;
        public DelegateCommand<string> RunBenchmarkButtonCommand
        {
            get
            {
                return _runBenchmarkButtonCommand ?? (_runBenchmarkButtonCommand = new DelegateCommand<string>(OnRunBenchmark));
            }
        }

        #endregion

        private TooltipControlViewModel _tooltipVM;
        public TooltipControlViewModel TooltipVM
        {
            get
            {
                return _tooltipVM;
            }
            set
            {
                SetProperty(ref _tooltipVM, value);
            }
        }

        public AutoOverclockingRunBenchmarkFirstViewModel(IAutoOverclockingControlModel model, IRegionManager regionManager)
        {
            _model = model;
            _regionManager = regionManager;

            TooltipVM = new TooltipControlViewModel(
                 Resources.Text_A_Baseline_Score_Helps,
                 Core.UI.Common.Enums.PopMsgType.General, null);
            TooltipVM.TipButton.MenuEnabled = true;
        }

        /// <summary>
        /// Looks up the prompt's view by name and deactivates it instead of navigating elsewhere;
        /// the name must match the one the view was registered under in EntireRegion.
        /// </summary>
        private void OnCancelButtonClick(object data)
        {
            _model.HPA_CloseFirstRunBenchMark();

            object view = _regionManager.Regions["EntireRegion"].GetView("AutoOverclockingRunBenchmarkFirst");
            _regionManager.Regions["EntireRegion"].Deactivate(view);
        }

        /// <summary>
        /// The progress view is requested before the worker starts, and it receives the region
        /// manager under the key RegionManager.
        /// </summary>
        private void OnRunBenchmark(string obj)
        {
            _model.HPA_FirstRunBenchMark();

            NavigationParameters navigationParameter = new NavigationParameters();
            navigationParameter.Add("RegionManager", _regionManager);
            _regionManager.RequestNavigate("EntireRegion", "AutoOverclockingBenchmarkProgress", navigationParameter);

            _model.StartBenchmarkBackgroundWorker();
        }
    }
}

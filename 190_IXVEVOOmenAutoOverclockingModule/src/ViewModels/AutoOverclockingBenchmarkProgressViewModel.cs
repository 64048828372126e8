/*
 * Drives the benchmark progress screen, showing a percentage that is updated from the shared
 * OverclockingIntelEvent bus and offering a cancel action that stops the benchmark and navigates
 * back. The constructor subscribes to model events; these update TextBenchmarkProgress and, on
 * completion, reuse the cancel path. OnNavigatedTo makes the view visible, takes the region
 * manager from the navigation parameters and registers a power-event handler once. That handler
 * and an AC check cancel the benchmark when the machine is not on AC power, and each cancel
 * publishes BenchmarkCancel on the same bus.
 */
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System.Windows;
using static IXVEVO.Omen.Core.Common.Utilities.Utility;
using IXVEVO.Omen.AutoOverclockingModule.Properties;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.Models;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class AutoOverclockingBenchmarkProgressViewModel : BindableBase, INavigationAware
    {

        private IAutoOverclockingControlModel _model;
        private IRegionManager _regionManager;
        /// <summary>
        /// Guards the power-event registration so that repeated navigations to this view add the
        /// handler only once.
        /// </summary>
        private bool isRegistered = false;

        private Visibility _benchmarkProgressVisibility;
        public Visibility BenchmarkProgressVisibility
        {
            get { return _benchmarkProgressVisibility; }
            set
            {
                SetProperty(ref _benchmarkProgressVisibility, value);
            }
        }
        public string TextBenchmarkIsRunning { get { return Resources.Text_Benchmark_is_running; } }



        private string _textBenchmarkProgress = "0%";
        public string TextBenchmarkProgress 
        {
            get { return _textBenchmarkProgress; }
            set
            {
                SetProperty(ref _textBenchmarkProgress, value);
            }
        }

        private DelegateCommand<string> _cancelCommand;
        public DelegateCommand<string> CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand<string>(OnCancelButtonClick));
            }
        }

        public IMenuItem _cancelButton;
        public IMenuItem _descrption;
        /// <summary>
        /// Shared exit path for the button, completion and power loss: it stops the model's
        /// background worker, cancels through the model, hides the view, and then announces
        /// BenchmarkCancel. Navigation goes back to the Intel overclocking control, or to the
        /// undervolt control when there is no Intel overclocking chipset. The argument is not used,
        /// so callers pass an empty string or null. Navigation uses _regionManager, which is
        /// assigned only in OnNavigatedTo.
        /// </summary>
        private void OnCancelButtonClick(string obj)
        {
            _model.CancelBenchmarkBackgroundWorker();
            _model.HPA_CancelBenchmark();
            BenchmarkProgressVisibility = Visibility.Collapsed;
            if (DeviceModel.Instance.IsOverclockingChipsetAvailable(ChipsetType.Intel))
            {
                _regionManager.RequestNavigate("FeatureRegion", "AutoOverclockingControl");
            }
            else
            {
                _regionManager.RequestNavigate("FeatureRegion", "AutoUnderVoltageControl");
            }
            // OnModelEvent receives this event too but has no case for BenchmarkCancel, so
            // publishing here does not re-enter the cancel path.
            OverclockingIntelEvent<OCEvtStruct>.Instance.Publish(new OCEvtStruct() { ocEvtEnum = BenchmarkEnum.BenchmarkCancel });
        }

        private void OnModelEvent(OCEvtStruct obj)
        {
            switch (obj.ocEvtEnum)
            {
                case BenchmarkEnum.BenchmarkProgressChange:
                    // For example, an ocEvtData of 42 becomes the text "42%".
                    TextBenchmarkProgress = obj.ocEvtData.ToString() + "%";
                    break;
                case BenchmarkEnum.BenchmarkComplete:
                    // Completion takes the same route as a user cancel, so the view is hidden and
                    // navigation returns to the control screen.
                    OnCancelButtonClick(string.Empty);
                    break;
            }
        }

        public AutoOverclockingBenchmarkProgressViewModel(IAutoOverclockingControlModel model)
        {
            _model = model;
            BenchmarkProgressVisibility = Visibility.Collapsed;
            CancelButton = GetCancelButton();
            Description = GetDescription();
            // The subscription is made at construction, so progress events reach this instance
            // even before the first navigation to the view.
            OverclockingIntelEvent<OCEvtStruct>.Instance.Subscribe(OnModelEvent);
        }

        public IMenuItem CancelButton
        {
            get { return _cancelButton; }
            set
            {
                SetProperty(ref _cancelButton, value);
            }
        }

        public IMenuItem Description
        {
            get { return _descrption; }
            set
            {
                SetProperty(ref _descrption, value);
            }
        }
        private IMenuItem GetCancelButton()
        {
            var cancelButton = new MenuItem
            {
                MenuName = Resources.Text_Cancel_Button,
                MenuStyle = Application.Current.Resources["IntelOCRunBenchmarkButton"] as Style,
                MenuCommand = CancelCommand,
                MenuData = Core.UI.Common.Enums.CommonButtonAction.Cancel.ToString(),
                MenuVisibility = true,
                MenuEnabled = true
            };
            return cancelButton;
        }

        private IMenuItem GetDescription()
        {
            // Every "00" in the resource text is replaced by "10"; apart from that, the text is
            // the same as TextBenchmarkIsRunning.
            var ocValue = 10.ToString();
            var desc = Resources.Text_Benchmark_is_running.Replace("00", ocValue);
            var descrption = new MenuItem
            {
                MenuName = desc,
                MenuStyle = Application.Current.Resources["GothamBookRedText18Style"] as Style
            };
            return descrption;
        }

        public void PowerEventHandler(PowerEventObject arg)
        {
            // Power events are ignored unless this view is currently shown, which is after
            // OnNavigatedTo and before a cancel or OnNavigatedFrom collapses it.
            if (BenchmarkProgressVisibility != Visibility.Visible)
            {
                return;
            }
            PowerEventObject eventObject = arg;
            // Only message code 536 is handled: with a flag value of 4 the benchmark is cancelled
            // at once, and otherwise it is cancelled only if AC power is no longer plugged in.
            if (eventObject.Payload.Msg == 536)
            {
                if ((int)eventObject.Payload.Flags == 4)
                {
                    OnCancelButtonClick(null);
                    return;
                }
                if (!IsACPluggedIn())
                {
                    OnCancelButtonClick(null);
                }
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            BenchmarkProgressVisibility = Visibility.Collapsed;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            BenchmarkProgressVisibility = Visibility.Visible;
            // Each visit starts the displayed progress again at "0%".
            TextBenchmarkProgress = 0.ToString() + "%";
            var parameters = navigationContext.Parameters;
            _regionManager = parameters["RegionManager"] as IRegionManager;
            if (!isRegistered)
            {
                isRegistered = true;
                OmenHwndSourceHook.Instance.RegisterPowerEvent(PowerEventHandler);
            }
            // Entering the view without AC power cancels at once and navigates straight back.
            if (!IsACPluggedIn())
            {
                OnCancelButtonClick(null);
            }
        }
    }
}

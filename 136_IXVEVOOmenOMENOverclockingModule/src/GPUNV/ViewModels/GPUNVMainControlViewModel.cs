/*
 * Top-level GPU view model that owns the monitor and tuning child view models and turns its
 * visibility into GPU monitoring start and stop events. Setting SubViewVisible publishes
 * START_MONITOR_GPU or STOP_MONITOR_GPU on the shared pub-sub event, which GPUMonitorViewModel
 * handles once its InitializeVM has subscribed. The common action button view model is created
 * lazily and routes clicks to CommonButtonClick, which parses and logs the action name.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.OMENOverclockingModule.Commons.Enums;
using IXVEVO.Omen.OMENOverclockingModule.Commons.ViewModels;
using Prism.Events;
using Prism.Ioc;
using System.Threading.Tasks;
using System;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.OMENOverclockingModule.Commons.Events;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.OMENOverclockingModule.GPUNV.ViewModels
{
    /// <summary>
    /// OMEN Gaming Hub OC GPUNV Main Control top
    /// </summary>
    public class GPUNVMainControlViewModel : BaseSubViewModel
    {
		/// <summary>
		/// Both children are created in the constructor; their InitializeVM methods are not called
		/// here.
		/// </summary>
		private GPUMonitorViewModel _gpuMonitorVM;
		private GPUTuningViewModel _gpuTuningVM;
		
		private CommonActionButtonViewModel _commonButtonDataContext;


        /// <summary>
        /// GPUMonitor.
        /// </summary>
        public GPUMonitorViewModel GPUMonitorVM
        {
            get { return _gpuMonitorVM; }
            set { SetProperty(ref _gpuMonitorVM, value); }
        }
        /// <summary>
        /// GPUTuning.
        /// </summary>
        public GPUTuningViewModel GPUTuningVM
        {
            get { return _gpuTuningVM; }
            set { SetProperty(ref _gpuTuningVM, value); }
        }


        /// <summary>
        /// CommonButtonDataContext.
        /// </summary>
        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                // Created on first access and reused afterwards, with CommonButtonClick as its
                // click handler.
                if (_commonButtonDataContext == null)
                {
                    _commonButtonDataContext = 
                        new CommonActionButtonViewModel(
                            CommonButtonClick,
                            false);
                }
                return _commonButtonDataContext;
            }
        }
        public GPUNVMainControlViewModel()
        {
            GPUMonitorVM = new GPUMonitorViewModel();
            GPUTuningVM = new GPUTuningViewModel();
        }

        public override bool InitializeSubViewData()
        {

            return false;
        }

        /// <summary>
        /// Handling visible change.
        /// Override and add behaviors.
        /// </summary>
        public override bool SubViewVisible
        {
            /*
             * If it is not set, the update will be stopped after switching to a different page.
            */
            get => base.SubViewVisible;
            set
            {
                // Writes the base class's backing field. The event below is published on every
                // assignment, even when the value is unchanged, so setting true twice sends START
                // twice.
                SetProperty(ref _subViewVisible, value);
                if (value)
                {
                    // Subscribers act on this only after DataUpdateCheck reports ready; without a
                    // subscriber nothing happens.
                    OmenPubSubEventBase<OMENOverclockingEvents<GPUMonitorState>, GPUMonitorState>.Instance.Publish(GPUMonitorState.START_MONITOR_GPU);
                }
                else
                {
                    OmenPubSubEventBase<OMENOverclockingEvents<GPUMonitorState>, GPUMonitorState>.Instance.Publish(GPUMonitorState.STOP_MONITOR_GPU);
                }
            }
        }

        private async Task CommonButtonClick(object param)
        {
            // A null parameter is only logged.
            if (param == null) LoggingExtensions.LogInfo(this, $"[OMEN OC] GPUNVMainControlViewModel CommonButtonClick param == null");
            else
            {
                // The cast throws if param is not a string. The TryParse result is ignored, so an
                // unknown name leaves buttonAction at the enum's zero value, which is then logged
                // and switched on.
                Enum.TryParse((string)param, out CommonButtonAction buttonAction);
                LoggingExtensions.LogInfo(this, $"[OMEN OC] GPUNVMainControlViewModel CommonButtonClick param == {buttonAction.ToString()}");

                switch (buttonAction)
                {
                    case CommonButtonAction.PowerButton:
                        break;

                    case CommonButtonAction.SaveButton:
                        break;

                    case CommonButtonAction.RestoreButton:

                        break;
                }

            }

            // Keeps the method asynchronous while it completes synchronously.
            await Task.CompletedTask;
        }
    }
}

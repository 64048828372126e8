/*
 * Hosts the Intel CPU overclocking page. It builds one CPU model and hands it to both the monitor
 * and the tuning child view models. It talks to a background process over two named pipes whose
 * names end in the current session id. InitializeSubViewData checks for an Intel chipset,
 * overclock support and an installed driver, then polls on a worker thread for the background pipe
 * server and sends it an init request. Status messages then arrive in OnCPUIntelServerRecive,
 * which either initializes both child view models or shows the warning dialog. Setting
 * SubViewVisible publishes start or stop monitoring events.
 */
using System.Diagnostics.CodeAnalysis;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.OMENOverclockingModule.CPUIntel.Models;
using IXVEVO.Omen.OMENOverclockingModule.Commons.Enums;
using IXVEVO.Omen.OMENOverclockingModule.Commons.Events;
using IXVEVO.Omen.OMENOverclockingModule.Commons.ViewModels;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Threading;
using System.Windows;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities;
using IXVEVO.Omen.Core.Common.Properties;
using IXVEVO.Omen.Core.Common.IntelSDK;

namespace IXVEVO.Omen.OMENOverclockingModule.CPUIntel.ViewModels
{
    public class CPUIntelMainControlViewModel : BaseSubViewModel
    {
        /// <summary>
        /// One model instance is passed to both child view models, so tuning and monitoring work
        /// through the same object.
        /// </summary>
        private readonly ICPUIntelModel _cpuIntelModel;
        public CPUMonitorViewModel CPUMonitorVM { get; set; }
        public CPUTuningViewModel CPUTuningVM { get; set; }
        public CPUIntelMainControlViewModel()
        {
            _cpuIntelModel = new CPUIntelModel();

            CPUMonitorVM = new CPUMonitorViewModel(_cpuIntelModel);
            CPUTuningVM = new CPUTuningViewModel(_cpuIntelModel);

            // The session id suffix gives each Windows session its own pipe name; incoming
            // messages go to OnCPUIntelServerRecive.
            _subViewPipeServer = new PipeServerV2("IXVEVO.Omen.OMENOverclockingModule.CPUIntel" + Process.GetCurrentProcess().SessionId, OnCPUIntelServerRecive);
            _subViewPipeServer.StartServer();

            // init pipe client
            _subViewPipeClient = new PipeClientV2("IXVEVO.Omen.Background.CalvaVel.CPUIntel" + Process.GetCurrentProcess().SessionId);

            // This one dialog view model is reused for every message that SetCommonDialogMessage
            // shows.
            CommonDialogVM = GetCommonDialogVM();
        }

#pragma warning disable CS1591 // add summaries to the exposed 'protected' and 'protected internal' members

        [ExcludeFromCodeCoverage]
        public override bool InitializeSubViewData()
        {
            // check if platform is Intel
            if (DeviceModel.OmenPlatform.ChipsetVendor != ChipsetType.Intel)
            {
                // Non-Intel platforms stop here with false, before any loading indicator, dialog
                // or pipe traffic.
                return false;
            }

            // cpu module init
            if (!DeviceModel.ThisCPUSupportedOC && !IntelOCUtility.Instance.IsNBCPUSupportOC())
            {
                // Either the device model flag or the notebook SDK check is enough to continue;
                // this returns false only when both deny support.
                return false;
            }

            // The loading indicator stays on until a background status message, a dialog message
            // or the retry limit clears it.
            OCCLoadGifVisible = true;
            // check driver install
            if (!CommonUtility.IsDriverInstalled())
            {
                // A missing driver still returns true, but the page only shows the driver message
                // and never contacts the background service; the width 600 becomes the dialog's
                // text border width.
                SetCommonDialogMessage(600, Resources.Text_MSR_Driver_Check);
                return true;
            }

            int retry = 0;
            // 增加透過雙向 pipe 查詢後端 OC 功能開啟狀態的動作.
            _ = Task.Run(() =>
            {
                // Sleeps one second before each probe, so the service gets about ten seconds to
                // appear. The request nests an OMEN_OC_INIT message inside an outer message typed
                // by OMENOCType.
                do
                {
                    Thread.Sleep(1000);
                    if (_subViewPipeClient.IsServerExist())
                    {
                        var initPipeData = new PerseusRevMsg()
                        {
                            FuncType = (int)OMENOCType,
                            SendParameter = new PerseusRevMsg()
                            {
                                FuncType = (int)OmenOctype.OMEN_OC_INIT,
                                SendParameter = "Init Pipe",
                            },
                        };
                        // Blocks this worker thread until the send completes and discards the
                        // result; the status this page acts on is handled in
                        // OnCPUIntelServerRecive.
                        _ = _subViewPipeClient.SendMsgAsync(initPipeData).Result;
                        break;
                    }

                    this.LogInfo($"Retry [{++retry}]");
                }
                while (retry < 10);

                // retry reaches 10 only when every probe failed, because a successful send breaks
                // out while retry is still below 10.
                if (retry >= 10)
                {
                    SetCommonDialogMessage(800, "OMEN OC Background Service not working!!!");
                    OCCLoadGifVisible = false;
                }
            });
            return true;
        }

        public override bool SubViewVisible
        {
            get => base.SubViewVisible;
            set
            {
                // The early return stops repeated sets of the same value from publishing duplicate
                // start or stop events.
                if (_subViewVisible == value)
                {
                    return;
                }

                SetProperty(ref _subViewVisible, value);
                // Subview UI enable , then start monitor CPU
                if (value)
                {
                    // CPUMonitorViewModel handles these events once its InitializeVM has
                    // subscribed MonitorStateChangeHandler.
                    OmenPubSubEventBase<OMENOverclockingEvents<CPUMonitorState>, CPUMonitorState>.Instance.Publish(CPUMonitorState.START_MONITOR_CPU);
                }
                else
                {
                    OmenPubSubEventBase<OMENOverclockingEvents<CPUMonitorState>, CPUMonitorState>.Instance.Publish(CPUMonitorState.STOP_MONITOR_CPU);
                }
            }
        }

        // 接收來自BG傳來的 OC init 初始化狀態值
        private void OnCPUIntelServerRecive(object msgRev)
        {
            // The cast throws if the pipe hands over anything other than a PerseusRevMsg.
            var rev = (PerseusRevMsg)msgRev;
            switch (rev.FuncType)
            {
                // FuncType 1 and 2 are ignored. Any other value is read as carrying an
                // XTUPlatformSupport status in SendParameter.
                case 1:
                case 2:
                    break;
                default:
                    // BG 送出來的值
                    var xtuStatus = (XTUPlatformSupport)rev.SendParameter;

                    switch (xtuStatus)
                    {
                        case XTUPlatformSupport.OutOfSupport:
                        case (XTUPlatformSupport.SupportWithError):
                            SetCommonDialogMessage(800, Resources.Text_MSR_OC_Check.Replace(";", "\n"));
                            break;
                        default:
                            // The child view models are initialized only when the model's own
                            // support check returns exactly the status the background reported.
                            var platformSupported = _cpuIntelModel.GetIntelOCSupport();
                            if (xtuStatus == platformSupported)
                            {
                                // BG 和 UI 一致, 對ui做init動作
                                CPUTuningVM.InitializeVM();
                                CPUMonitorVM.InitializeVM();
                            }
                            else
                            {
                                // 不一致則 odm 設定為不支援
                                SetCommonDialogMessage(800, Resources.Text_MSR_OC_Check.Replace(";", "\n"));
                            }

                            this.LogInfo($"OC UI init [{platformSupported}]");
                            break;
                    }

                    this.LogInfo($"OC Bg init [{xtuStatus}]");
                    // Reached on every status path, so the loading indicator is cleared whether
                    // the page initialized or showed a warning.
                    OCCLoadGifVisible = false;
                    break;
            }
        }

        /// <summary>
        /// Uses a blocking Invoke on the UI dispatcher so it can be called from pipe and worker
        /// threads. msgWidth caps the text border width, for example 600 for the driver message and
        /// 800 for the others.
        /// </summary>
        private void SetCommonDialogMessage(int msgWidth, string msgs)
        {
            // Dialog init
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                CommonDialogVM.DialogContent.MenuName = msgs;
                CommonDialogVM.HeaderItem.MenuChecked = false;

                // Dialog show
                CommonDialogVM.DialogContent.MenuVisibility = true;
                CommonDialogVM.TextBorderMaxWidth = msgWidth;
                OCCLoadGifVisible = false;
            });
        }

        private CommonConfirmDialogViewModel GetCommonDialogVM()
        {
            // HeaderItem uses a nested initializer without new. That sets properties on the header
            // object the constructor already created, and the cast below depends on that object
            // being a CommonConfirmDialogHeaderViewModel.
            var commonDialogVM = new CommonConfirmDialogViewModel
            {
                DialogContent = new Core.UI.Common.Models.MenuItem
                {
                    MenuName = "Default Content",
                },
                ButtonCollection = null,
                HeaderItem =
                {
                    MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/2023-Icons/2023-Warrning.png",
                    MenuName = Core.UI.Common.Properties.Resources.Text_Warning_Capital,
                },
            };
            (commonDialogVM.HeaderItem as CommonConfirmDialogHeaderViewModel).HeaderBackgroundType = Core.UI.Common.Enums.HeaderBackgroundTypes.Warning;
            // The default width of 400 applies until SetCommonDialogMessage overrides it.
            commonDialogVM.TextBorderMaxWidth = 400;
            return commonDialogVM;
        }

#pragma warning restore CS1591 // add summaries to the exposed 'protected' and 'protected internal' members
    }
}

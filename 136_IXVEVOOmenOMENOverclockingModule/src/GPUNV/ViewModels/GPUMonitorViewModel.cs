/*
 * Feeds four GPU line charts (temperature, power, speed, voltage) from performance samples that
 * arrive over a named pipe. InitializeVM configures the charts once, marks the instance as active,
 * builds a per-session pipe name, subscribes to GPU monitor state events and asks DataUpdateCheck
 * to report readiness. A START state creates one static pipe server on first use and registers it
 * for GPU detail samples, and STOP unregisters it. Each received message is deserialized on the UI
 * dispatcher, and its first data dictionary is added to the active instance's charts. The pipe
 * name, the server and the last sample are static, so all instances share them.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.OMENOverclockingModule.Commons.Enums;
using IXVEVO.Omen.OMENOverclockingModule.Commons.Events;
using IXVEVO.Omen.OMENOverclockingModule.Commons.ViewModels;
using IXVEVO.Omen.OMENOverclockingModule.Models;
using IXVEVO.Omen.OMENOverclockingModule.Properties;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Enums;
using Newtonsoft.Json;

namespace IXVEVO.Omen.OMENOverclockingModule.GPUNV.ViewModels
{
    /// <summary>
    /// GPU monitor view Model.
    /// </summary>
    public class GPUMonitorViewModel : BindableBase
    {
        private SimpleLineChartViewModel _temperatureVM;
        private SimpleLineChartViewModel _powerVM;
        private SimpleLineChartViewModel _speedVM;
        private SimpleLineChartViewModel _voltageVM;
        /// <summary>
        /// Stays empty until InitializeVM builds it; it is assigned before the event subscription,
        /// so MonitorStateChangeHandler always sees the built name.
        /// </summary>
        private static string _pipeServer_Monitor_GPU = string.Empty;
        private TooltipControlViewModel _gpuTooltipVM=null;
        
        /// <summary>
        /// Created on the first START and never replaced, so its receive callback stays bound to
        /// the instance that created it; _activeInstance redirects updates to the latest
        /// initialized instance.
        /// </summary>
        private static PipeServerV3 _pipeServer_GPU_PerformanceMonitor = null;

        /// <summary>
        /// Most recently initialized instance; samples from the shared pipe server update its charts.
        /// </summary>
        private static GPUMonitorViewModel _activeInstance = null;

        /// <summary>
        /// TemperatureVM property.
        /// </summary>
        public SimpleLineChartViewModel TemperatureVM
        {
            get
            {
                return _temperatureVM;
            }
            set
            {
                SetProperty(ref _temperatureVM, value);
            }
        }
        /// <summary>
        /// PowerVM property.
        /// </summary>
        public SimpleLineChartViewModel PowerVM
        {
            get
            {
                return _powerVM;
            }
            set
            {
                SetProperty(ref _powerVM, value);
            }
        }
        /// <summary>
        /// SpeedVM property.
        /// </summary>
        public SimpleLineChartViewModel SpeedVM
        {
            get
            {
                return _speedVM;
            }
            set
            {
                SetProperty(ref _speedVM, value);
            }
        }
        /// <summary>
        /// VoltageVM property.
        /// </summary>
        public SimpleLineChartViewModel VoltageVM
        {
            get
            {
                return _voltageVM;
            }
            set
            {
                SetProperty(ref _voltageVM, value);
            }
        }
        /// <summary>
        /// GPU Tooltip
        /// </summary>
        public TooltipControlViewModel GPUTooltipVM
        {
            get => _gpuTooltipVM;
            set => SetProperty(ref _gpuTooltipVM, value);
        }


        /// <summary>
        /// Passed to DataUpdateCheck.CheckIsReady in InitializeVM.
        /// </summary>
        public bool UnitTestFlag = false;
        /// <summary>
        /// Set at the end of InitializeVM so repeat calls return early without reconfiguring the
        /// charts or subscribing again.
        /// </summary>
        public bool Initialized = false;

        /// <summary>
        /// Initialize View Model.
        /// </summary>
        /// <returns></returns>
        public bool InitializeVM()
        {
            LoggingExtensions.LogInfo(this, $"[OMEN OC] GPUMonitorViewModel InitializeVM {Initialized}");
            if (Initialized)
                return true;

            GPUTooltipVM = new TooltipControlViewModel(
                   "GPU tooltip description", PopMsgType.Normal);

            TemperatureVM.MenuName = Properties.Resources.Text_LineChartTitle_Temperature;
            TemperatureVM.SetBoundary(0, 150, 0);
            TemperatureVM.SetScaleValue(60, 100);
            TemperatureVM.SetDataFormat(1, 0, "°C");
            // The 'as' cast yields null if the resource is missing or is not a SolidColorBrush.
            TemperatureVM.Singlebrush =
                Application.Current.Resources["OMENOC_LineChartBrush1"] as SolidColorBrush;

            PowerVM.MenuName = Properties.Resources.Text_LineChartTitle_Power;
            PowerVM.SetBoundary(0, 20, 0);
            PowerVM.SetScaleValue(60, 100);
            PowerVM.SetDataFormat(1, 2, "W");
            PowerVM.Singlebrush =
                Application.Current.Resources["OMENOC_LineChartBrush2"] as SolidColorBrush;

            SpeedVM.MenuName = Properties.Resources.Text_LineChartTitle_Speed;
            SpeedVM.SetBoundary(0, 250, 0);
            SpeedVM.SetScaleValue(60, 100);
            SpeedVM.SetDataFormat(1000, 2, "GHz");
            SpeedVM.Singlebrush =
                Application.Current.Resources["OMENOC_LineChartBrush3"] as SolidColorBrush;

            VoltageVM.MenuName = Properties.Resources.Text_LineChartTitle_Voltage;
            VoltageVM.SetBoundary(0, 200, 0);
            VoltageVM.SetScaleValue(60, 100);
            VoltageVM.SetDataFormat(100, 3, "v");
            VoltageVM.Singlebrush =
                Application.Current.Resources["OMENOC_LineChartBrush4"] as SolidColorBrush;

            TemperatureVM.AlwaysShowLastData();
            PowerVM.AlwaysShowLastData();
            SpeedVM.AlwaysShowLastData();
            VoltageVM.AlwaysShowLastData();
            
            Initialized = true;
            // From here on, samples from the shared pipe server update this instance's charts,
            // even if another instance created the server.
            _activeInstance = this;

            // Appending the process's session id gives each Windows session a distinct pipe name.
            _pipeServer_Monitor_GPU = $"IXVEVO.Omen.OMENOverclockingModule.CPUIntel.GPUMonitorViewModel{Process.GetCurrentProcess().SessionId}";
            LoggingExtensions.LogInfo(this, $"[OMEN OC] GPUMonitorViewModel InitializeVM GPU monitor string == {_pipeServer_Monitor_GPU}");
            OmenPubSubEventBase<OMENOverclockingEvents<GPUMonitorState>, GPUMonitorState>.Instance.Subscribe(MonitorStateChangeHandler);
            // The loading indicator stays visible until the readiness check reports true.
            ShowLoadingGif = !DataUpdateCheck.Instance.IsReady;
            DataUpdateCheck.Instance.CheckIsReady(SystemVitalReadyCallback, UnitTestFlag);

            LoggingExtensions.LogInfo(this, $"[OMEN OC] GPUMonitorViewModel InitializeVM {Initialized}");
            return true;
        }

        /// <summary>
        /// Runs synchronously on the UI thread through Dispatcher.Invoke. When ready, it starts
        /// monitoring and then sleeps 200 ms on the UI thread before hiding the loading indicator.
        /// When not ready, the indicator stays shown.
        /// </summary>
        private void SystemVitalReadyCallback(bool isReady)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (isReady)
                {
                    MonitorStateChangeHandler(GPUMonitorState.START_MONITOR_GPU);
                }
                Thread.Sleep(200);
                ShowLoadingGif = !isReady;
            });
        }



        /// <summary>
        /// Constructor.
        /// </summary>
        public GPUMonitorViewModel()
        {
            // The charts must exist before InitializeVM runs, because it configures them without
            // null checks.
            TemperatureVM = new SimpleLineChartViewModel();
            PowerVM = new SimpleLineChartViewModel();
            SpeedVM = new SimpleLineChartViewModel();
            VoltageVM = new SimpleLineChartViewModel();
        }

        /// <summary>
        /// Ignores every state while DataUpdateCheck is not ready. START creates and starts the
        /// server only if it is still null. It then waits 200 ms and registers for GPU_DETAIL with
        /// the value 1000, and this wait and registration repeat on each START. STOP unregisters
        /// with the same name and type. When called from SystemVitalReadyCallback, the sleep blocks
        /// the UI thread.
        /// </summary>
        private void MonitorStateChangeHandler(GPUMonitorState state)
        {
            LoggingExtensions.LogInfo(this, $"[OMEN OC] GPUMonitorViewModel MonitorStateChangeHandler {state.ToString()}");
            LoggingExtensions.LogInfo(this, $"[OMEN OC] GPUMonitorViewModel MonitorStateChangeHandler DataUpdateCheck.Instance.IsReady {DataUpdateCheck.Instance.IsReady}");
            if (!DataUpdateCheck.Instance.IsReady) return;
            if (state == GPUMonitorState.START_MONITOR_GPU)
            {
                if (_pipeServer_GPU_PerformanceMonitor == null)
                {
                    _pipeServer_GPU_PerformanceMonitor = new PipeServerV3(_pipeServer_Monitor_GPU, ReceiveMsg_PerformanceMonitor_Adv, false, null);
                    _pipeServer_GPU_PerformanceMonitor.StartServer();
                }   
                Thread.Sleep(200);
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, _pipeServer_Monitor_GPU, PerformanceMonitorRegisterType.GPU_DETAIL, 1000);
            }
            else if (state == GPUMonitorState.STOP_MONITOR_GPU)
            {
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServer_Monitor_GPU, PerformanceMonitorRegisterType.GPU_DETAIL, 1000);
            }
        }

        /// <summary>
        /// Static and overwritten by each GPU_DETAIL message, so it holds only the latest
        /// deserialized sample.
        /// </summary>
        private static PerformanceMonitorData_Detail _gpu_Perf_Data;
        /// <summary>
        /// Messages whose FuncType is not GPU_DETAIL are dropped. Deserialization and the chart
        /// update are queued with BeginInvoke, so the pipe callback returns without waiting for
        /// them. Only the first dictionary in Data is used, and an empty Data gives UpdateData a
        /// null dictionary.
        /// </summary>
        private void ReceiveMsg_PerformanceMonitor_Adv(object obj)
        {          
            var message = ((PerseusRevMsg)obj);

            if (message.FuncType == (int)PerformanceMonitorRegisterType.GPU_DETAIL)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    _gpu_Perf_Data = JsonConvert.DeserializeObject<PerformanceMonitorData_Detail>(message.SendParameter as string);
                    Dictionary<string, double> _detailControls =
                       _gpu_Perf_Data.Data.ToList().FirstOrDefault();
                    (_activeInstance ?? this).UpdateData(_detailControls);
                }));

            }
        }

        /// <summary>
        /// Adds one point per chart, in the order temperature, speed, power, voltage. If a
        /// converter or AddData throws, the remaining charts miss that sample and the exception is
        /// logged.
        /// </summary>
        private void UpdateData(Dictionary<string, double> data)
        {
            try
            {
                TemperatureVM.AddData(SystemVitalDataConverter.GetGPUTemperature(data));
                SpeedVM.AddData(SystemVitalDataConverter.GetGPUSpeed(data));
                PowerVM.AddData(SystemVitalDataConverter.GetGPUPower(data));
                VoltageVM.AddData(SystemVitalDataConverter.GetGPUVoltage(data));
            }
            catch (Exception e)
            {
                LoggingExtensions.LogException(this, e, "", "UpdateData");
            }
        }

        private bool _showLoadingGif;

        /// <summary>
        /// Bound by the view to show or hide the loading animation; SystemVitalReadyCallback and
        /// InitializeVM set it.
        /// </summary>
        public bool ShowLoadingGif
        {
            get => _showLoadingGif;
            set => SetProperty(ref _showLoadingGif, value);
        }
    }
}

/*
 * Drives the CPU monitoring charts and the benchmark panel of the Intel overclocking page. The
 * constructor only creates the chart and benchmark view models. InitializeVM, which runs once per
 * instance, configures the four charts, subscribes to start and stop monitoring events, and waits
 * on DataUpdateCheck before monitoring begins. Starting monitoring opens a static pipe server,
 * registers it for CPU detail samples, and runs a worker that reads voltage from the model every
 * second; samples from the pipe feed temperature, speed and power. Benchmarks run on a second
 * worker that starts the model's benchmark and polls its progress each second until it reaches 100
 * or is cancelled.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.OMENOverclockingModule.CPUIntel.Models;
using IXVEVO.Omen.OMENOverclockingModule.Properties;
using IXVEVO.Omen.OMENOverclockingModule.Commons.ViewModels;
using IXVEVO.Omen.ReleaseNotes.Prism;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Ioc;
using System.Threading.Tasks;
using System.Threading;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.OMENOverclockingModule.Models;
using Newtonsoft.Json.Linq;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.OMENOverclockingModule.Commons.Events;
using IXVEVO.Omen.OMENOverclockingModule.Commons.Enums;

namespace IXVEVO.Omen.OMENOverclockingModule.CPUIntel.ViewModels
{
    public class CPUMonitorViewModel : BindableBase
    {
        /// <summary>
        /// Built in InitializeVM. It is static, so every instance registers and unregisters the
        /// same name.
        /// </summary>
        private static string _pipeServer_Monitor_CPU = string.Empty;
        /// <summary>
        /// Created on the first START_MONITOR_CPU handled by any instance and then shared; stop
        /// events unregister the name but leave this server open.
        /// </summary>
        private static PipeServerV3 _pipeServer_CPU_PerformanceMonitor = null;

        /// <summary>
        /// Most recently initialized instance; samples from the shared pipe server update its charts.
        /// </summary>
        private static CPUMonitorViewModel _activeInstance = null;

        /// <summary>
        /// Overwritten with each deserialized sample on the UI thread.
        /// </summary>
        private static PerformanceMonitorData_Detail _cpu_Perf_Data;

        public string OCTitle { get; set; }
        private BenchmarkViewModel _benchmarkScoreVM;
        public BenchmarkViewModel BenchmarkScoreVM
        {
            get => _benchmarkScoreVM;
            set => SetProperty(ref _benchmarkScoreVM, value);
        }

        private bool _benchmarkrunning;
        public bool BenchmarkRunning
        {
            get => _benchmarkrunning;
            set => SetProperty(ref _benchmarkrunning, value);
        }

        private SimpleLineChartViewModel _temperatureVM;
        public SimpleLineChartViewModel TemperatureVM
        {
            get => _temperatureVM;
            set => SetProperty(ref _temperatureVM, value);
        }

        private SimpleLineChartViewModel _powerVM;
        public SimpleLineChartViewModel PowerVM
        {
            get => _powerVM;
            set => SetProperty(ref _powerVM, value);
        }

        private SimpleLineChartViewModel _speedVM;
        public SimpleLineChartViewModel SpeedVM
        {
            get => _speedVM;
            set => SetProperty(ref _speedVM, value);
        }


        private SimpleLineChartViewModel _voltageVM;
        public SimpleLineChartViewModel VoltageVM
        {
            get => _voltageVM;
            set => SetProperty(ref _voltageVM, value);
        }

        private bool _showLoadingGif;
        public bool ShowLoadingGif
        {
            get => _showLoadingGif;
            set => SetProperty(ref _showLoadingGif, value);
        }

        private ICPUIntelModel _cpuIntelModel;

        private TooltipControlViewModel _cpuTooltipVM;
        public TooltipControlViewModel CPUTooltipVM
        {
            get => _cpuTooltipVM;
            set => SetProperty(ref _cpuTooltipVM, value);
        }

        /// <summary>
        /// Voltage polling worker; MonitorStateChangeHandler starts and cancels it.
        /// </summary>
        private BackgroundWorker _cpuVoltworker;

        /// <summary>
        /// Forwarded to DataUpdateCheck.CheckIsReady in InitializeVM.
        /// </summary>
        public bool UnitTestFlag = false;

        /// <summary>
        /// Guards InitializeVM, so subscriptions and workers are created only once per instance.
        /// </summary>
        public bool Initialized = false;

        /// <summary>
        /// Benchmark worker, created in InitializeBenchmarkWorker; RunBenchMarkClick needs
        /// InitializeVM to have run first.
        /// </summary>
        private BackgroundWorker _worker;

        /// <summary>
        /// Must follow the constructor, which creates the chart objects set up here. Later calls
        /// return true at once.
        /// </summary>
        public bool InitializeVM()
        {
            this.LogInfo($"[OMEN OC] CPUMonitorViewModel InitializeVM {Initialized}");
            if (Initialized)
                return true;
            CPUTooltipVM = new TooltipControlViewModel(
                "CPU tooltip description",
                PopMsgType.General,
                null, "", "", "");

            TemperatureVM.MenuName = Resources.Text_LineChartTitle_Temperature;
            TemperatureVM.SetBoundary(0, 150, 0);
            TemperatureVM.SetScaleValue(60, 100);
            TemperatureVM.SetDataFormat(1, 0, "°C");
            TemperatureVM.Singlebrush = Application.Current.Resources["OMENOC_LineChartBrush1"] as SolidColorBrush;


            PowerVM.MenuName = Resources.Text_LineChartTitle_Power;
            PowerVM.SetBoundary(0, 20, 0);
            PowerVM.SetScaleValue(60, 100);
            PowerVM.SetDataFormat(1, 0, "W");
            PowerVM.Singlebrush = Application.Current.Resources["OMENOC_LineChartBrush2"] as SolidColorBrush;

            SpeedVM.MenuName = Resources.Text_LineChartTitle_Speed;
            SpeedVM.SetBoundary(0, 10000, 0);
            SpeedVM.SetScaleValue(60, 100);
            SpeedVM.SetDataFormat(1000, 2, "GHz");
            SpeedVM.Singlebrush = Application.Current.Resources["OMENOC_LineChartBrush3"] as SolidColorBrush;

            VoltageVM.MenuName = Resources.Text_LineChartTitle_Voltage;
            VoltageVM.SetBoundary(0, 2, 0);
            VoltageVM.SetScaleValue(60, 100);
            VoltageVM.SetDataFormat(1, 3, "v");
            VoltageVM.Singlebrush = Application.Current.Resources["OMENOC_LineChartBrush4"] as SolidColorBrush;

            TemperatureVM.AlwaysShowLastData();
            PowerVM.AlwaysShowLastData();
            SpeedVM.AlwaysShowLastData();
            VoltageVM.AlwaysShowLastData();

            BenchmarkScoreVM.SetBoundary(4000, 13000);
            BenchmarkScoreVM.UpdateChart();

            Initialized = true;
            // Pipe samples update this instance's charts, even when the shared server's handler
            // belongs to an earlier instance.
            _activeInstance = this;

            //
            // Start monitor CPU perfromance here.
            //
            _pipeServer_Monitor_CPU = "IXVEVO.Omen.OMENOverclockingModule.CPUIntel.CPUMonitorViewModel" + Process.GetCurrentProcess().SessionId;
            this.LogInfo("[OMEN OC] CPUMonitorViewModel InitializeVM CPU monitor string == " + _pipeServer_Monitor_CPU);
            // Events come from the main control's SubViewVisible setter and from
            // SystemVitalReadyCallback.
            OmenPubSubEventBase<OMENOverclockingEvents<CPUMonitorState>, CPUMonitorState>.Instance.Subscribe(MonitorStateChangeHandler);
            _cpuVoltworker = new BackgroundWorker();
            _cpuVoltworker.WorkerSupportsCancellation = true;
            _cpuVoltworker.DoWork += CpuVoltworker_DoWork;
            InitBenchmarkWorker();

            // The loading indicator shows until SystemVitalReadyCallback reports readiness.
            ShowLoadingGif = !DataUpdateCheck.Instance.IsReady;
            DataUpdateCheck.Instance.CheckIsReady(SystemVitalReadyCallback, UnitTestFlag);
            this.LogInfo($"[OMEN OC] CPUMonitorViewModel InitializeVM {Initialized}");
            return true;
        }

        private void CpuVoltworker_DoWork(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            // The loop sleeps first and then checks for cancellation, so a stop takes effect
            // within about a second. Each pass posts one voltage point with BeginInvoke and does
            // not wait for it.
            while (true)
            {
                Thread.Sleep(1000);
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }

                var msrInfo = _cpuIntelModel.GetMSRAvgInfo();

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    VoltageVM.AddData(new SimpleLineChartData { IntValue = msrInfo.VoltageValue });
                }));
            }
        }

        /// <summary>
        /// Runs entirely on the UI dispatcher. When the data is ready it starts monitoring
        /// directly, covering START events that were dropped earlier because DataUpdateCheck was
        /// not yet ready.
        /// </summary>
        private void SystemVitalReadyCallback(bool isReady)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (isReady)
                {
                    MonitorStateChangeHandler(CPUMonitorState.START_MONITOR_CPU);
                }

                Thread.Sleep(200);
                ShowLoadingGif = !isReady;
            });
        }

        /// <summary>
        /// Creates the charts but does not configure them or start any monitoring; InitializeVM
        /// does that.
        /// </summary>
        public CPUMonitorViewModel(ICPUIntelModel cpuIntelModel)
        {
            _cpuIntelModel = cpuIntelModel;
            OCTitle = Resources.Text_CPU + " " + Resources.Text_Overclocking;

            BenchmarkScoreVM = new BenchmarkViewModel();
            BenchmarkScoreVM.RunBenchMarkCommand = new DelegateCommand<object>(RunBenchMarkClick);
            BenchmarkScoreVM.CancelBenchMarkCommand = new DelegateCommand<object>(CancelBenchMarkClick);

            GetActionButtonWidth();

            TemperatureVM = new SimpleLineChartViewModel();
            PowerVM = new SimpleLineChartViewModel();
            SpeedVM = new SimpleLineChartViewModel();
            VoltageVM = new SimpleLineChartViewModel();
        }

        ///<summary>
        /// According to MTI length to calculate the button width for different language.
        ///</summary>
        private void GetActionButtonWidth()
        {
            // Widens the buttons by five units per character of the longer label. For example, a
            // 14-character label adds 70 to the existing ButtonWidth.
            var MilestoneLength = Resources.Text_Run_benchmark.Length;
            var ProcessorLength = Resources.Text_Cancel_Benchmark.Length;
            int magnificationWidth = Math.Max(MilestoneLength, ProcessorLength) * 5;
            // Adds to the current width, so each call widens the buttons again; only the
            // constructor calls this.
            BenchmarkScoreVM.ButtonWidth += magnificationWidth;
        }

        private void InitBenchmarkWorker()
        {
            _worker = new BackgroundWorker();
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += BenchMarkProgressUpdate;
            _worker.RunWorkerCompleted += BenchmarkCompleted;

            this.LogInfo("[OMEN OC] CPUMonitorViewModel worker initialized");
        }

        private void RunBenchMarkClick(object obj)
        {
            this.LogInfo("[OMEN OC] CPUMonitorViewModel RunBenchMarkClick");
            // Progress is reset even when a run is already busy and the click is otherwise
            // ignored.
            BenchmarkScoreVM.Progress = 0;
            if (!_worker.IsBusy)
            {
                BenchmarkRunning = true;
                _worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs for both cancelled and finished runs, so StopRunBenchMark is always called. A
        /// result is read only when the run was not cancelled, which includes a polling loop that
        /// ended on an exception.
        /// </summary>
        private void BenchmarkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.LogInfo("[OMEN OC] CPUMonitorViewModel BenchmarkCompleted cancel ?? " + e.Cancelled.ToString());
            BenchmarkRunning = false;

            _cpuIntelModel.StopRunBenchMark();
            if (e.Cancelled)
            {
                return;
            }
            BenchmarkResult data = _cpuIntelModel.GetBenchMarkResult();
            BenchmarkScoreVM.AddBenchmarkData(data);
        }

        private void CancelBenchMarkClick(object obj)
        {
            this.LogInfo("[OMEN OC] CPUMonitorViewModel CancelBenchMarkClick");
            // Cleared at once, before the worker has actually observed the cancellation.
            BenchmarkRunning = false;
            try
            {
                if (_worker != null && _worker.IsBusy == true)
                {
                    _worker?.CancelAsync();
                }
            }
            catch (Exception e)
            {
                this.LogException(e, $"[OMEN OC] CPUMonitorViewModel DisposeWorker");
            }
        }

        /// <summary>
        /// Polling benchmark progress.
        /// </summary>
        ///
        private void BenchMarkProgressUpdate(object sender, DoWorkEventArgs e)
        {
            // The benchmark starts on the worker thread. Cancellation is checked before each
            // one-second sleep, so one more poll can happen after CancelAsync.
            int progress = 0;
            _cpuIntelModel.StartRunBenchMark();
            do
            {
                if (_worker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }
                Thread.Sleep(1000);
                try
                {
                    // Progress is written from the worker thread. An exception ends polling, but
                    // DoWork still returns normally, so BenchmarkCompleted treats it as a finished
                    // run.
                    progress = Convert.ToInt32(_cpuIntelModel.PollingBenchMarkProgress());
                    BenchmarkScoreVM.Progress = progress;
                }
                catch (Exception ex)
                {
                    this.LogException(ex, $"[OMEN OC] BenchmarkViewModel BenchMarkProgressUpdate");
                    break;
                }
            } while (progress < 100 && progress < 100);
            this.LogInfo("[OMEN OC] BenchmarkViewModel BenchMarkProgressUpdate end polling " + progress.ToString());
        }

        #region Dummy Data

        /// <summary>
        /// Both start and stop are ignored until DataUpdateCheck reports ready.
        /// </summary>
        private void MonitorStateChangeHandler(CPUMonitorState state)
        {
            this.LogInfo($"[OMEN OC] CPUMonitorViewModel MonitorStateChangeHandler {state.ToString()} DataUpdateCheck.Instance.IsReady {DataUpdateCheck.Instance.IsReady}");
            if (DataUpdateCheck.Instance.IsReady is false)
            {
                return;
            }

            if (state == CPUMonitorState.START_MONITOR_CPU)
            {
                if (_pipeServer_CPU_PerformanceMonitor == null)
                {
                    _pipeServer_CPU_PerformanceMonitor = new PipeServerV3(_pipeServer_Monitor_CPU, ReceiveMsg_PerformanceMonitor_Adv, false);
                    _pipeServer_CPU_PerformanceMonitor.StartServer();
                }

                // Registers the pipe name for CPU_DETAIL samples every 1000 ms, after a 200 ms
                // pause following the server check.
                Thread.Sleep(200);
                Core.Common.Utilities.PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                    true,
                    _pipeServer_Monitor_CPU,
                    Core.Common.Enums.PerformanceMonitorRegisterType.CPU_DETAIL,
                    1000);

                // If a stopped voltage worker is still finishing its one-second sleep, IsBusy
                // stays true. The start is retried every 100 ms, and after 21 failed checks (about
                // 2.1 s) it gives up without starting the worker.
                Task.Run(() =>
                {
                    int retry = 0;
                    while (true)
                    {
                        if (!_cpuVoltworker.IsBusy)
                        {
                            _cpuVoltworker.RunWorkerAsync();
                            break;
                        }

                        retry++;
                        Thread.Sleep(100);
                        if (retry > 20)
                        {
                            break;
                        }

                        this.LogInfo($"Monitor retry [{retry}]");
                    }
                });
            }
            else if (state == CPUMonitorState.STOP_MONITOR_CPU)
            {
                if (_cpuVoltworker.IsBusy)
                {
                    _cpuVoltworker.CancelAsync();
                }
                // Only the registration is removed; the static pipe server keeps running and is
                // reused by the next start.
                Core.Common.Utilities.PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                    false,
                    _pipeServer_Monitor_CPU,
                    Core.Common.Enums.PerformanceMonitorRegisterType.CPU_DETAIL,
                    1000);
            }
        }

        /// <summary>
        /// Messages whose FuncType is not CPU_DETAIL are ignored. Deserialization and the chart
        /// update both run later on the UI dispatcher.
        /// </summary>
        private void ReceiveMsg_PerformanceMonitor_Adv(object obj)
        {
            var message = (PerseusRevMsg)obj;

            if (message.FuncType == (int)Core.Common.Enums.PerformanceMonitorRegisterType.CPU_DETAIL)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    _cpu_Perf_Data = (PerformanceMonitorData_Detail)Newtonsoft.Json.JsonConvert.DeserializeObject(message.SendParameter as string, typeof(PerformanceMonitorData_Detail));
                    // Only the first dictionary in Data is used, and it is null when Data is
                    // empty.
                    var _cpu_perf_data = _cpu_Perf_Data.Data.ToList().FirstOrDefault();
                    (_activeInstance ?? this).UpdateData(_cpu_perf_data);
                }));
            }
        }

        /// <summary>
        /// Only temperature, speed and power come from pipe samples; voltage comes from the worker.
        /// Exceptions are logged so one bad sample does not stop later updates.
        /// </summary>
        private void UpdateData(Dictionary<string, double> data)
        {
            try
            {
                TemperatureVM.AddData(SystemVitalDataConverter.GetCPUTemperature(data));
                SpeedVM.AddData(SystemVitalDataConverter.GetCPUSpeed(data));
                PowerVM.AddData(SystemVitalDataConverter.GetCPUPower(data));
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
        }

        /// <summary>
        /// Adds one point at the chart's lower boundary. The boundaries are parsed through their
        /// string form, so a non-integer boundary makes int.Parse throw.
        /// </summary>
        private void AddTestDataToVM(SimpleLineChartViewModel target)
        {
            int MinValue = int.Parse(target.BoundaryMinValue.ToString());
            int MaxValue = int.Parse(target.BoundaryMaxValue.ToString());
            SimpleLineChartData simpleLineChartData = new SimpleLineChartData()
            {
                IntValue = MinValue
            };
            target.AddData(simpleLineChartData);
        }

        #endregion
    }
}

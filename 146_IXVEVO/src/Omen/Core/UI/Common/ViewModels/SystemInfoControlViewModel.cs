/*
 * Shows CPU temperature, GPU temperature and CPU utilization as three bound items fed by
 * performance-monitor messages. StartMonitor registers ReceiveMsg_PerformanceMonitor under a
 * per-session id and StopMonitor removes it. Each message updates static CPU or GPU data shared by
 * every instance. A one-second timer only raises a flag, and the next message that finds the flag
 * set refreshes the items on the UI thread. This limits item updates to about once per second
 * however often messages arrive.
 */
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using Newtonsoft.Json;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.Enums;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class SystemInfoControlViewModel : BindableBase
    {
        /// <summary>
        /// Callback key: the constructor's name plus the current process session id, so one name
        /// used in different sessions gives different keys.
        /// </summary>
        private string _performanceMonitorId;
        /// <summary>
        /// Static, so every instance reads the same latest GPU and CPU data, and a new instance
        /// starts with values left by earlier messages.
        /// </summary>
        private static PerformanceMonitorData_Simple _gpu_Perf_Data;
        private static PerformanceMonitorData_Simple _cpu_Perf_Data;
        private SysInfoItem _cpuTempInfo;
        private SysInfoItem _gpuTempInfo;
        private SysInfoItem _cpuUtilInfo;
        /// <summary>
        /// Starts true so the first received message refreshes the items at once.
        /// </summary>
        private bool _needUpdate = true;
        System.Timers.Timer _sysInfoTimer;

        private ObservableCollection<SysInfoItem> _sysInfoCollection;
        public ObservableCollection<SysInfoItem> SysInfoCollection
        {
            get { return _sysInfoCollection; }
            set { SetProperty(ref _sysInfoCollection, value); }
        }

        public SystemInfoControlViewModel(string name)
        {
            this._performanceMonitorId = name + Process.GetCurrentProcess().SessionId.ToString();
            SysInfoCollection = GetSysInfoCollection();
            // The items are filled from the static data right away, before any monitoring starts.
            SysInfoUpdate();
            CreateTimer();
        }

        public void StartMonitor() 
        {
            SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(_performanceMonitorId, ReceiveMsg_PerformanceMonitor);
        }

        public void StopMonitor() 
        { 
            SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(_performanceMonitorId); 
        }

        private void CreateTimer()
        {
            _sysInfoTimer = new System.Timers.Timer();
            _sysInfoTimer.AutoReset = true;
            _sysInfoTimer.Interval = System.TimeSpan.FromSeconds(1).TotalMilliseconds;
            // The Elapsed handler runs on a thread-pool thread and only sets the flag; the UI work
            // happens in ReceiveMsg_PerformanceMonitor.
            _sysInfoTimer.Elapsed += new System.Timers.ElapsedEventHandler((sender, e) => { _needUpdate = true; });
            _sysInfoTimer.Start();
        }

        private ObservableCollection<SysInfoItem> GetSysInfoCollection()
        {
            _cpuTempInfo = CreateSysInfoItem(Properties.Resources.Text_CPU_Temperature, "CpuTemperature");
            _gpuTempInfo = CreateSysInfoItem(Properties.Resources.Text_GPU_Temperature, "GpuTemperature");
            _cpuUtilInfo = CreateSysInfoItem(Properties.Resources.Text_CPU_Utilization, "CpuUtilization");

            return new ObservableCollection<SysInfoItem>
            {
                _cpuTempInfo,
                _gpuTempInfo,
                _cpuUtilInfo
            };
        }

        private void SysInfoUpdate()
        {
            _gpuTempInfo.MenuData = _gpu_Perf_Data.TemperatureString;
            _gpuTempInfo.MenuForeground = GetTemperatureColor(_gpu_Perf_Data.TemperatureState);
            _cpuTempInfo.MenuData = _cpu_Perf_Data.TemperatureString;
            _cpuTempInfo.MenuForeground = GetTemperatureColor(_cpu_Perf_Data.TemperatureState);
            _cpuUtilInfo.MenuData = _cpu_Perf_Data.UsageString;
            // Utilization has no temperature state, so it gets the color for the default state.
            _cpuUtilInfo.MenuForeground = GetTemperatureColor();
        }

        private SysInfoItem CreateSysInfoItem(string name, string automationId)
        {
            return new SysInfoItem()
            {
                MenuName = name,
                MenuForeground = Application.Current.Resources["WhiteColor"] as SolidColorBrush,
                MenuAutomationId = automationId
            };
        }

        /// <summary>
        /// In Windows high-contrast mode the system window text color is used instead of the state
        /// color table, so text follows the user's contrast theme.
        /// </summary>
        private SolidColorBrush GetTemperatureColor(IXVEVO.Omen.Core.Common.Enums.TemperatureState state = default(IXVEVO.Omen.Core.Common.Enums.TemperatureState))
        {
            if (SystemParameters.HighContrast)
            {
                return new SolidColorBrush(SystemColors.WindowTextColor);
            }
            else
            {
                return (SolidColorBrush)IXVEVO.Omen.Core.Common.Utilities.SystemPerformanceHelper.TemeratureColor[state];
            }
        }

        private void ReceiveMsg_PerformanceMonitor(object obj) // CPU/GPU monitor
        {
            PerseusRevMsg perseusRevMsg = (PerseusRevMsg)obj;
            switch (perseusRevMsg.FuncType)
            {
                case (int)PerformanceMonitorHardwareType.GPU:
                    // SendParameter is expected to be a JSON string; it is deserialized and then
                    // copied into the shared static data.
                    var gpuData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(perseusRevMsg.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, gpuData);
                    break;
                case (int)PerformanceMonitorHardwareType.CPU:
                    var cpuData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(perseusRevMsg.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, cpuData);
                    break;
            }
            // Any message, including one of another hardware type, can trigger the refresh once
            // the flag is set. Dispatcher.Invoke blocks this callback until the UI thread has
            // applied the update, and the flag is then cleared.
            if (_needUpdate) 
            { 
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => { SysInfoUpdate(); }));
                _needUpdate = false;
            }
        }

    }
}

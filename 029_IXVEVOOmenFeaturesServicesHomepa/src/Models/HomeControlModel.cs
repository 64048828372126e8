using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.NetworkBoosterModule.Models;
using Microsoft.Win32;
using Newtonsoft.Json;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using static IXVEVO.Omen.Core.Common.OmenHsaConsts;
using RamStatus = IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.RAM.Status;
using RamConst = IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities.Const;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Models
{
    /// <summary>
    /// Data source of the home page vitals: CPU/GPU readings arrive from the performance monitor
    /// (shared subscription of SystemVitalsInfoUtility) and are kept per system type; memory is read
    /// on request; the rest reads the registry, drives and network adapters.
    /// </summary>
    public class HomeControlModel : IHomeControlModel
    {
        private const string SettingsKeyPath = @"SOFTWARE\IXVEVO\OMEN Ally\Settings";
        private const string TemperatureUnitValueName = "TemperatureUnit";

        private readonly object _perfLock = new object();
        private PerformanceMonitorData_Simple _cpuPerfData = new PerformanceMonitorData_Simple();
        private PerformanceMonitorData_Simple _gpuPerfData = new PerformanceMonitorData_Simple();

        private readonly object _netLock = new object();
        private long _lastBytesSent = -1;
        private long _lastBytesReceived = -1;
        private DateTime _lastNetSample;

        public HomeControlModel()
        {
            // One callback per process session, like the other subscribers of the shared monitor.
            SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(nameof(HomeControlModel) + Process.GetCurrentProcess().SessionId, ReceiveMsg_PerformanceMonitor);
        }

        public IMenuItem ModuleHeaderItem { get; } = new MenuItem { MenuName = Properties.Resources.Text_MyPC, MenuAutomationId = HomeControlConst.AutomationID_Mode_BasicButton };

        public string BackgroundImage => string.Empty;

        public IMenuItem SystemPerformanceHeaderItem { get; } = new MenuItem { MenuName = Properties.Resources.Text_MyPC, MenuAutomationId = HomeControlConst.AutomationID_Mode_AdvancedButton };

        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            var message = (PerseusRevMsg)obj;
            if (message.FuncType == (int)PerformanceMonitorRegisterType.GPU_GetStatus)
            {
                SavePerfMonitorData(SystemType.GPU, JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string));
            }
            else if (message.FuncType == (int)PerformanceMonitorRegisterType.CPU_GetStatus)
            {
                SavePerfMonitorData(SystemType.CPU, JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string));
            }
        }

        public void WriteTemperatureUnitReg(TemperatureUnit value)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(SettingsKeyPath))
                {
                    key?.SetValue(TemperatureUnitValueName, value.ToString());
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("WriteTemperatureUnitReg: " + ex.Message);
            }
        }

        public TemperatureUnit ReadTemperatureUnitReg()
        {
            return SystemPerformanceHelper.ReadTemperatureUnitReg();
        }

        /// <summary>
        /// Groups the running processes of the same name: the first (earliest started that can be
        /// read) is the key, the others its list.
        /// </summary>
        public Dictionary<Process, List<Process>> GetParentPID()
        {
            var result = new Dictionary<Process, List<Process>>();
            foreach (var group in Process.GetProcesses().GroupBy(p => p.ProcessName))
            {
                var processes = group.OrderBy(p => { try { return p.StartTime; } catch { return DateTime.MaxValue; } }).ToList();
                result[processes[0]] = processes.Skip(1).ToList();
            }
            return result;
        }

        /// <summary>
        /// "temperature° / percentage%" in the user's unit; a reading below 0 shows the default text.
        /// </summary>
        public string GetMenuDataString(int _tempDegrees, double _gpuPercentage)
        {
            string temperature = _tempDegrees < 0 ? HomeControlConst.TEMP_DEFAULT_VAL : FormatTemperature(_tempDegrees);
            string percentage = _gpuPercentage < 0 ? HomeControlConst.PERCENTAGE_DEFAULT_VAL : Math.Round(_gpuPercentage).ToString(CultureInfo.InvariantCulture) + "%";
            return temperature + " / " + percentage;
        }

        public bool SavePerfMonitorData(SystemType systemType, PerformanceMonitorData_Simple inputData)
        {
            lock (_perfLock)
            {
                if (systemType == SystemType.CPU)
                {
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpuPerfData, inputData);
                }
                else
                {
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpuPerfData, inputData);
                }
            }
            return true;
        }

        /// <summary>
        /// The last reading of the CPU or GPU, with the temperature in the user's unit and coloured
        /// by its state; unread values show the default texts.
        /// </summary>
        public TemperatureUsageData GetPerfMonitorData(SystemType systemType)
        {
            PerformanceMonitorData_Simple data;
            lock (_perfLock)
            {
                data = systemType == SystemType.CPU ? _cpuPerfData : _gpuPerfData;
            }

            int temperature = data.TemperatureInt;
            string temperatureString = temperature < 0 ? HomeControlConst.TEMP_DEFAULT_VAL : FormatTemperature(temperature);
            double percentage = data.UsageInt < 0 ? HomeControlConst.ZeroPercentage : OptimizeProgressBarValue(data.UsageInt);
            string percentageString = data.UsageInt < 0 ? HomeControlConst.PERCENTAGE_DEFAULT_VAL : data.UsageInt.ToString(CultureInfo.InvariantCulture) + "%";
            return new TemperatureUsageData(temperatureString, percentageString, percentage, SystemPerformanceHelper.TemeratureColor[data.TemperatureState], temperature);
        }

        /// <summary>
        /// Used/total memory in GB ("5.2/16GB", or "5/16GB" when rounded) with the load percentage;
        /// the default texts when memory cannot be read.
        /// </summary>
        public RamData GetRamData(bool roundToWholeNumber = false)
        {
            var status = new RamStatus().Update().FirstOrDefault();
            if (status == null)
            {
                return new RamData(HomeControlConst.RAM_DEFAULT_VAL, HomeControlConst.PERCENTAGE_DEFAULT_VAL, HomeControlConst.ZeroPercentage);
            }

            // Status gives MB.
            double usedGB = status[RamConst.RAM_USED] * HomeControlConst.MB / HomeControlConst.GB;
            double totalGB = status[RamConst.RAM_TOTAL] * HomeControlConst.MB / HomeControlConst.GB;
            double usage = Math.Round(status[RamConst.RAM_USAGE]);
            string format = roundToWholeNumber ? "0" : "0.0";
            string dataString = usedGB.ToString(format, CultureInfo.InvariantCulture) + "/" + Math.Round(totalGB).ToString(CultureInfo.InvariantCulture) + "GB";
            return new RamData(dataString, usage.ToString(CultureInfo.InvariantCulture) + "%", usage);
        }

        public TemperatureState GetCpuTemperatureState(string vendorName, int degrees)
        {
            if (degrees <= 0 || vendorName == null)
            {
                return TemperatureState.Unknown;
            }
            var vendor = vendorName.IndexOf("amd", StringComparison.OrdinalIgnoreCase) >= 0 ? CpuVendor.Amd : CpuVendor.Intel;
            int[] threshold = SystemPerformanceHelper.CpuTempThreshold[vendor];
            if (degrees < threshold[0])
            {
                return TemperatureState.Normal;
            }
            return degrees > threshold[1] ? TemperatureState.Overheating : TemperatureState.Warning;
        }

        public TemperatureState GetGpuTemperatureState(string platform, int degrees)
        {
            return SystemPerformanceHelper.GetGpuTemperatureState(platform, degrees);
        }

        public Task<double> GetPercentage(SystemType systemType)
        {
            return SystemPerformanceHelper.GetPercentage(systemType);
        }

        /// <summary>
        /// Memory in use for the given load percentage, in GB with one decimal.
        /// </summary>
        public string GetMemoryUsage(double memoryPercentage)
        {
            var status = new RamStatus().Update().FirstOrDefault();
            if (status == null || memoryPercentage < 0)
            {
                return HomeControlConst.RAM_DEFAULT_VAL;
            }
            double totalGB = status[RamConst.RAM_TOTAL] * HomeControlConst.MB / HomeControlConst.GB;
            return (totalGB * memoryPercentage / HomeControlConst.MaxPercentage).ToString("0.0", CultureInfo.InvariantCulture) + "GB";
        }

        public string GetTotalMemory()
        {
            var status = new RamStatus().Update().FirstOrDefault();
            if (status == null)
            {
                return HomeControlConst.RAM_DEFAULT_VAL;
            }
            return Math.Round(status[RamConst.RAM_TOTAL] * HomeControlConst.MB / HomeControlConst.GB).ToString(CultureInfo.InvariantCulture) + "GB";
        }

        /// <summary>
        /// The fixed drives that are ready.
        /// </summary>
        public Task<DriveInfo[]> GetDiskPercentageAsync()
        {
            return Task.Run(() => DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Fixed && d.IsReady).ToArray());
        }

        /// <summary>
        /// Keeps a bar value within 0 to 100; unread (below 0) and unsupported values show empty.
        /// </summary>
        public float OptimizeProgressBarValue(float originalValue)
        {
            if (originalValue < HomeControlConst.ZeroPercentage || originalValue >= HomeControlConst.UsageNotSupport)
            {
                return HomeControlConst.ZeroPercentage;
            }
            return Math.Min(originalValue, HomeControlConst.MaxPercentage);
        }

        /// <summary>
        /// Bytes per second sent (UPLOAD) and received (DOWNLOAD) over the active adapters since
        /// the previous call; the first call gives 0.
        /// </summary>
        public Dictionary<string, double> GetNetworkSpeed()
        {
            var interfaces = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .ToList();
            long sent = interfaces.Sum(n => n.GetIPStatistics().BytesSent);
            long received = interfaces.Sum(n => n.GetIPStatistics().BytesReceived);
            var now = DateTime.UtcNow;
            double upload = 0;
            double download = 0;
            lock (_netLock)
            {
                double seconds = (now - _lastNetSample).TotalSeconds;
                if (_lastBytesSent >= 0 && seconds > 0)
                {
                    upload = Math.Max(0, sent - _lastBytesSent) / seconds;
                    download = Math.Max(0, received - _lastBytesReceived) / seconds;
                }
                _lastBytesSent = sent;
                _lastBytesReceived = received;
                _lastNetSample = now;
            }
            return new Dictionary<string, double>
            {
                { HomeControlConst.UploadString, upload },
                { HomeControlConst.DownloadString, download }
            };
        }

        public async Task<string> GetNetworkBoosterMode()
        {
            long value = await GetNetworkBoosterModeValue().ConfigureAwait(false);
            return value < 0 ? string.Empty : value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The Network Booster mode stored in the registry, or -1 when none is stored.
        /// </summary>
        public Task<long> GetNetworkBoosterModeValue()
        {
            return Task.Run(() =>
            {
                try
                {
                    var value = Registry.GetValue(HomeControlConst.NetworkBoosterRegPath, HomeControlConst.NetworkBoosterRegModeKey, null);
                    return value == null ? -1L : Convert.ToInt64(value, CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("GetNetworkBoosterModeValue: " + ex.Message);
                    return -1L;
                }
            });
        }

        /// <summary>
        /// Per-application network figures come from the Network Booster service, which this model
        /// does not reach; the list is empty.
        /// </summary>
        public Task<List<AppInfo>> GetNetworkUsageListPerApplication()
        {
            return Task.FromResult(new List<AppInfo>());
        }

        /// <summary>
        /// True when a view in the collection is named in featureList (by type name); supportView
        /// is set to that name.
        /// </summary>
        public bool IsFeatureSupported(IViewsCollection views, List<string> featureList, ref string supportView)
        {
            if (views == null || featureList == null)
            {
                return false;
            }
            foreach (var view in views)
            {
                string name = view?.GetType().Name;
                if (name != null && featureList.Contains(name))
                {
                    supportView = name;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Auto overclocking profile P{index} from the registry; an unreadable profile gives an
        /// inactive item.
        /// </summary>
        public ProfileItem GetAutoOCProfile(int index)
        {
            var item = new ProfileItem { _type = string.Empty };
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(HomeControlConst.AutoOverclockingRegPath + index))
                {
                    if (key != null)
                    {
                        item._isActivate = Convert.ToInt32(key.GetValue(HomeControlConst.AutoOverclockingRegKey_Activated, 0), CultureInfo.InvariantCulture) != 0;
                        item._type = key.GetValue(HomeControlConst.AutoOverclockingRegKey_Category, string.Empty)?.ToString();
                        item._coreMultiplier = Convert.ToDouble(key.GetValue(HomeControlConst.AutoOverclockingRegKey_CoreMultiplier, 0), CultureInfo.InvariantCulture);
                        item._coreVoltageOffset = Convert.ToDouble(key.GetValue(HomeControlConst.AutoOverclockingRegKey_CoreVoltageOffset, 0), CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("GetAutoOCProfile: " + ex.Message);
            }
            return item;
        }

        /// <summary>
        /// The view that hosts performance control on this device.
        /// </summary>
        public string PerformanceControl_Get_Mode()
        {
            return PerformanceControlHelper.PerformanceControlTargetView;
        }

        public DataMenuItem GetShortcut(string iD, string button, string dataDescription, string data, Prism.Commands.DelegateCommand<string> cmd)
        {
            return new DataMenuItem
            {
                ID = iD,
                MenuName = dataDescription,
                ValueText = data,
                ValueVisibility = !string.IsNullOrEmpty(data),
                Command = button,
                AutomationIDButton = button,
                MenuAutomationId = iD,
                DataCommand = cmd
            };
        }

        public DataMenuItem GetOverviewPerformanceItem_Performance(Prism.Commands.DelegateCommand<string> cmd, bool? isPerformanceControl)
        {
            string mode = PerformanceControl_Get_Mode();
            return new DataMenuItem
            {
                ID = "Performance",
                Command = "Performance",
                ValueText = mode,
                ValueVisibility = isPerformanceControl == true,
                DataCommand = cmd
            };
        }

        public DataMenuItem GetOverviewPerformanceItem_Overclocking(Prism.Commands.DelegateCommand<string> cmd, bool? isOverclockingControl, int overclockingMode, string overclockingCoreMultiplier)
        {
            return new DataMenuItem
            {
                ID = "Overclocking",
                Command = "Overclocking",
                Value = overclockingMode,
                ValueText = overclockingCoreMultiplier,
                ValueVisibility = isOverclockingControl == true,
                DataCommand = cmd
            };
        }

        public DataMenuItem GetOverviewPerformanceItem_Undervolting(Prism.Commands.DelegateCommand<string> cmd, bool? isUndervoltingControl, int overclockingMode, string overclockingCoreVoltageOffset)
        {
            return new DataMenuItem
            {
                ID = "Undervolting",
                Command = "Undervolting",
                Value = overclockingMode,
                ValueText = overclockingCoreVoltageOffset,
                ValueVisibility = isUndervoltingControl == true,
                DataCommand = cmd
            };
        }

        private string FormatTemperature(int celsius)
        {
            return ReadTemperatureUnitReg() == TemperatureUnit.F
                ? SystemPerformanceHelper.ConvertCtoF(celsius).ToString(CultureInfo.InvariantCulture) + "°F"
                : celsius.ToString(CultureInfo.InvariantCulture) + "°C";
        }
    }
}

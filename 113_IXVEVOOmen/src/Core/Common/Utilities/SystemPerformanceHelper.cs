using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Logger;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Media;
using static IXVEVO.Omen.Core.Common.OmenHsaConsts;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// CPU/GPU usage and temperature readings, temperature thresholds and colours, the user's
    /// temperature unit, network speed sampling and fan levels.
    /// </summary>
    public static class SystemPerformanceHelper
    {
        private const string SettingsKeyPath = @"SOFTWARE\IXVEVO\OMEN Ally\Settings";
        private const string TemperatureUnitValueName = "TemperatureUnit";
        private const int NetworkSampleMilliseconds = 1000;

        /// <summary>
        /// {warning from, high above} in °C per CPU vendor.
        /// </summary>
        public static readonly Dictionary<CpuVendor, int[]> CpuTempThreshold = new Dictionary<CpuVendor, int[]>()
        {
            { CpuVendor.Intel, new [] {97, 100}},
            { CpuVendor.Amd, new [] {97, 100}},
        };

        /// <summary>
        /// {warning from, overheating above} in °C per form factor ("Desktop" / "Notebook").
        /// </summary>
        public static readonly Dictionary<string, int[]> GpuTempThreshold = new Dictionary<string, int[]>()
        {
            { "Desktop", new [] {83, 90}},
            { "Notebook", new [] {87, 93}},
        };

        public static readonly Dictionary<TemperatureState, SolidColorBrush> TemeratureColor = new Dictionary<TemperatureState, SolidColorBrush>()
        {
            { TemperatureState.Unknown, new SolidColorBrush(Colors.White) },
            { TemperatureState.Normal, new SolidColorBrush(Colors.White) },
            { TemperatureState.Warning, new SolidColorBrush(Color.FromRgb(0xFF, 0xA5, 0x00)) },
            { TemperatureState.Overheating, new SolidColorBrush(Color.FromRgb(0xE5, 0x1D, 0x1D)) },
        };

        /// <summary>
        /// Usage in whole percent, or -1 when it cannot be read.
        /// </summary>
        public static async Task<double> GetPercentage(SystemType systemType = SystemType.CPU)
        {
            var value = systemType == SystemType.CPU ? OmenHsaClient.GetCpuUsage() : await OmenHsaClient.GetGpuUsage().ConfigureAwait(false);
            return value < 0 ? -1 : Math.Round(value);
        }

        /// <summary>
        /// Temperature in whole °C as text, or "-1" when it cannot be read.
        /// </summary>
        public static async Task<string> GetTemperature(SystemType systemType)
        {
            var value = systemType == SystemType.CPU
                ? await OmenHsaClient.GetCpuTemperature().ConfigureAwait(false)
                : await OmenHsaClient.GetGpuTemperature().ConfigureAwait(false);
            return (value < 0 ? -1 : Math.Round(value)).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public static int ConvertCtoF(int celsius)
        {
            return (int)Math.Round(celsius * 9.0 / 5.0 + 32);
        }

        public static TemperatureState GetGpuTemperatureState(string formFactor, int degrees)
        {
            if (degrees <= 0 || formFactor == null || !GpuTempThreshold.TryGetValue(formFactor, out var threshold))
            {
                return TemperatureState.Unknown;
            }
            if (degrees < threshold[0])
            {
                return TemperatureState.Normal;
            }
            return degrees > threshold[1] ? TemperatureState.Overheating : TemperatureState.Warning;
        }

        /// <summary>
        /// The unit the user chose; Celsius unless Fahrenheit is stored.
        /// </summary>
        public static TemperatureUnit ReadTemperatureUnitReg()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(SettingsKeyPath))
                {
                    var value = key?.GetValue(TemperatureUnitValueName)?.ToString();
                    return value != null && Enum.TryParse(value, out TemperatureUnit unit) ? unit : TemperatureUnit.C;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("ReadTemperatureUnitReg: " + ex.Message);
                return TemperatureUnit.C;
            }
        }

        private static List<NetworkInterface> _networkInterfaces;

        /// <summary>
        /// Bytes per second sent and received over the active adapters during one second:
        /// [upload, download]. A network change makes the adapter list be read again.
        /// </summary>
        public static async Task<List<double>> SamplingNetworkSpeedAsync(bool networkChanged)
        {
            if (networkChanged || _networkInterfaces == null)
            {
                _networkInterfaces = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .ToList();
            }
            var interfaces = _networkInterfaces;
            long sentBefore = interfaces.Sum(n => n.GetIPStatistics().BytesSent);
            long receivedBefore = interfaces.Sum(n => n.GetIPStatistics().BytesReceived);
            await Task.Delay(NetworkSampleMilliseconds).ConfigureAwait(false);
            long sentAfter = interfaces.Sum(n => n.GetIPStatistics().BytesSent);
            long receivedAfter = interfaces.Sum(n => n.GetIPStatistics().BytesReceived);
            var seconds = NetworkSampleMilliseconds / 1000.0;
            return new List<double> { Math.Max(0, sentAfter - sentBefore) / seconds, Math.Max(0, receivedAfter - receivedBefore) / seconds };
        }

        public static Task<List<byte>> GetFanLevel()
        {
            return new OmenHsaClient().GetFanLevel();
        }

        public static Task<List<int>> DtGetFanLevel()
        {
            return new OmenHsaClient().DtGetFanLevel();
        }

        /// <summary>
        /// Notebook IR (smart comfort) sensor in °C, the first byte of the firmware reply, or -1 when
        /// the call fails or gives no data (same query as PowerControlBase.GetIRSensorValue).
        /// </summary>
        public static int GetIRSensorValue()
        {
            var inputData = new byte[4];
            var temperature = -1;
            var task = Task.Run(async () =>
            {
                try
                {
                    var data = await new OmenHsaClient().BiosWmiCmd_Get((int)PowerControl.Enum.WmiCommand.GET_SYSTEM_INFO, (int)PowerControl.Enum.WmiCommandSystemInfo.SYSTEM_INFO_GET_SMART_COMFORT_SENSOR_STATUS, inputData, inputData.Length, (int)PowerControl.Enum.WmiPowerMode.PERFORMANCE).ConfigureAwait(false);
                    if ((data != null) && (data.Length > 0))
                    {
                        temperature = data[SystemInfoDataIndex.Index_0];
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("GetIRSensorValue: " + ex.Message);
                }
                return temperature;
            });
            return task.Result;
        }

        /// <summary>
        /// Desktop ambient temperature sensor in °C, or -1 when it cannot be read.
        /// </summary>
        public static int GetAmbientSensorValue()
        {
            return new OmenHsaClient().DtGetTemperature();
        }

        /// <summary>
        /// Notebook PCH temperature sensor in °C, or -1 when it cannot be read (the 188 power
        /// control reads it on platforms with a PCH overheat threshold).
        /// </summary>
        public static int GetPCHSensorValue()
        {
            // The firmware query for this sensor is given by no file; check on hardware. -1 keeps
            // the overheat checks (PchTemp > threshold) from firing.
            return -1;
        }

        /// <summary>
        /// Notebook VR (voltage regulator) temperature sensor in °C, or -1 when it cannot be read
        /// (the 188 power control reads it on platforms with a VR overheat threshold).
        /// </summary>
        public static int GetVRSensorValue()
        {
            // The firmware query for this sensor is given by no file; check on hardware. -1 keeps
            // the overheat checks (VrTemp > threshold) from firing.
            return -1;
        }
    }
}

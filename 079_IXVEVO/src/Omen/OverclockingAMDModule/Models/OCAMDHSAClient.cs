/*
 * Wraps the AMD SDK helper, WMI queries and current-user registry access behind one lazily created
 * shared instance. FID and voltage writes go to every device index when ActiveCPUType is Type_2 or
 * Type_4, and to the helper's single-device overload otherwise, so ActiveCPUType must be set
 * before those writes. Voltage and multiplier limits come from a BIOS string read over WMI, which
 * is parsed by regex and scaled, with fixed fallbacks when the text does not match. The remaining
 * methods read and write values under HKEY_CURRENT_USER, creating the key when it is absent.
 */
using IXVEVO.Omen.Core.Common.AMDSDK;
using IXVEVO.Omen.Core.Common.AMDSDK.Models;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Logger;
using Ixvevo.Bridge.Client.SDKs.WMISDK;
using Microsoft.Win32;
using System;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public class OCAMDHSAClient
    {
        private static OCAMDHSAClient _instance;
        private const string _nameSpaceOfHPBIOS = @"ROOT\IXVEVO\InstrumentedBIOS";
        private const string _queryOutputProperty = "Value";
        private const string _classNameOfBiosString = @"HPBIOS_BIOSString";
        private const string _ocFrequencyMaxLimitKeyword = "OC Frequency Max Limit";
        private const string _ocVoltageMaxLimitKeyword = "OC Voltage Max Limit";
        private const string _productProperty = "product";
        private const string _classNameOfWin32_BaseBoard = "Win32_BaseBoard";
        private const string _maxVoltageValueKeyword = "MaxVoltageValue";
        private const string _voltageUnitKeyword = "mV";
        private const string _maxFrequencyValueKeyword = "MaxFrequencyValue";
        private const string _frequencyUnitKeyword = "MHz";
        /// <summary>
        /// Captures the run of non-space characters just before optional whitespace and the unit.
        /// For example, "4400 MHz" and "4400MHz" both put 4400 in the named group, and the voltage
        /// pattern does the same with mV.
        /// </summary>
        private const string _frequencyPattern = @"(?<" + _maxFrequencyValueKeyword + @">[^\s]+)\s*" + _frequencyUnitKeyword;
        private const string _voltagePattern = @"(?<" + _maxVoltageValueKeyword + @">[^\s]+)\s*" + _voltageUnitKeyword;

        public static OCAMDHSAClient Instance
        {
            get
            {
                // The instance is built on the first read and the same one is returned afterwards.
                // The private constructor leaves this property as the only way to get an instance.
                if (_instance == null)
                {
                    _instance = new OCAMDHSAClient();
                }
                return _instance;
            }
        }

        private OCAMDHSAClient()
        {
        }

        public int GetAMDDeviceCount()
        {
            return AMDSDKHelper.Instance.GetDeviceCount();
        }

        /// <summary>
        /// The two set methods read this to choose between per-device and single-device calls.
        /// Until it is assigned, it holds the enum's default value.
        /// </summary>
        public AMD_CPU_Type ActiveCPUType { get; set; }

        public async Task<bool> SetCurrentFIDAsync(uint pState, uint fidVol)
        {
            var res = false;
            // Yields once before the synchronous SDK call, so the call runs as the continuation of
            // the returned task.
            await Task.Delay(10);
            switch (ActiveCPUType)
            {
                // Multi-CCD CPU
                case AMD_CPU_Type.Type_2:
                case AMD_CPU_Type.Type_4:
                    var deviceCount = GetAMDDeviceCount();
                    // Devices are written in index order, and the loop stops at the first failure,
                    // leaving later indices unchanged. The result is that of the last call made.
                    // With a device count of zero no call happens and the result stays false.
                    for (uint i = 0; i < deviceCount; i++)
                    {
                        res = AMDSDKHelper.Instance.SetCurrentFID(fidVol, pState, i);
                        if (!res)
                        {
                            break;
                        }
                    }
                    break;
                // Any CPU type other than Type_2 and Type_4, including an unassigned
                // ActiveCPUType, takes this single call without a device index.
                default:
                    // Single CCD CPU
                    res = AMDSDKHelper.Instance.SetCurrentFID(fidVol, pState);
                    break;
            }
            return res;
        }

        /// <summary>
        /// Set Voltage ASync
        /// </summary>
        public async Task<bool> SetCurrentVoltageAsync(uint pState, double voltage)
        {
            var res = false;
            await Task.Delay(10);
            switch (ActiveCPUType)
            {
                // Multi-CCD CPU
                case AMD_CPU_Type.Type_2:
                case AMD_CPU_Type.Type_4:
                    var deviceCount = GetAMDDeviceCount();
                    // Same fan-out as the FID setter: it stops at the first false, and it returns
                    // false when there are no devices.
                    for (uint i = 0; i < deviceCount; i++)
                    {
                        res = AMDSDKHelper.Instance.SetCurrentVoltage(pState, voltage, i);
                        if (!res)
                        {
                            break;
                        }
                    }
                    break;
                default:
                    // Single CCD CPU
                    res = AMDSDKHelper.Instance.SetCurrentVoltage(pState, voltage);
                    break;
            }
            return res;
        }

        /// <summary>
        /// Every name part is followed by a space. For example, message "Unsupported" with parts
        /// ["AMD", "Ryzen"] gives "Unsupported CPU is [AMD Ryzen ]".
        /// </summary>
        public string GetErrorPageString(string message)
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach (string n in HardwareInfo.ProcessorNameParts)
            {
                stringBuilder.Append(n + " ");
            }
            return message + " CPU is [" + stringBuilder.ToString() + "]";
        }

        /// <summary>
        /// Without a deviceIndex these readers query device 0 only, even on the multi-device CPU
        /// types that the setters fan out to.
        /// </summary>
        public async Task<double> GetCurrentVoltageAsync(uint pState, uint deviceIndex = 0)
        {
            await Task.Delay(10);
            return AMDSDKHelper.Instance.GetCurrentVoltage(pState, deviceIndex);
        }

        public async Task<uint> GetCurrentFIDAsync(uint pState, uint deviceIndex = 0)
        {
            await Task.Delay(10);
            return AMDSDKHelper.Instance.GetCurrentFID(pState, deviceIndex);
        }

        public async Task<uint> GetCurrentHWFIDAsync(uint deviceIndex = 0)
        {
            await Task.Delay(10);
            return AMDSDKHelper.Instance.GetCurrentHWFID(deviceIndex);
        }

        public async Task<double> GetCPUTemperatureAsync()
        {
            await Task.Delay(10);
            return AMDSDKHelper.Instance.GetCurrentTemperature();
        }

        /// <summary>
        /// Returns an already completed task holding 0 for any deviceIndex, without touching the
        /// SDK.
        /// </summary>
        public Task<uint> GetCurrentPstateAsync(uint deviceIndex)
        {
            return Task.FromResult(Convert.ToUInt32(0));
        }

        /// <summary>
        /// Set CBS to Enable mode.
        /// </summary>
        public void SetOverclockingMode()
        {
            AMDSDKHelper.Instance.EnableOverclocking();
        }

        /// <summary>
        /// Blocking variant of GetMaxVoltageAsync. It waits on the calling thread for the WMI
        /// query, and a faulted query surfaces as an exception from Wait.
        /// </summary>
        public double GetMaxVoltage()
        {
            // Fallback returned when the BIOS string does not contain a value followed by mV.
            var maxVoltage = 1.381;
            //Execute async task synchronously.
            var task = Task.Run(async () => await WMIHelper.GetWmiPropertyValueAsync<string>(_queryOutputProperty, _classNameOfBiosString, $"Name=\"{_ocVoltageMaxLimitKeyword}\"", _nameSpaceOfHPBIOS));
            task.Wait();
            if (task.IsCanceled || !task.IsCompleted)
            {
                return maxVoltage;
            }
            var str = task.Result;
            if (!Regex.IsMatch(str, _voltagePattern))
            {
                return maxVoltage;
            }
            var matchVoltage = new Regex(_voltagePattern);
            // Converts millivolts to volts: "1400 mV" gives 1400 / 1000 = 1.4. The regex accepts
            // any non-space text before the unit, so text such as "abc mV" passes IsMatch, and
            // double.Parse then throws.
            maxVoltage = double.Parse(matchVoltage.Match(str).Groups[_maxVoltageValueKeyword].Value) / 1000;
            LogWriter<OCAMDHSAClient>.log_info(string.Format("Get MaxVoltage : {0}V", maxVoltage), "GetMaxVoltage");
            return maxVoltage;
        }

        public async Task<double> GetMaxVoltageAsync()
        {
            var maxVoltage = 1.381;
            var filterString = $"Name=\"{_ocVoltageMaxLimitKeyword}\"";
            // The awaited string goes straight into Regex.IsMatch, so this method has no
            // cancellation check and no fallback for a failed query.
            var task = await WMIHelper.GetWmiPropertyValueAsync<string>(_queryOutputProperty, _classNameOfBiosString, filterString, _nameSpaceOfHPBIOS);
            if (!Regex.IsMatch(task, _voltagePattern))
            {
                return maxVoltage;
            }
            var matchVoltage = new Regex(_voltagePattern);
            var match = matchVoltage.Match(task);
            maxVoltage = double.Parse(match.Groups[_maxVoltageValueKeyword].Value) / 1000;
            LogWriter<OCAMDHSAClient>.log_info(string.Format("Get MaxVoltage : {0}V", maxVoltage), "GetMaxVoltageAsync");
            return maxVoltage;
        }

        public int GetMaxMultipiler()
        {
            // Fallback multiplier, returned as is with no division by 25 when the BIOS string
            // holds no MHz value.
            var maxMultipiler = 159;
            //Execute async task synchronously.
            var task = Task.Run(async () => await WMIHelper.GetWmiPropertyValueAsync<string>(_queryOutputProperty, _classNameOfBiosString, $"Name=\"{_ocFrequencyMaxLimitKeyword}\"", _nameSpaceOfHPBIOS));
            task.Wait();
            if (task.IsCanceled || !task.IsCompleted)
            {
                return maxMultipiler;
            }
            var str = task.Result;
            if (!Regex.IsMatch(str, _frequencyPattern))
            {
                return maxMultipiler;
            }
            var matchFrequency = new Regex(_frequencyPattern);
            maxMultipiler = int.Parse(matchFrequency.Match(str).Groups[_maxFrequencyValueKeyword].Value);
            // The log records the raw MHz figure before it is scaled.
            LogWriter<OCAMDHSAClient>.log_info(string.Format("Get Max Frequency : {0} {1}", maxMultipiler, _frequencyUnitKeyword), "GetMaxMultipiler");
            // Integer division turns MHz into a multiplier and truncates any remainder: 4400 gives
            // 176, and 4410 also gives 176.
            maxMultipiler /= 25;
            return maxMultipiler;
        }

        public async Task<int> GetMaxMultipilerAsync()
        {
            var maxMultipiler = 159;
            var filterString = $"Name=\"{_ocFrequencyMaxLimitKeyword}\"";
            var task = await WMIHelper.GetWmiPropertyValueAsync<string>(_queryOutputProperty, _classNameOfBiosString, filterString, _nameSpaceOfHPBIOS);
            if (!Regex.IsMatch(task, _frequencyPattern))
            {
                return maxMultipiler;
            }
            var matchFrequency = new Regex(_frequencyPattern);
            var match = matchFrequency.Match(task);
            maxMultipiler = int.Parse(match.Groups[_maxFrequencyValueKeyword].Value);
            LogWriter<OCAMDHSAClient>.log_info(string.Format("Get Max Frequency : {0} {1}", maxMultipiler, _frequencyUnitKeyword), "GetMaxMultipilerAsync");
            // Same scaling as the blocking variant: 4400 MHz gives 176.
            maxMultipiler /= 25;
            return maxMultipiler;
        }

        /// <summary>
        /// Reads the product property of Win32_BaseBoard, blocking until the query finishes. It
        /// returns an empty string only when the task reports cancelled or unfinished.
        /// </summary>
        public string GetSystemBoardID()
        {
            var proddutID = string.Empty;
            //Execute async task synchronously.
            var task = Task.Run(async () => await WMIHelper.GetWmiPropertyValueAsync<string>(_productProperty, _classNameOfWin32_BaseBoard));
            task.Wait();
            if (task.IsCanceled || !task.IsCompleted)
            {
                return proddutID;
            }
            proddutID = task.Result;
            return proddutID;
        }

        /// <summary>
        /// Read Registry value
        /// </summary>
        public bool ReadRegValue(string rootPath, string keyName, out object value)
        {
            value = null;
            bool res = false;
            // CreateSubKey opens the key, or creates it when it is missing, with write access.
            // Reading a missing key therefore still creates it.
            RegistryKey RootReg = Registry.CurrentUser.CreateSubKey(rootPath, true);
            value = RootReg.GetValue(keyName);
            // An absent value gives false with value null, and a present value gives true with the
            // stored object.
            if (value == null)
            {
                return res;
            }
            res = true;
            RootReg?.Dispose();
            return res;
        }

        public async Task<object> ReadRegValueAsync(string rootPath, string keyName)
        {
            using (var ProfilePath = Registry.CurrentUser.CreateSubKey(rootPath, true))
            {
                await Task.Delay(10);
                // Returns null when the value name does not exist under the key.
                return ProfilePath.GetValue(keyName);
            };
        }

        /// <summary>
        /// Update Registry
        /// </summary>
        public bool WriteRegStringValue(string rootPath, string keyName, string value)
        {
            using (var reg = Registry.CurrentUser.CreateSubKey(rootPath, true))
            {
                // The true result only means no exception was thrown. A string argument is stored
                // as a REG_SZ value.
                reg.SetValue(keyName, value);
                return true;
            }
        }

        public async Task<bool> WriteRegStringValueAsync(string rootPath, string keyName, string value)
        {
            using (var ProfilePath = Registry.CurrentUser.CreateSubKey(rootPath, true))
            {
                await Task.Delay(10);
                ProfilePath.SetValue(keyName, value);
                return true;
            };
        }

        public bool WriteRegIntValue(string rootPath, string keyName, int value)
        {
            using (var reg = Registry.CurrentUser.CreateSubKey(rootPath, true))
            {
                // An int argument is stored by RegistryKey.SetValue as a DWORD value.
                reg.SetValue(keyName, value);
                return true;
            }
        }

        public async Task<bool> WriteRegIntValueAsync(string rootPath, string keyName, int value)
        {
            using (var ProfilePath = Registry.CurrentUser.CreateSubKey(rootPath, true))
            {
                await Task.Delay(10);
                ProfilePath.SetValue(keyName, value);
                return true;
            };
        }
    }
}

/*
 * Gathers host queries and BIOS WMI calls behind one lazily created shared instance. The Windows
 * security checks use WMI: the DeviceGuard class for running security services and VBS status,
 * then the optional-feature list for virtualization features. Two results are worked out once and
 * cached in nullable fields: the VBS state and whether the Windows build is new enough. The BIOS
 * command methods pass requests to OmenHsaClient and unpack its JSON reply into WMIReturnData. The
 * byte helpers convert between unsigned values and the big-endian byte arrays used in those
 * commands.
 */
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Version fields are kept as string arrays of parts, the same shape that GetFileVersion
    /// returns.
    /// </summary>
    public struct OGHFeatureVersionInfo
    {
        public string[] OGHVersion { get; set; }
        public string[] OmenSDKVersion { get; set; }
        public string[] OmenCapVersion { get; set; }
        public string BIOSVersion { get; set; }
        public string[] IntelXTUServiceVersion { get; set; }
    }

    public class UtilitySingleton
    {
        #region Variable
        private const string REG_PATH_DEVICE_SECURITY = @"System\CurrentControlSet\Control\DeviceGuard\Scenarios\HypervisorEnforcedCodeIntegrity";
        private const string REG_KEY_HVCI_AUTO_ENABLE = "BlockAutoenablement";
        private const string REG_KEY_MEMORY_INTEGRITY = "Enabled";
        private const string CMD_SHUTDOWNPC = "shutdown";
        private const string CMD_SHUTDOWNPCPARAMETER = "/r /t 0";

        private static UtilitySingleton _instance;
        /// <summary>
        /// Null means not yet computed; once set, the value is reused for the life of the instance.
        /// </summary>
        private bool? _isVBSEnalbe;
        private bool? _isWin11SV2;
        #endregion
        #region Property
        /// <summary>
        /// Creates the instance on first access; the private constructor leaves this as the only
        /// way to get one.
        /// </summary>
        public static UtilitySingleton Instance => _instance ?? (_instance = new UtilitySingleton());

        #endregion
        #region Constructor
        private UtilitySingleton()
        {
        }
        #endregion
        #region Public Method

        public string[] GetFileVersion(string filePath)
        {
            string version = string.Empty;
            string message = $"DeviceLib:GetFileVersion [{filePath}]";
            try
            {
                version = FileVersionInfo.GetVersionInfo(filePath).FileVersion;
                message += $" [{version}]";
                this.LogInfo(message);
                return version.Split('.');
            }
            catch (Exception ex)
            {

                version = "0.0.0.0";
                message += $" [{version}] [{ex.Message}]";
                this.LogError(message);
                return version.Split('.');
            }
        }

        /// <summary>
        /// Runs both WMI checks on first read only; later reads return the cached result even if
        /// system settings change.
        /// </summary>
        public bool IsVBSEnable
        {
            get
            {
                if (!this._isVBSEnalbe.HasValue)
                {
                    this._isVBSEnalbe = this.CheckWindowsMemoryIntegrity();
                }

                return this._isVBSEnalbe.Value;
            }
        }

        public bool IsProcessRunning(string processName)
        {
            return Process.GetProcessesByName(processName).Length > 0;
        }

        private bool CheckWindowsMemoryIntegrity()
        {
            bool isVBSEnable = false;

            // Short-circuits: the optional-feature query runs only when the DeviceGuard check
            // returns false.
            if (CheckWindowsManagementHVCI() || CheckWindowsManagementVMP())
            {
                isVBSEnable = true;
            }

            return isVBSEnable;
        }

        private bool CheckWindowsManagementHVCI()
        {
            this.LogInfo("Enter CheckWindowsManagementHVCI");
            var isVBSEnable = false;
            var isHVCIEnable = false;
            var isVbsEnable = false;

            // Bit n-1 is set for each running security service numbered n from 1 to 4; for
            // example, services {2} give 0b0000_0010, logged as "00000010". Values outside 1 to 4
            // set nothing.
            var sevicesStatusByte = 0b_0000_0000;
            try
            {
                using (var searcher = new ManagementObjectSearcher("root\\Microsoft\\Windows\\DeviceGuard", "SELECT * FROM Win32_DeviceGuard"))
                {
                    using (var objCollection = searcher.Get())
                    {
                        foreach (ManagementObject obj in objCollection)
                        {
                            var status = (uint[])obj.GetPropertyValue("SecurityServicesRunning");
                            if (status != null)
                            {
                                foreach (var serviceValue in status)
                                {
                                    switch (serviceValue)
                                    {
                                        case 1:
                                            sevicesStatusByte |= 0b_0000_0001;
                                            continue;
                                        case 2:
                                            sevicesStatusByte |= 0b_0000_0010;
                                            continue;
                                        case 3:
                                            sevicesStatusByte |= 0b_0000_0100;
                                            continue;
                                        case 4:
                                            sevicesStatusByte |= 0b_0000_1000;
                                            continue;
                                    }
                                }

                                // Any one running service from 1 to 4 is enough to count HVCI as
                                // on.
                                if (sevicesStatusByte > 0)
                                {
                                    isHVCIEnable = true;
                                }

                                this.LogError($"HVCI is [{isHVCIEnable}] Message [{Convert.ToString(sevicesStatusByte, 2).PadLeft(8, '0')}]");
                            }

                            //VBS info
                            var vbsStatus = obj.GetPropertyValue("VirtualizationBasedSecurityStatus");
                            if (vbsStatus != null)
                            {
                                // Only status value 2 counts as VBS running; any other value
                                // leaves it off.
                                if ((uint)vbsStatus == 2)
                                {
                                    isVbsEnable = true;
                                }

                                this.LogError($"VBS is [{isVbsEnable}]");
                            }
                        }
                    }
                }

                // Flags can be set by any object returned by the query, so a single object
                // reporting either condition makes the result true.
                if (isHVCIEnable || isVbsEnable)
                {
                    isVBSEnable = true;
                }
            }
            catch (Exception ex)
            {
                this.LogError($"CheckWindowsManagementHVCI error {ex.Message}");
            }

            this.LogInfo($"End {nameof(this.CheckWindowsManagementHVCI)} Result [{isVBSEnable}]");
            return isVBSEnable;
        }

        private bool CheckWindowsManagementVMP()
        {
            this.LogInfo("Enter");
            bool isEnable = false;
            try
            {
                using (var searcher = new ManagementObjectSearcher("root\\cimv2", "SELECT * FROM Win32_OptionalFeature"))
                {
                    using (var ManagementCol = searcher.Get())
                    {
                        // Loads the full feature list once, so the five lookups below search
                        // memory instead of querying again.
                        var mObjList = ManagementCol.Cast<ManagementObject>().ToList();

                        var vmpStatus = this.GetWMIKeyStatus(mObjList, "VirtualMachinePlatform");
                        var daStatus = this.GetWMIKeyStatus(mObjList, "Windows-Defender-ApplicationGuard");
                        var hyperVStatus = this.GetWMIKeyStatus(mObjList, "Microsoft-Hyper-V");
                        var hypervisorStatus = this.GetWMIKeyStatus(mObjList, "Microsoft-Hyper-V-Hypervisor");
                        var platformStatus = this.GetWMIKeyStatus(mObjList, "HypervisorPlatform");

                        // A single installed feature out of the five is enough to report true.
                        if (vmpStatus || daStatus || hyperVStatus || hypervisorStatus || platformStatus)
                        {
                            isEnable = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogError("error " + ex.Message);
            }

            this.LogInfo($"End Result [{isEnable}]");
            return isEnable;
        }

        /// <summary>
        /// Returns true only when the feature's InstallState is 1. A missing feature or a null
        /// state gives false.
        /// </summary>
        private bool GetWMIKeyStatus(System.Collections.Generic.List<ManagementObject> mObjList, string wmiKey)
        {
            // Matches by substring of the object path and takes the first hit, so a key that is a
            // prefix of another feature's name can match whichever of them comes first in the
            // list.
            var mObj = mObjList.FirstOrDefault(x => x.Path.Path.Contains(wmiKey));
            if (mObj == null)
            {
                this.LogError(@"[" + wmiKey + "] is not exist.");
                return false;
            }

            var status = mObj.GetPropertyValue("InstallState");
            this.LogError($"[{wmiKey}] is [{status}]");

            if (status != null && (uint)status == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void RebootSystem()
        {
            // Starts the Windows shutdown command with restart and zero delay, so the machine
            // restarts at once with no prompt.
            Process.Start(CMD_SHUTDOWNPC, CMD_SHUTDOWNPCPARAMETER);
        }


        public async Task<WMIReturnData> ExcuteWMICommand(int wmiCmd, int wmiType, int inputSize, byte[] inputData, int wmiReturnSize, bool isLogsEnable = true)
        {
            // ReturnCode stays -1 and ReturnData stays unset when the client call or the reading
            // of the reply throws, so callers must check for -1.
            WMIReturnData returnInfo = new WMIReturnData
            {
                ReturnCode = -1
            };

            if (isLogsEnable == true)
            {
                this.LogInfo("Send [0x" + wmiCmd.ToString("X") + "] " +
                    "[0x" + wmiType.ToString("X") + "] input [" + this.PrintOutSettings(inputData) + "]");
            }

            try
            {
                // The reply is JSON; it must carry returnCode and returnData keys, otherwise the
                // lookup fails and falls into the catch.
                var response = await OmenHsaClient.ExecuteBiosWmiCommandAsync(wmiCmd, wmiType, inputSize, inputData, wmiReturnSize);

                returnInfo.ReturnCode = response["returnCode"].ToObject<int>();
                returnInfo.ReturnData = response["returnData"].ToObject<byte[]>();

                if (isLogsEnable == true)
                {
                    this.LogInfo($"Return code [{returnInfo.ReturnCode}] " +
                        $"Bytes [{this.PrintOutSettings(returnInfo.ReturnData)}]");
                }
            }
            catch (Exception ex)
            {
                this.LogError(ex.Message ?? "");
            }

            return returnInfo;
        }

        /// <summary>
        /// Same flow as ExcuteWMICommand but blocks on the client call, with the same -1 default on
        /// failure.
        /// </summary>
        public WMIReturnData ExcuteWMICommandSync(int wmiCmd, int wmiType, int inputSize, byte[] inputData, int wmiReturnSize, bool isLogsEnable = true)
        {
            WMIReturnData returnInfo = new WMIReturnData
            {
                ReturnCode = -1
            };

            if (isLogsEnable == true)
            {
                this.LogInfo("Send [0x" + wmiCmd.ToString("X") + "] " +
                    "[0x" + wmiType.ToString("X") + "] input [" + this.PrintOutSettings(inputData) + "]");
            }

            try
            {
                var response = OmenHsaClient.ExecuteBiosWmiCommand(wmiCmd, wmiType, inputSize, inputData, wmiReturnSize);

                returnInfo.ReturnCode = response["returnCode"].ToObject<int>();
                returnInfo.ReturnData = response["returnData"].ToObject<byte[]>();

                if (isLogsEnable == true)
                {
                    this.LogInfo($"Return code [{returnInfo.ReturnCode}] " +
                        $"Bytes [{this.PrintOutSettings(returnInfo.ReturnData)}]");
                }
            }
            catch (Exception ex)
            {
                this.LogError(ex.Message ?? "");
            }
            return returnInfo;
        }
        /// <summary>
        /// Writes each byte as hex without zero padding, each followed by ", "; for example, {0x0A,
        /// 0xFF} gives "A, FF, ".
        /// </summary>
        private string PrintOutSettings(byte[] setBytes)
        {
            StringBuilder strSetBytes = new StringBuilder();
            foreach (var setByte in setBytes)
            {
                strSetBytes.Append(setByte.ToString("X"));
                strSetBytes.Append(", ");
            }

            return strSetBytes.ToString();
        }
        /// <summary>
        /// Always false for vendors other than AMD. For AMD, the lowercased processor name must
        /// contain both "amd" and "sample".
        /// </summary>
        public bool IsEngineerSampleCPU(ChipsetType chipsetVendor)
        {
            bool result = false;
            // A fixed en-US culture makes the lowercasing independent of the user's locale.
            var culture = new CultureInfo("en-US");
            var cpuNameString = Common.Utilities.HardwareInfo.ProcessorNameString.ToLower(culture);

            if (chipsetVendor == ChipsetType.AMD)
            {
                if (!string.IsNullOrEmpty(cpuNameString) && cpuNameString.Contains("amd") && cpuNameString.Contains("sample"))
                {
                    result = true;
                    ((IXVEVO.Omen.Logger.Trace)OMENEventSource.Log).Info("Is AMD Eng Sample, return true...");
                }
            }
            return result;
        }
        /// <summary>
        /// Polls up to three times, one second apart, and returns true as soon as the service is
        /// Running. Three misses cost about three seconds, since it also sleeps after the last
        /// poll.
        /// </summary>
        public bool IsCapServiceRunning(string service)
        {
            int checkCapService = 0;
            ServiceStatus capServiceStatus = ServiceStatus.NotExisting;

            do
            {
                capServiceStatus = Utility.GetServiceStatus(service);
                this.LogInfo($"[{service}] status [{capServiceStatus}] retry [{checkCapService}]");

                checkCapService++;

                if (capServiceStatus == ServiceStatus.Running)
                {
                    return true;
                }

                Thread.Sleep(TimeSpan.FromSeconds(1));
            } while (capServiceStatus != ServiceStatus.Running && checkCapService < 3);

            return false;
        }

        public byte[] GetOCIDToWMI(uint ocID)
        {
            // Big-endian order puts the low 16 bits last, so bytes 2 and 3 are taken; for example,
            // 0x00012345 gives {0x23, 0x45}.
            byte[] serverIDBytes = Instance.GetUintToByteArrayBigEndiant(ocID);
            return new byte[] { serverIDBytes[2], serverIDBytes[3] };
        }

        /// <summary>
        /// Reads the bytes as one big-endian hex number; for example, {0x01, 0x2C} gives "012C",
        /// which is 300. More than four bytes make more than eight hex digits, which
        /// Convert.ToInt32 rejects with an exception.
        /// </summary>
        public int GetWMIByteArrayToIntger(byte[] wmiDatas)
        {
            int wmiInt;
            StringBuilder sb = new StringBuilder();
            foreach (var b in wmiDatas)
                sb.Append(b.ToString("X2"));
            wmiInt = Convert.ToInt32(sb.ToString(), 16);
            sb.Clear();
            return wmiInt;
        }

        public byte[] GetUintToByteArrayBigEndiant(uint uintValue)
        {
            // BitConverter uses the machine's byte order; on little-endian Windows hardware,
            // reversing puts the most significant byte first, so 0x01020304 gives {01, 02, 03,
            // 04}.
            byte[] bytes = BitConverter.GetBytes(uintValue);

            Array.Reverse(bytes);

            return bytes;
        }

        /// <summary>
        /// True when the build is 22621 with UBR at least 169 and major version at least 10, or
        /// when the build is above 22621. For example, 10.0.22621.169 passes, 22621.100 fails, and
        /// any 22631 build passes.
        /// </summary>
        public bool IsWin11SV2WithSecureUpdate()
        {
            if (!this._isWin11SV2.HasValue)
            {
                // Set to false before parsing, so a value that fails to parse is cached as false
                // too.
                this._isWin11SV2 = false;
                var osInfo = this.GetWindowsVersionInfo();
                if (int.TryParse(osInfo[0], out int majorVersion)
                    && int.TryParse(osInfo[1], out int minorVersion)
                    && int.TryParse(osInfo[2], out int buildNumber)
                    && int.TryParse(osInfo[3], out int UBR))
                {
                    if ((majorVersion >= 10
                        && buildNumber >= 22621
                        && UBR >= 169)
                        || buildNumber > 22621)
                    {
                        this._isWin11SV2 = true;
                    }
                }
            }

            return this._isWin11SV2.Value;
        }

        /// <summary>
        /// Returns major, minor, build and UBR as strings, in that order, read from the
        /// CurrentVersion registry key.
        /// </summary>
        public string[] GetWindowsVersionInfo()
        {
            var result = new string[4];
            using (var regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion"))
            {
                var majorVersion = regKey.GetValue("CurrentMajorVersionNumber");
                var minorVersion = regKey.GetValue("CurrentMinorVersionNumber");
                var buildNumber = regKey.GetValue("CurrentBuildNumber");
                var UBR = regKey.GetValue("UBR");

                this.LogInfo($"[{majorVersion}.{minorVersion}.{buildNumber}.{UBR}]");

                result[0] = majorVersion.ToString();
                result[1] = minorVersion.ToString();
                result[2] = buildNumber.ToString();
                result[3] = UBR.ToString();
            }

            return result;
        }
        #endregion
    }
}

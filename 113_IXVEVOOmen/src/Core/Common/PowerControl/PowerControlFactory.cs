/*
 * Creates and caches one PowerControlBase for the process. Desktops get DynamicFanCurve, while
 * notebooks choose by thermal policy version, and a PolicyVersion stored in the registry replaces
 * the one the BIOS reports. V0 is used only on Intel CPUs, and any version without a case leaves
 * the result null; because null is not cached, each later Get tries again. IsDesktop has to be set
 * before the first Get.
 */
using System;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.Utilities;
using Microsoft.Win32;

namespace IXVEVO.Omen.Core.Common.PowerControl
{
    public class PowerControlFactory
    {
        private const string RegRootPath = @"Software\IXVEVO\OMEN Ally\PowerControl";
        private const string PolicyVersion = "PolicyVersion"; 

        private static PowerControlBase _instance = null;

        static OmenHsaClient _omenHsaClient = new OmenHsaClient();

        public static bool IsDesktop
        { get; set; }

        public static PowerControlBase Get()
        {
            if (_instance == null)
            {
                if (IsDesktop == false)
                {
                    var ThermalPolicyVersionHsa = _omenHsaClient.GetThermalPolicyVersion();
                    // A case-sensitive match for "INTEL" in the CPU name.
                    bool isIntelPlatform = HardwareInfo.CpuName.Contains("INTEL");
                    // Update the information with the previously recorded values. 
                    var value = ReadDataFromStorage(PolicyVersion);
                    if (value != null)
                    {
                        // The stored string goes through decimal to the enum, so a number with no
                        // matching case falls to default and gives no instance.
                        ThermalPolicyVersionHsa = (ThermalPolicyVersion)Convert.ToDecimal(value);
                    }
                    OMENEventSource.Log.Info("ThermalPolicyVersion: " + ThermalPolicyVersionHsa.ToString());

                    switch (ThermalPolicyVersionHsa)
                    {
                        case ThermalPolicyVersion.V0:
                            {
                                if (!isIntelPlatform)
                                {
                                    break;
                                }
                                _instance = new AdaptivePowerControl();
                            }
                            break;
                        case ThermalPolicyVersion.V1:
                            _instance = new AdaptivePowerControlV1();
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    _instance = new DynamicFanCurve();
                }
            }
            return _instance;
        }

        /// <summary>
        /// Returns null when the key or value is missing; CreateSubKey creates the key if needed.
        /// </summary>
        private static object ReadDataFromStorage(string key)
        {
            RegistryKey software = Registry.CurrentUser.CreateSubKey(RegRootPath);
            object val = null;
            if (software != null)
            {
                val = software.GetValue(key);
                software.Close();
                software.Dispose();
            }
            return val;
        }

        
    }

}

/*
 * Defines the contract the curve optimizer view models use for SDK, WMI, registry, analytics,
 * reboot and power access, and it inherits MessageBoxShow from IMessageBoxService.
 */
using IXVEVO.Omen.Core.Common.AMDSDK.Models;
using System.Collections.Generic;
using System.Windows;

namespace IXVEVO.Omen.AMDCurveOptimizerModule.Models
{
    public interface IAMDCurveOptimizerControlModel : IMessageBoxService
    {
        /// <summary>
        /// In the shown implementation a failed or non-desktop read still returns an object, with
        /// IsSupport false.
        /// </summary>
        MaxCPUBoostInfo GetMaxCpuBoostValueByWMI();
        bool GetAMDPBOEnable();
        AMD_CURVEOPTIMIZERSTATUS GetCurveOptimizerStatus();
        int GetAMDDeviceCount();
        AMD_PMTABLE GetAMDPMTableData();
        void HPA_SetNewGAUIEvent(string trackID, string eventCategory, string eventAction, string eventLabel, long eventValue = 0);
        uint SetAMDPBOStatus(bool advPboStatus);
        uint SetAMDCurveOptimizerForAllCores(short v);
        bool SetMaxCpuBoostDataByWMI(MaxCPUBoostInfo boostInfo);
        void WriteValueToDataSource(string rootPath, string keyValue, object regValue, Microsoft.Win32.RegistryValueKind valueKind);
        object ReadValueFromDataSource(string rootPath, string keyValue);
        void RebootSystem();
        int GetSystemPowerStatus();
        uint SetPerCoreValues(List<short> perCoreValues);
    }
}

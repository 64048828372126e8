/*
 * Supplies system data as strings, lists and async results. This covers identity and platform
 * fields, OS and version, attached devices, and per-component hardware lists for displays, CPUs,
 * GPUs, RAM modules and storage. It also provides running processes and performance-control data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    public interface ISystemInfoProvider
    {
        string GetSku();
        string QuerySerialNumberInfo();
        string GetOsBuildVersion();
        string GetCurrentVersion();
        List<Models.DisplayInfo> GetDisplayList();
        string GetPlatformModel();
        string GetPlatformName();
        string GetPlatformCode();
        string GetSystemId();
        string GetLastBootTime();
        /// <summary>
        /// RamInfo stores this value directly in its Xmp field.
        /// </summary>
        string GetXmpStatus();
        Task<string> GetAttached3rdPartyDevices();
        string GetAttachedDevices();
        Task<string> GetBtAttachedDevices();
        Task<List<Models.ProcessInfo>> GetCurrentProcesses();
        List<Models.CpuInfo> GetCpuList();
        List<Models.GpuInfo> GetGpuList();
        List<Models.RamModule> GetRamList();
        /// <summary>
        /// RamInfo records this value only when its summed module capacity comes to zero.
        /// </summary>
        string GetRamFailureCause();
        List<Models.StorageInfo> GetStorageList();
        Task<Models.PerformanceControlData> GetPerformanceControlDataAsync();
    }
}

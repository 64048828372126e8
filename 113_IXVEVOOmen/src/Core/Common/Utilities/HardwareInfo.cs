using IXVEVO.Omen.Core.Model.DataStructure;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// OEM strings of the Win32_ComputerSystem record.
    /// </summary>
    public class ComputerSystemInfo
    {
        public string OEMStringArray { get; set; } = string.Empty;
    }

    /// <summary>
    /// Processor and graphics facts of this machine, read once from the registry, WMI and DXGI.
    /// Names are upper case ("INTEL(R) CORE(TM) I7-9750H CPU @ 2.60GHZ").
    /// </summary>
    public static class HardwareInfo
    {
        private const string CpuKey = @"HARDWARE\DESCRIPTION\System\CentralProcessor\0";
        private const string NvidiaVendor = "VEN_10DE";
        private const string AmdVendor = "VEN_1002";
        private const string IntelVendor = "VEN_8086";

        private static string _processorNameString;
        private static List<ComputerSystemInfo> _computerSystem;

        public static string ProcessorNameString
        {
            get
            {
                if (_processorNameString == null)
                {
                    string name = string.Empty;
                    try
                    {
                        using (var key = Registry.LocalMachine.OpenSubKey(CpuKey))
                        {
                            name = key?.GetValue("ProcessorNameString") as string ?? string.Empty;
                        }
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error("HardwareInfo: ProcessorNameString " + ex.Message);
                    }
                    _processorNameString = name.Trim().ToUpperInvariant();
                }
                return _processorNameString;
            }
        }

        public static string CpuName => ProcessorNameString;

        /// <summary>
        /// The processor name without the clock part, split at blanks and dashes.
        /// </summary>
        public static string[] ProcessorNameParts
        {
            get
            {
                var name = ProcessorNameString;
                int at = name.IndexOf(" CPU @", StringComparison.Ordinal);
                if (at < 0)
                {
                    at = name.IndexOf(" @", StringComparison.Ordinal);
                }
                if (at >= 0)
                {
                    name = name.Substring(0, at);
                }
                return name.Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>
        /// The model token: "I7-9750H" after "CORE(TM)" on Intel, else the fourth name part ("5900HX").
        /// </summary>
        public static string CpuModel
        {
            get
            {
                var words = ProcessorNameString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int core = Array.FindIndex(words, w => w.StartsWith("CORE", StringComparison.Ordinal));
                if (core >= 0 && core + 1 < words.Length)
                {
                    return words[core + 1];
                }
                var parts = ProcessorNameParts;
                return parts.Length > 3 ? parts[3] : string.Empty;
            }
        }

        public static List<VideoController> VideoControllers => CommonSystemInfoHelper.VideoControllers;

        public static string NvGpuModel =>
            VideoControllers.FirstOrDefault(v => v.PNPDeviceID.Contains(NvidiaVendor))?.Name ?? string.Empty;

        public static bool IsAMDDiscreteGPU => VideoControllers.Any(v => v.PNPDeviceID.Contains(AmdVendor) && IsDiscreteGPU(v.Name));

        public static bool IsIntelDiscreteGPU => VideoControllers.Any(v => v.PNPDeviceID.Contains(IntelVendor) && IsDiscreteGPU(v.Name));

        public static int DiscreteGPUNumber => VideoControllers.Count(v => IsDiscreteGPU(v.Name));

        /// <summary>
        /// A graphics device name is discrete when it is an NVIDIA card, an AMD Radeon RX card or an Intel Arc card.
        /// </summary>
        public static bool IsDiscreteGPU(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
            {
                return false;
            }
            var name = deviceName.ToUpperInvariant();
            return name.Contains("NVIDIA") || name.Contains("GEFORCE") || name.Contains("RADEON RX") || name.Contains(" ARC");
        }

        public static List<ComputerSystemInfo> ComputerSystem
        {
            get
            {
                if (_computerSystem == null)
                {
                    var list = new List<ComputerSystemInfo>();
                    try
                    {
                        using (var searcher = new ManagementObjectSearcher("SELECT OEMStringArray FROM Win32_ComputerSystem"))
                        {
                            foreach (ManagementObject item in searcher.Get())
                            {
                                var oem = item["OEMStringArray"] as string[];
                                list.Add(new ComputerSystemInfo { OEMStringArray = oem == null ? string.Empty : string.Join(";", oem) });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error("HardwareInfo: ComputerSystem " + ex.Message);
                    }
                    _computerSystem = list;
                }
                return _computerSystem;
            }
        }
    }
}

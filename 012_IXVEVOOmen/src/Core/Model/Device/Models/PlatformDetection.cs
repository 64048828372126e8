/*
 * Plain data structs that describe a platform: its device type, chipset vendor, display name and
 * feature lists, plus per-SSID lists of pluggable features and OCCPUList entries.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Models;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public struct SSIDInfo
    {
        public string SSID { get; set; }
        public List<String> PlugAbleFeatures { get; set; }
        public List<String> BackgroundPlugAbleFeatures { get; set; }
        public List<String> OCCPUList { get; set; }
    }
    /// <summary>
    /// Copying this struct copies only the list references, so the copies share the same lists.
    /// </summary>
    public struct Platform
    {
        public DeviceEnums.DeviceType Name { get; set; }
        public ChipsetType ChipsetVendor { get; set; }

        public string DisplayName { get; set; }
        public List<SSIDInfo> ProductNum { get; set; }
        public List<String> Feature { get; set; }
        public List<String> BackgroundFeature { get; set; }
    }
}

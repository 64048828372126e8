/*
 * A value type describing an optional device by its type, its VEN and DEV strings, and its Feature
 * and BackgroundFeature name lists.
 */
using IXVEVO.Omen.Core.Model.Device.Enums;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public struct OmenOptionalDeviceInfo
    {
        public OmenOptionalDeviceEnum Type { get; set; }
        public string VEN { get; set; }
        public string DEV { get; set; }
        public List<string> Feature { get; set; }
        public List<string> BackgroundFeature { get; set; }
    }
}

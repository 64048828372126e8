/*
 * Settings for a fan group, stored as JSON by DaisyChainFanUtility under its own key. Fans refer
 * to a group through FanGroupId, and new fans are placed in "Ungrouped".
 */
using IXVEVO.Omen.Core.Common.DaisyChain.Enums;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using Prism.Mvvm;
using System;

namespace IXVEVO.Omen.Core.Common.DaisyChain.Structs
{
    [Serializable]
    public class DaisyChainGroupItem : BindableBase
    {
        public string GroupId { get; set; } = string.Empty;
        public string GroupName { get; set; } = string.Empty;

        public int FanRPM { get; set; }

        public bool IsDynamicFanCurve { get; set; }

        public DaisyChainFanCurveType FanCurveType { get; set; }
        public DtSwFanControlCustom FanCurveInfo { get; set; }

    }
}

/*
 * Per-fan settings that DaisyChainFanUtility stores as JSON: identity, group membership, speed and
 * fan curve. IsConnected is recomputed on every load rather than taken from storage.
 */
using IXVEVO.Omen.Core.Common.DaisyChain.Enums;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using Prism.Mvvm;
using System;

namespace IXVEVO.Omen.Core.Common.DaisyChain.Structs
{
    [Serializable]
    public class DaisyChainFanControlItem : BindableBase
    {
        public string FanId { get; set; } = string.Empty;
        public string FanName { get; set; } = string.Empty;
        public string FanGroupId { get; set; } = string.Empty;

        public bool IsConnected { get; set; } = false;

        public int FanRPM { get; set; }

        public bool IsDynamicFanCurve { get; set; }

        public DaisyChainFanCurveType FanCurveType { get; set; }
        public DtSwFanControlCustom FanCurveInfo { get; set; }
    }
}

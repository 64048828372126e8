/*
 * Bundles every input the headset command builder may need. GetHeadsetCommandData reads only the
 * fields for the chosen command, such as CoolingMode for Cooling or RGBColorList for
 * LEDColorArray, while the other fields keep their default values. As a struct, it is copied when
 * passed.
 */
using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Enums;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Structures
{
    internal struct HeadsetCommandStruct
    {
        public MindframeCommands HeadsetCommands { get; set; }
        public HeadSetCoolingModes CoolingMode { get; set; }
        public MindframeLEDModes LEDMode { get; set; }
        public ushort ArraySize { get; set; }
        public ushort TimeInterval { get; set; }
        public List<LightingSetting> RGBColorList { get; set; }
        public BoomMicHIDData BoomMicSettings { get; set; }
        public int HWEQMode { get; set; }
    }
}

using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Commands;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using Xunit;

namespace IXVEVO.Tests.McuSDK2
{
    public class McuSDK2PacketTests
    {
        [Fact]
        public void SetKeyboardKeyStatus_WritesEachStatusAtItsIndex_LocksOneFurther()
        {
            var io = new GeneralCommandHelper().SetKeyboardKeyStatus(new Dictionary<KeyboardStatusType, CommonToggleEnum>
            {
                { KeyboardStatusType.KEY_KEYBOARD_GAME_MODE, CommonToggleEnum.ON },
                { KeyboardStatusType.NUM_LOCK, CommonToggleEnum.ON },
            });
            var raw = io.CommandList[0].Raw;
            Assert.Equal(64, raw.Length);
            Assert.Equal(0x01, raw[1]);
            Assert.Equal(0x02, raw[2]);
            Assert.Equal(0x01, raw[(byte)KeyboardStatusType.KEY_KEYBOARD_GAME_MODE]);
            Assert.Equal(0x01, raw[(byte)KeyboardStatusType.NUM_LOCK + 1]);
            Assert.Equal(0x00, raw[(byte)KeyboardStatusType.NUM_LOCK]);
        }

        [Fact]
        public void AutoConvertReport_BatteryEvent_IsReadUnderCallerAlias()
        {
            var raw = new byte[64];
            raw[2] = 0x0A; raw[5] = 0xEC; raw[6] = 0xBD; raw[7] = 80; raw[8] = 0x2C; raw[9] = 0x01;
            var report = new GeneralCommandHelper().AutoConvertReport(
                new IoObject { CommandList = new List<IoCommand> { new IoCommand { Raw = raw } } }, out object result);
            Assert.Equal(ReportType.BatteryInformation, report);
            Assert.Equal(80, ((BatteryInfo)result).BatteryLevel);
        }

        [Fact]
        public void AutoConvertReport_TiltLeftAndRight_AreTwoButtons()
        {
            var raw = new byte[64];
            raw[2] = 0x0D; raw[5] = 0xEC; raw[6] = 0xBD; raw[7] = 0x0A;
            new GeneralCommandHelper().AutoConvertReport(
                new IoObject { CommandList = new List<IoCommand> { new IoCommand { Raw = raw } } }, out object result);
            Assert.Equal(ButtonPressedType.MOUSE_BUTTON_TILE_LEFT, ((ButtonPressedInfoReport)result).ButtonNumber);
            Assert.NotEqual(ButtonPressedType.MOUSE_BUTTON_TILE_LEFT, ButtonPressedType.MOUSE_BUTTON_TILE_RIGHT);
        }
    }
}

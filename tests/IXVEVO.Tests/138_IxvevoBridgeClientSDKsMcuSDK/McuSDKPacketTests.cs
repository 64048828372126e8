using System.Collections.Generic;
using System.Linq;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse;
using Xunit;

namespace IXVEVO.Tests.McuSDK
{
    public class McuSDKPacketTests
    {
        [Fact]
        public void KeyToUSBHelper_MapsScanCodesAndModifiers()
        {
            // 0x9E is the break code of A (0x1E); the break bit is dropped.
            Assert.Equal(0x04u, KeyToUSBHelper.ExchangeScanCodeToUSBKeyboard(0x9E));
            Assert.Equal(0x29u, KeyToUSBHelper.ExchangeScanCodeToUSBKeyboard(0x01));
            Assert.Equal(0x00u, KeyToUSBHelper.ExchangeScanCodeToUSBKeyboard(0x3A));
            Assert.Equal(0x20, KeyToUSBHelper.ToMakeModifykeyBytes(new KeyInfo { VKey = VirtualKey.RightShift }));
        }

        [Fact]
        public void KeypadZeroIsSentAsInsert()
        {
            // Keypad 0 (0x52) is Insert in its non-NumLock meaning; keypad 9 (0x49) is Page Up.
            Assert.Equal(0x49u, KeyToUSBHelper.ExchangeScanCodeToUSBKeyboard(0x52));
            Assert.Equal(0x4Bu, KeyToUSBHelper.ExchangeScanCodeToUSBKeyboard(0x49));
        }

        [Fact]
        public void MacroReadCommandsAskForEachWrittenChunk()
        {
            // 130 bytes are written as chunks of 60, 60 and 10; each read asks for its own chunk.
            var read = new List<IoCMD>();
            MacroCommandHelper.GetMacroCMD(MacroKeyType.P1, 130, ref read);
            Assert.Equal(new byte[] { 0x3C, 0x7C, 0x8A }, read.Select(c => c.IoCommand.BLength_low).ToArray());

            // A mouse-button macro is read from the slot its data was written to.
            var written = MacroCommandHelper.GetMacroBatchCMD(new MacrokeyData { Type = MacroKeyType.MLeft, KeyCollection = new List<KeyInfo>() });
            var mouseRead = new List<IoCMD>();
            MacroCommandHelper.GetMacroCMD(MacroKeyType.MLeft, 3, ref mouseRead);
            Assert.Equal(written[1].IoCommand.Index, mouseRead[0].IoCommand.Index);
        }

        [Fact]
        public void MouseMacroRestoreAndStore_BuildTheirPackets()
        {
            var helper = new MouseCommandHelper();
            byte[] store = helper.StoreMacroToFlash(0x03).IoCommand.GetBytes(64);
            Assert.Equal(new byte[] { 0x02, 0x03, 0x02, 0x00, 0xAC, 0x53 }, store[..6]);

            byte[] restore = helper.RestoreMacroToDefault().IoCommand.GetBytes(64);
            Assert.Equal(new byte[] { 0x10, 0x06, 0x04, 0x00, 0x94, 0x10, 0x98, 0x27 }, restore[..8]);
        }
    }
}

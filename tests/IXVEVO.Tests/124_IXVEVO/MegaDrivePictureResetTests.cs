using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using IXVEVO.Omen.AccessoryMonitorPictureModule.Models;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Xunit;

namespace IXVEVO.Tests.AccessoryMonitorPicture
{
    // The model's constructor looks up connected monitors, so it is made without one; the reset
    // path reads no constructor state. Only the VCP write is replaced.
    public class MegaDrivePictureResetTests
    {
        private class RecordingMegaDriveModel : MegaDrivePictureControlModel
        {
            public RecordingMegaDriveModel() : base("MegaDrive", DisplayProductEnum.MegaDrive) { }

            public List<(uint Code, uint Data)> Writes;

            protected override NtStatus SetVCPValue(uint code, uint data, IntPtr? handle = null)
            {
                Writes.Add((code, data));
                return NtStatus.STATUS_SUCCESS;
            }

            public override Task TaskDelay(int time) => Task.CompletedTask;
        }

        [Fact]
        public async Task ResetWritesTheModesBrightnessAndGainsWithoutSavingAProfile()
        {
            var model = (RecordingMegaDriveModel)RuntimeHelpers.GetUninitializedObject(typeof(RecordingMegaDriveModel));
            model.Writes = new List<(uint, uint)>();
            var data = new Dictionary<PictureModes, PictureDataInfo>
            {
                [PictureModes.VIVID] = new PictureDataInfo { Brightness = 80, GainR = 11, GainG = 22, GainB = 33 },
                [PictureModes.Console] = new PictureDataInfo { Brightness = 50, GainR = 1, GainG = 2, GainB = 3 },
            };

            // MegaDrive keeps no profile, so the save after the writes must do nothing.
            await model.ResetDeviceToDefault(data, PictureModes.VIVID);

            Assert.Equal(new List<(uint, uint)> { (0x10, 80), (0x16, 11), (0x18, 22), (0x1A, 33) }, model.Writes);
        }
    }
}

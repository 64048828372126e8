using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using IXVEVO.Omen.AccessoryMonitorAudioModule.Models;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Xunit;

namespace IXVEVO.Tests.AccessoryMonitorAudio
{
    // The model's constructor looks up connected monitors, so it is made without one; the volume
    // paths read no constructor state. Only the VCP read/write calls are replaced.
    public class MonitorVolumeTests
    {
        private class RecordingAudioModel : AccessoryMonitorAudioControlModel
        {
            public RecordingAudioModel() : base(DisplayProductEnum.UNKNOWN) { }

            public Dictionary<uint, uint> StatusReplies; // 0xE1 request -> reply
            public uint VolumeReading;
            public List<(uint Code, uint Data)> Writes;
            private uint _lastStatusRequest;

            protected override NtStatus SetVCPValue(uint code, uint data, IntPtr? handle = null)
            {
                Writes.Add((code, data));
                if (code == 0xE1)
                    _lastStatusRequest = data;
                return NtStatus.STATUS_SUCCESS;
            }

            protected override Task<object> GetVCPValueAsync(uint code, IntPtr? handle = null)
            {
                object value = code == 0x62 ? VolumeReading
                    : code == 0xE1 && StatusReplies.TryGetValue(_lastStatusRequest, out var reply) ? reply
                    : null;
                return Task.FromResult(value);
            }

            public override Task TaskDelay(int time) => Task.CompletedTask;
        }

        private static RecordingAudioModel NewModel(uint volume)
        {
            var model = (RecordingAudioModel)RuntimeHelpers.GetUninitializedObject(typeof(RecordingAudioModel));
            model.Writes = new List<(uint, uint)>();
            // USB audio reports present but the hub does not, so volume goes over VCP 0x62.
            model.StatusReplies = new Dictionary<uint, uint> { [0xDF00] = 0x5F21, [0xF900] = 0x0000 };
            model.VolumeReading = volume;
            return model;
        }

        [Fact]
        public async Task VolumeGoesOverVcpUnlessUsbAudioAndHubAreBothConnected()
        {
            var model = NewModel(35);
            Assert.Equal(35, await model.GetVolumeFromMonitor());

            model.Writes.Clear();
            await model.SetVolumeToMonitor(40);
            // USB-audio and hub queries on 0xE1, then the level on 0x62.
            Assert.Equal(new List<(uint, uint)> { (0xE1, 0xDF00), (0xE1, 0xF900), (0x62, 40) }, model.Writes);

            // A reading above 100 is no volume at all.
            Assert.Null(await NewModel(101).GetVolumeFromMonitor());
            Assert.Equal(100, await NewModel(100).GetVolumeFromMonitor());
        }
    }
}

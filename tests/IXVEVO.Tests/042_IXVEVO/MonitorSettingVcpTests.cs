using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Models;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using Xunit;

namespace IXVEVO.Tests.AccessoryMonitorDisplay
{
    // The models' constructors look up connected monitors, so they are made without one; the
    // paths tested read no constructor state. Only the VCP read/write calls are replaced.
    public class MonitorSettingVcpTests
    {
        private class RecordingSettingModel : AccessoryMonitorSettingControlModel
        {
            public RecordingSettingModel() : base(DisplayProductEnum.UNKNOWN) { }

            public uint? AdaptiveSyncReading;
            public List<(uint Code, uint Data)> Writes;

            protected override NtStatus SetVCPValue(uint code, uint data, IntPtr? handle = null)
            {
                Writes.Add((code, data));
                return NtStatus.STATUS_SUCCESS;
            }

            protected override Task<object> GetVCPValueAsync(uint code, IntPtr? handle = null)
                => Task.FromResult<object>(code == 0xEC ? AdaptiveSyncReading : null);

            public override Task TaskDelay(int time) => Task.CompletedTask;
        }

        private class RecordingOverlayModel : AccessoryMonitorOverlayControlModel
        {
            public RecordingOverlayModel() : base(DisplayProductEnum.UNKNOWN) { }

            public List<(uint Code, uint Data, IntPtr? Handle)> Writes;

            protected override NtStatus SetVCPValue(uint code, uint data, IntPtr? handle = null)
            {
                Writes.Add((code, data, handle));
                return NtStatus.STATUS_SUCCESS;
            }

            public override Task TaskDelay(int time) => Task.CompletedTask;
        }

        private static T Uninitialized<T>() => (T)RuntimeHelpers.GetUninitializedObject(typeof(T));

        [Fact]
        public async Task TimerMinutesGoToTheChosenMonitor()
        {
            var model = Uninitialized<RecordingOverlayModel>();
            model.Writes = new List<(uint, uint, IntPtr?)>();
            var monitor = new IntPtr(7);

            await model.SetTimerBehavior(TimerAction.SetMinutes_Preset, TimerType.Countdown, false, 10, monitor);

            Assert.Equal(new List<(uint, uint, IntPtr?)> { (0xF4, 0x705, monitor) }, model.Writes);
        }

        [Fact]
        public async Task ApplyWritesEachSettingAsItsVcpCodeInOrder()
        {
            var model = Uninitialized<RecordingSettingModel>();
            model.Writes = new List<(uint, uint)>();
            model.AdaptiveSyncReading = 0; // monitor already has adaptive sync off

            await model.SetDisplayConfiguration(new SettingDataInfo
            {
                ResponseTime = ResponseTime.Lv03,
                ShadowBoostingStatus = OnOffSwitch.On,
                EdgeEnhancementStatus = OnOffSwitch.Off,
                AdaptiveSyncStatus = OnOffSwitch.Off,
                MPRTValue = MPRTLevel.Lv02,
                DisplayBrightness = 70,
                DisplayContrast = 55,
            });

            Assert.Equal(new List<(uint, uint)>
            {
                (0xEB, 3),          // response time: enum value + 1
                (0xE9, 1024 + 1),   // shadow boosting on
                (0xE9, 769 + 0),    // edge enhancement off
                (0xEC, 0x8000),     // adaptive-sync read request; no write as it already matches
                (0xE9, 0),          // MPRT off before brightness and contrast
                (0x10, 70),
                (0x12, 55),
                (0xE9, 4),          // MPRT restored: level + 2
            }, model.Writes);
        }

        [Fact]
        public void AdaptiveSyncReadingsAndSetCodesFollowTheMonitorVersion()
        {
            var plain = Uninitialized<AccessoryMonitorSettingControlModel>();
            Assert.Equal(OnOffSwitch.Off, plain.AdaptiveOrFreeSyncValueCovert(0));
            Assert.Equal(OnOffSwitch.Off, plain.AdaptiveOrFreeSyncValueCovert(6));
            Assert.Equal(OnOffSwitch.On, plain.AdaptiveOrFreeSyncValueCovert(1));
            Assert.Equal(OnOffSwitch.On, plain.AdaptiveOrFreeSyncValueCovert(7));
            Assert.Equal(1u, plain.AdaptiveOrFreeSyncSetCodeCovert(OnOffSwitch.On, 0));
            Assert.Equal(7u, plain.AdaptiveOrFreeSyncSetCodeCovert(OnOffSwitch.On, 6));
            Assert.Equal(6u, plain.AdaptiveOrFreeSyncSetCodeCovert(OnOffSwitch.Off, 7));

            // MegaDrive reports a bit field: only bit 0 counts, and set codes are never shifted.
            var detail = Uninitialized<MegaDriveSettingControlModel>();
            Assert.Equal(OnOffSwitch.Off, detail.AdaptiveOrFreeSyncValueCovert(6));
            Assert.Equal(OnOffSwitch.On, detail.AdaptiveOrFreeSyncValueCovert(3));
            Assert.Equal(1u, detail.AdaptiveOrFreeSyncSetCodeCovert(OnOffSwitch.On, 6));
        }
    }
}

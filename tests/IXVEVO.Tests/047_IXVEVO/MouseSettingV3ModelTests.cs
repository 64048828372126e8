using System.Collections.Generic;
using System.Runtime.CompilerServices;
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Models;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Xunit;

namespace IXVEVO.Tests.AccessoryMouseSettingV3
{
    public class MouseSettingV3ModelTests
    {
        private static DPIData Dpi()
        {
            var dpi = new DPIData();
            dpi.SetDefaultDPI(new List<int> { 8, 16, 32, 48, 64, 96, 128, 160 }, 8);
            return dpi;
        }

        // The model's constructor opens its profile storage (the Windows Runtime's ApplicationData),
        // which the comparison does not use.
        [Fact]
        public void AnyEditedSettingCountsAsAPendingChange()
        {
            var model = (Drake2SettingControlModel)RuntimeHelpers.GetUninitializedObject(typeof(Drake2SettingControlModel));
            model.OriginalDeviceInfo = new DeviceInfo { _reportRateLevel = 0, _resolutionLevel = 1, _liftCutOffLevel = 1 };
            model.CurrentDeviceInfo = new DeviceInfo { _reportRateLevel = 0, _resolutionLevel = 1, _liftCutOffLevel = 1 };
            model.OriginalDpiInfo = Dpi();
            model.CurrentDpiInfo = Dpi();
            model.OriginalMotionData = new MouseMotionData { AccelerationValue = 5, PrecisionPointer = true };
            model.CurrentMotionData = new MouseMotionData { AccelerationValue = 5, PrecisionPointer = true };
            Assert.False(model.CompareWithOriginalSettings());

            // Every DPI level the mouse uses counts, the first one included.
            foreach (var level in new[] { DPILv.LV_01, DPILv.LV_08 })
            {
                model.CurrentDpiInfo = Dpi();
                model.CurrentDpiInfo.SetDPIValue(level, 200);
                Assert.True(model.CompareWithOriginalSettings());
            }
            model.CurrentDpiInfo = Dpi();

            model.CurrentDeviceInfo._reportRateLevel = 3;
            Assert.True(model.CompareWithOriginalSettings());
            model.CurrentDeviceInfo._reportRateLevel = 0;

            model.CurrentMotionData.AccelerationValue = 7;
            Assert.True(model.CompareWithOriginalSettings());
            // A change reported by the system moves the saved side, so nothing is pending.
            model.SyncMotionDataFromEvent(0x71u, 7u);
            Assert.False(model.CompareWithOriginalSettings());
        }
    }
}

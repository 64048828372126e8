using System;
using System.Collections.Generic;
using System.IO;
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Models;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Xunit;

namespace IXVEVO.Tests.AccessoryMouseSettingV3
{
    [Collection("LocalAppDataFolder")]
    public class MouseSettingV3ModelTests
    {
        private static DPIData Dpi()
        {
            var dpi = new DPIData();
            dpi.SetDefaultDPI(new List<int> { 8, 16, 32, 48, 64, 96, 128, 160 }, 8);
            return dpi;
        }

        // The model's profile storage reads the Windows Runtime's ApplicationData.
        [IXVEVO.Tests.Cryptography.WindowsOnlyFact]
        public void AnyEditedSettingCountsAsAPendingChange()
        {
            string folder = Path.Combine(Path.GetTempPath(), "kbmouse-msv3-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            try
            {
                var model = new Drake2SettingControlModel
                {
                    OriginalDeviceInfo = new DeviceInfo { _reportRateLevel = 0, _resolutionLevel = 1, _liftCutOffLevel = 1 },
                    CurrentDeviceInfo = new DeviceInfo { _reportRateLevel = 0, _resolutionLevel = 1, _liftCutOffLevel = 1 },
                    OriginalDpiInfo = Dpi(),
                    CurrentDpiInfo = Dpi(),
                    OriginalMotionData = new MouseMotionData { AccelerationValue = 5, PrecisionPointer = true },
                    CurrentMotionData = new MouseMotionData { AccelerationValue = 5, PrecisionPointer = true },
                };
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
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", previous);
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }
    }
}

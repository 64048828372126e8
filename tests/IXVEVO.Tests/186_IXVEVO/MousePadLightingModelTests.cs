using System;
using System.IO;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Models;
using Xunit;

namespace IXVEVO.Tests.AccessoryMousePadLighting
{
    [Collection("LocalAppDataFolder")]
    public class MousePadLightingModelTests
    {
        // The model's profile storage reads the Windows Runtime's ApplicationData.
        [IXVEVO.Tests.Cryptography.WindowsOnlyFact]
        public void DiscardDropsPendingEditsBackToTheAppliedSettings()
        {
            string folder = Path.Combine(Path.GetTempPath(), "kbmouse-pad-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            try
            {
                var model = new AccessoryMousePadLightingControlModel { SelectedZone = LedZone.Pad };
                var applied = model.GetAppliedSettings<StaticLightingSettings>();
                var cached = model.GetCachedSettings<StaticLightingSettings>();
                applied[LedZone.Logo] = new StaticLightingSettings { ARGB = "#FFFF0000" };
                applied[LedZone.Pad] = new StaticLightingSettings { ARGB = "#FFFF0000" };
                cached[LedZone.Logo] = new StaticLightingSettings { ARGB = "#FF00FF00" };
                cached[LedZone.Pad] = new StaticLightingSettings { ARGB = "#FF0000FF" };

                model.DiscardChangesForSelectedZone<StaticLightingSettings>();
                Assert.Equal("#FFFF0000", cached[LedZone.Pad].ARGB);
                Assert.NotSame(applied[LedZone.Pad], cached[LedZone.Pad]);
                Assert.Equal("#FF00FF00", cached[LedZone.Logo].ARGB);
                Assert.True(model.CompareSettings(cached[LedZone.Pad], applied[LedZone.Pad]));
                Assert.False(model.CompareSettings(cached[LedZone.Logo], applied[LedZone.Logo]));

                model.DiscardChangesForAllZones<StaticLightingSettings>();
                Assert.Equal("#FFFF0000", cached[LedZone.Logo].ARGB);

                // The mode/brightness choice has no per-zone discard.
                var mainApplied = model.GetAppliedSettings<MainSettings>();
                var mainCached = model.GetCachedSettings<MainSettings>();
                mainApplied[LedZone.Pad] = new MainSettings { Mode = LightingMode.Static };
                mainCached[LedZone.Pad] = new MainSettings { Mode = LightingMode.Animation };
                model.DiscardChangesForSelectedZone<MainSettings>();
                Assert.Equal(LightingMode.Animation, mainCached[LedZone.Pad].Mode);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", previous);
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }
    }
}

using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Models;
using Xunit;

namespace IXVEVO.Tests.AccessoryMousePadLighting
{
    public class MousePadLightingModelTests
    {
        // The model's field initializer opens the profile storage (Windows Runtime ApplicationData);
        // discard reads only the three SettingData fields, so the model is built without it.
        private static AccessoryMousePadLightingControlModel ModelWithoutStorage()
        {
            var model = (AccessoryMousePadLightingControlModel)RuntimeHelpers.GetUninitializedObject(typeof(AccessoryMousePadLightingControlModel));
            foreach (FieldInfo field in typeof(AccessoryMousePadLightingControlModel).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(SettingData<>)))
            {
                field.SetValue(model, Activator.CreateInstance(field.FieldType));
            }
            return model;
        }

        [Fact]
        public void DiscardDropsPendingEditsBackToTheAppliedSettings()
        {
            var model = ModelWithoutStorage();
            model.SelectedZone = LedZone.Pad;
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
    }
}

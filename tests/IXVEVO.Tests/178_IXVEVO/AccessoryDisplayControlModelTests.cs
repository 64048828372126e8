using System;
using System.Runtime.CompilerServices;
using IXVEVO.Omen.AccessoryDisplayPerformanceModule.Models;
using Xunit;

namespace IXVEVO.Tests.AccessoryDisplayPerformance
{
    // The model's constructor looks up connected monitors, so it is made without one; no monitor
    // is found, so every monitor read fails.
    public class AccessoryDisplayControlModelTests
    {
        private class NoMonitorModel : AccessoryDisplayControlModel
        {
            public NoMonitorModel() : base(default) { }

            protected override IntPtr? GetConnectedDisplay() => null;
        }

        [Fact]
        public void UnreadableModeGivesTheFirstModelsDefaults()
        {
            var model = (NoMonitorModel)RuntimeHelpers.GetUninitializedObject(typeof(NoMonitorModel));

            Assert.Same(PerformanceDefaultDataHelper.DefaultDataTable[1], model.GetDefaultData());
        }
    }
}

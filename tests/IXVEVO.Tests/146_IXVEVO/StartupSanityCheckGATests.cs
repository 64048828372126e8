using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Xunit;

namespace IXVEVO.Tests.CoreUICommon
{
    public class StartupSanityCheckGATests
    {
        // Stands in for the analytics service, its tracker and the event builder: it keeps each
        // event's category, action and label and sends nothing.
        public class Recorder : DispatchProxy
        {
            public static readonly List<string> Events = new List<string>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                switch (method.Name)
                {
                    case "get_" + nameof(IAnalyticsService.AnaLibTrackEvent):
                        return Create<IAnalyticsLibraryTrackEvent, Recorder>();
                    case nameof(IAnalyticsLibraryTrackEvent.SetEventAnalytics):
                        lock (Events) Events.Add($"{args[0]}/{args[1]}/{args[2]}");
                        return Create<IEventAnalyticsBuilder, Recorder>();
                }
                if (method.ReturnType == typeof(Task)) return Task.CompletedTask;
                return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            }
        }

        [Fact]
        public async Task AnErrorScreenClickIsSentWithItsCategoryActionAndLabel()
        {
            AnalyticsLocator.SetAnalyticsService(DispatchProxy.Create<IAnalyticsService, Recorder>());

            await StartupSanityCheckGA.TrackEvent(StartupSanityCheckGA.Category.FusionDriver,
                StartupSanityCheckGA.Action.Update_Clicked, StartupSanityCheckGA.Label.FusionDeviceNotFound);

            lock (Recorder.Events)
            {
                Assert.Contains("FusionDriver/Update_Clicked/FusionDeviceNotFound", Recorder.Events);
            }
        }
    }
}

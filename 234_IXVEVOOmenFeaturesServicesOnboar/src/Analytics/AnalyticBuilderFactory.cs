/*
 * Public entry point that turns plain arguments into builders for events, exceptions, timings and
 * views, each call delegating to that builder's internal Create method. The overload taking an
 * Exception passes on only its Message. The TimeSpan timing overload converts the time to whole
 * milliseconds and then calls the uint overload.
 */
using System;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics.Builders;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics.Parameters;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics {
    public static class AnalyticBuilderFactory {
        public static IEventAnalyticBuilder CreateEventAnalyticBuilder(string category, string action, string label = "", long value = 0) {
            return EventAnalyticBuilder.Create(category, action, label, value);
        }

        public static IExceptionAnalyticBuilder CreateExceptionAnalyticBuilder(Exception exception, bool isFatal) {
            return CreateExceptionAnalyticBuilder(exception.Message, isFatal);
        }

        public static IExceptionAnalyticBuilder CreateExceptionAnalyticBuilder(string description, bool isFatal) {
            return ExceptionAnalyticBuilder.Create(description, isFatal);
        }

        public static ITimingAnalyticBuilder CreateTimingAnalyticBuilder(string category, string variable, TimeSpan? time = null, string label = "") {
            // A null time becomes zero, and the uint cast drops fractional milliseconds: 1.5
            // seconds gives TotalMilliseconds 1500.0 and a time of 1500, while 2.7 ms gives 2.
            return CreateTimingAnalyticBuilder(category, variable, (uint)(time ?? TimeSpan.Zero).TotalMilliseconds, label);
        }

        public static ITimingAnalyticBuilder CreateTimingAnalyticBuilder(string category, string variable, uint time = 0, string label = "") {
            return TimingAnalyticBuilder.Create(category, variable, time, label);
        }

        public static IViewAnalyticBuilder CreateViewAnalyticBuilder(string currentDisplay = "") {
            return ViewAnalyticBuilder.Create(currentDisplay);
        }
    }
}

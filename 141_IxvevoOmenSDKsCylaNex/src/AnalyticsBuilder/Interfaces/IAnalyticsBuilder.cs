/*
 * Contracts for fluent builders that stage an analytics hit and then send it. Custom dimensions
 * can be set on any builder. Each derived interface adds one typed step (event, view, error or
 * timing) that returns its own interface, so calls can be chained. A hit can be sent normally,
 * sent by force, or sent through a given provider. GetEventId exposes the id of the hit.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.AnalyticsTracking.Providers;
using Ixvevo.Omen.SDKs.CylaNex.Internal;

namespace Ixvevo.Omen.SDKs.CylaNex.AnalyticsBuilder.Interfaces
{
    public interface IAnalyticsBuilder
    {
        IAnalyticsBuilder SetCustomDimension(int index, string customDimensionValue);

        string GetEventId();

        Task SendAsync();

        Task ForceSendAsync();

        Task SendAsync(IAnalyticsProvider analyticsProvider);
    }

    public interface IEventAnalyticsBuilder : IAnalyticsBuilder
    {
        IEventAnalyticsBuilder Event(string category, string action, string label, long value = 0L);
    }

    public interface IViewAnalyticsBuilder : IAnalyticsBuilder
    {
        IViewAnalyticsBuilder View(string currentView);
    }

    public interface IErrorAnalyticsBuilder : IAnalyticsBuilder
    {
        IErrorAnalyticsBuilder Error(string category, string action, string label, long value);
    }

    public interface ITimingAnalyticsBuilder : IAnalyticsBuilder
    {
        ITimingAnalyticsBuilder Timing(string category, string action, string label, uint trackingTimeMilliseconds);
    }
}

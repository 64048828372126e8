/*
 * Contract for tracing an EventSource into a file and then stopping that tracing.
 */
using System.Diagnostics.Tracing;

namespace Ixvevo.Omen.SDKs.CylaNex
{
    public interface IAnalyticsLibrarySlab
    {
        void StartTracing(EventSource source, string filePath);
        void StopTracing();
    }
}

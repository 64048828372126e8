// Stands in for the Intel XTU benchmark SDK (namespace Intel.Benchmark.SDK.Profile).
// Plain stand-in: without the XTU service no benchmark runs, so the events are never raised.
using System;

namespace Intel.Benchmark.SDK.Profile
{
    public class BenchmarkLibrary
    {
        public static BenchmarkLibrary Instance { get; } = new BenchmarkLibrary();

        private BenchmarkLibrary()
        {
        }

        public event Action<XtuBenchmarkData> BenchmarkfullRunCompleted;
        public event Action<double> BenchMarkPercentDone;

        public void Initialize()
        {
        }

        public bool IsBenchmarkRunning()
        {
            return false;
        }

        public void StartBenchmarkRun()
        {
        }

        public void StopBenchmarkRun(bool cancel)
        {
        }
    }

    public class XtuBenchmarkData
    {
        public string BenchmarkId { get; set; }
        public decimal BenchmarkScore { get; set; }
        public decimal HighestCpuTemperature { get; set; }
        public decimal MaxCpuFrequency { get; set; }
        public string Status { get; set; }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using IXVEVO.Omen.Core.Logger;
using Xunit;

namespace IXVEVO.Tests.OmenCoreLogger
{
    public class OmenCoreLoggerTests
    {
        [Fact]
        public void TraceLineIsWrittenToTheLogFileAndReadBack()
        {
            var dataDirectory = Path.Combine(Path.GetTempPath(), "omen-log-" + Guid.NewGuid().ToString("N"));
            try
            {
                // Same call form as the background app: data directory, folder, file name.
                Pl1ClipLogConfig.Instance.StartTracing(Pl1ClipTrace.Log, dataDirectory, "HPOMEN", "Pl1Clip_.log", 30d, false, false);
                Pl1ClipTrace.Log.Info("clip line 42");
                Pl1ClipTrace.Log.Debug("debug line");
                // Stopping disposes the buffered sink, which flushes the line to disk.
                Pl1ClipLogConfig.Instance.StopTracing();

                // Daily rolling puts the date into the name: Pl1Clip_yyyyMMdd.log.
                var files = Directory.GetFiles(Path.Combine(dataDirectory, "HPOMEN"), "Pl1Clip_*.log");
                var text = File.ReadAllText(Assert.Single(files));

                var line = text.Split('\n').Single(l => l.Contains("clip line 42"));
                Assert.Contains("[INF]", line);
                Assert.Contains("[PID: " + Environment.ProcessId + "]", line);
                Assert.Contains("[TID: ", line);
                if (!Debugger.IsAttached)
                {
                    // Outside a debugger the minimum level is Information.
                    Assert.DoesNotContain("debug line", text);
                }
            }
            finally
            {
                Pl1ClipLogConfig.Instance.StopTracing();
                Pl1ClipTrace.Log.Dispose();
                if (Directory.Exists(dataDirectory))
                {
                    Directory.Delete(dataDirectory, true);
                }
            }
        }
    }
}

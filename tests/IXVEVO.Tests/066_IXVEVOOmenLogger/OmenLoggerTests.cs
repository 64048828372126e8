using System;
using System.IO;
using IXVEVO.Omen.Logger;
using Xunit;

namespace IXVEVO.Tests.OmenLogger
{
    public class OmenLoggerTests
    {
        [Fact]
        public void StartTracingRejectsBadLimitsAndASecondStart()
        {
            var file = Path.Combine(Path.GetTempPath(), "omen-log-" + Guid.NewGuid().ToString("N"), "app.log");
            var config = new LogConfig();
            using (var trace = new Trace())
            {
                Assert.Throws<ArgumentException>(() => config.StartTracing(trace, file, maxFileSize: 0));
                Assert.Throws<ArgumentException>(() => config.StartTracing(trace, file, maxArchivedFiles: -1));
                Assert.Null(trace.LoggerAdapter);

                config.StartTracing(trace, file);
                Assert.NotNull(trace.LoggerAdapter);
                Assert.Throws<InvalidOperationException>(() => config.StartTracing(new Trace(), file));
                config.StopTracing();
            }

            if (Directory.Exists(Path.GetDirectoryName(file)))
            {
                Directory.Delete(Path.GetDirectoryName(file), true);
            }
        }

        [Fact]
        public void ASecondStartWithoutTraceFlushesAndClosesTheFirstLog()
        {
            var folder = Path.Combine(Path.GetTempPath(), "omen-log-" + Guid.NewGuid().ToString("N"));
            var config = new LogConfig();
            config.StartTracing(Path.Combine(folder, "first.log"));
            config.Logger.Information("written before the restart");

            config.StartTracing(Path.Combine(folder, "second.log"));

            var firstFile = Directory.GetFiles(folder, "first*.log")[0];
            Assert.Contains("written before the restart", File.ReadAllText(firstFile));
            config.StopTracing();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TraceBeforeInitializeWritesNothingAndDoesNotThrow()
        {
            var trace = new Trace();
            trace.Info("nowhere");
            trace.Error(new InvalidOperationException("x"), "nowhere");
            Assert.Throws<ArgumentNullException>(() => trace.Initialize(null));
        }
    }
}

// Stands in for the Semantic Logging sinks (Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Sinks)
// and their extension methods ConsoleLog.LogToConsole and RollingFlatFileLog.LogToRollingFlatFile.
// The rolling file sink writes each formatted event to a file and, when the file passes its size
// limit or its roll time, moves it to an archive named with a timestamp and starts a new one.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Sinks;

namespace Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Sinks
{
    public enum RollFileExistsBehavior
    {
        /// <summary>A sequence number is added to the archive name until it is unique.</summary>
        Increment
    }

    public enum RollInterval
    {
        None,
        Day,
        Midnight
    }

    public sealed class ConsoleSink : IObserver<EventEntry>
    {
        private readonly IEventTextFormatter _formatter;
        private readonly object _sync = new object();

        public ConsoleSink(IEventTextFormatter formatter)
        {
            _formatter = formatter ?? new EventTextFormatter();
        }

        public void OnNext(EventEntry value)
        {
            var text = new StringWriter(CultureInfo.InvariantCulture);
            _formatter.WriteEvent(value, text);
            lock (_sync)
            {
                Console.Out.Write(text.ToString());
            }
        }

        public void OnCompleted()
        {
            Console.Out.Flush();
        }

        public void OnError(Exception error)
        {
            OnCompleted();
        }
    }

    public sealed class RollingFlatFileSink : IObserver<EventEntry>, IDisposable
    {
        private readonly object _sync = new object();
        private readonly FileInfo _file;
        private readonly long _rollSizeBytes;
        private readonly string _timestampPattern;
        private readonly RollInterval _rollInterval;
        private readonly IEventTextFormatter _formatter;
        private readonly int _maxArchivedFiles;
        private readonly bool _isAsync;
        private StreamWriter _writer;
        private DateTime? _nextRoll;
        private Task _pending = Task.CompletedTask;

        public RollingFlatFileSink(string fileName, int rollSizeKB, string timestampPattern, RollFileExistsBehavior rollFileExistsBehavior,
            RollInterval rollInterval, IEventTextFormatter formatter, int maxArchivedFiles, bool isAsync)
        {
            _file = new FileInfo(Environment.ExpandEnvironmentVariables(fileName));
            _rollSizeBytes = rollSizeKB * 1024L;
            _timestampPattern = timestampPattern;
            _rollInterval = rollInterval;
            _formatter = formatter ?? new EventTextFormatter();
            _maxArchivedFiles = maxArchivedFiles;
            _isAsync = isAsync;
            Directory.CreateDirectory(_file.DirectoryName);
        }

        public void OnNext(EventEntry value)
        {
            var text = new StringWriter(CultureInfo.InvariantCulture);
            _formatter.WriteEvent(value, text);
            var entry = text.ToString();
            if (_isAsync)
            {
                lock (_sync)
                {
                    _pending = _pending.ContinueWith(_ => Write(entry), TaskScheduler.Default);
                }
            }
            else
            {
                Write(entry);
            }
        }

        public void OnCompleted()
        {
            Dispose();
        }

        public void OnError(Exception error)
        {
            Dispose();
        }

        public void Dispose()
        {
            Task pending;
            lock (_sync)
            {
                pending = _pending;
            }
            pending.Wait();
            lock (_sync)
            {
                _writer?.Dispose();
                _writer = null;
            }
        }

        private void Write(string entry)
        {
            lock (_sync)
            {
                try
                {
                    var now = DateTime.Now;
                    var length = _writer != null ? _writer.BaseStream.Length : (File.Exists(_file.FullName) ? new FileInfo(_file.FullName).Length : 0);
                    if (_nextRoll == null)
                    {
                        _nextRoll = NextRoll(File.Exists(_file.FullName) ? File.GetCreationTime(_file.FullName) : now);
                    }
                    if ((_rollSizeBytes > 0 && length > 0 && length + Encoding.UTF8.GetByteCount(entry) > _rollSizeBytes)
                        || (_nextRoll != null && now >= _nextRoll))
                    {
                        Roll(now);
                    }
                    if (_writer == null)
                    {
                        var stream = new FileStream(_file.FullName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                        _writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
                    }
                    _writer.Write(entry);
                }
                catch (IOException)
                {
                    // A log line that cannot be written is dropped; logging never stops the caller.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        private DateTime? NextRoll(DateTime from)
        {
            switch (_rollInterval)
            {
                case RollInterval.Day:
                    return from.AddDays(1);
                case RollInterval.Midnight:
                    return from.Date.AddDays(1);
                default:
                    return null;
            }
        }

        private void Roll(DateTime now)
        {
            _writer?.Dispose();
            _writer = null;
            if (File.Exists(_file.FullName))
            {
                var directory = _file.DirectoryName;
                var baseName = Path.GetFileNameWithoutExtension(_file.Name);
                var extension = _file.Extension;
                var stamp = string.IsNullOrEmpty(_timestampPattern) ? string.Empty : "." + now.ToString(_timestampPattern, CultureInfo.InvariantCulture);
                var archive = Path.Combine(directory, baseName + stamp + extension);
                for (int i = 1; File.Exists(archive); i++)
                {
                    archive = Path.Combine(directory, baseName + stamp + "." + i + extension);
                }
                File.Move(_file.FullName, archive);
                PurgeArchives(directory, baseName, extension);
            }
            var created = File.Create(_file.FullName);
            created.Dispose();
            File.SetCreationTime(_file.FullName, now);
            _nextRoll = NextRoll(now);
        }

        private void PurgeArchives(string directory, string baseName, string extension)
        {
            if (_maxArchivedFiles <= 0)
            {
                return;
            }
            var archives = Directory.GetFiles(directory, baseName + ".*" + extension)
                .Where(f => !string.Equals(Path.GetFullPath(f), _file.FullName, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(File.GetLastWriteTime)
                .Skip(_maxArchivedFiles);
            foreach (var old in archives)
            {
                try
                {
                    File.Delete(old);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.SemanticLogging
{
    public static class ConsoleLog
    {
        public static SinkSubscription<ConsoleSink> LogToConsole(this IObservable<EventEntry> eventStream, IEventTextFormatter formatter = null)
        {
            var sink = new ConsoleSink(formatter);
            return new SinkSubscription<ConsoleSink>(eventStream.Subscribe(sink), sink);
        }
    }

    public static class RollingFlatFileLog
    {
        public static SinkSubscription<RollingFlatFileSink> LogToRollingFlatFile(this IObservable<EventEntry> eventStream, string fileName,
            int rollSizeKB, string timestampPattern, RollFileExistsBehavior rollFileExistsBehavior, RollInterval rollInterval,
            IEventTextFormatter formatter = null, int maxArchivedFiles = 0, bool isAsync = false)
        {
            var sink = new RollingFlatFileSink(fileName, rollSizeKB, timestampPattern, rollFileExistsBehavior, rollInterval,
                formatter, maxArchivedFiles, isAsync);
            return new SinkSubscription<RollingFlatFileSink>(eventStream.Subscribe(sink), sink);
        }
    }
}

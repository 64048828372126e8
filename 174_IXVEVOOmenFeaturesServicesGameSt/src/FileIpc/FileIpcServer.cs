/*
 * Hosts service objects for file-based calls: each registered channel's directory is watched for
 * "*.request" files, and each request runs the named method by reflection and is answered with a
 * FileIpcResponse file. RegisterService must come before Start, because Start only enables the
 * watchers registered so far, after emptying each directory and writing a ".connect" file into it.
 * Start then begins three background loops. Request paths travel from watcher events through
 * _workQueue to ProcessMessage, while pushed messages go from GenerateCallbackFile and
 * GenerateDurationFile into keyed dictionaries that two loops write out every 100 ms.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Permissions;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc
{
    public class FileIpcServer
    {        
        /// <summary>
        /// Keys ignore case, so channel names differing only in case count as one channel; Add
        /// throws if a channel is registered twice.
        /// </summary>
        private readonly Dictionary<string, List<FileSystemWatcher>> _mapChannelwatchers;
        /// <summary>
        /// Service objects and their types share the simple type name as key, the same name the
        /// client sends as Service; a second type with that name replaces the first.
        /// </summary>
        private readonly Dictionary<string, object> _services;
        private readonly Dictionary<string, Type> _types;
        private readonly ConcurrentQueue<string> _workQueue;
        /// <summary>
        /// Keyed by message Id and package name, with the target file path and response as value,
        /// so a newer pending message for a key replaces an older one not yet written.
        /// </summary>
        private readonly ConcurrentDictionary<ValueTuple<IPCMessageType, string>, Tuple<string, FileIpcResponse>> _callbackQueue; // <Tuple<<FilePath>, fileResponse>>
        private readonly ConcurrentDictionary<ValueTuple<IPCMessageType, string>, Tuple<string, FileIpcResponse>> _durationQueue; // <Tuple<<FilePath>, fileResponse>>

        public FileIpcServer()
        {
            _mapChannelwatchers = new Dictionary<string, List<FileSystemWatcher>>(StringComparer.InvariantCultureIgnoreCase);
            _services = new Dictionary<string, object>();
            _types = new Dictionary<string, Type>();
            _workQueue = new ConcurrentQueue<string>();
            _callbackQueue = new ConcurrentDictionary<ValueTuple<IPCMessageType, string>, Tuple<string, FileIpcResponse>>();
            _durationQueue = new ConcurrentDictionary<ValueTuple<IPCMessageType, string>, Tuple<string, FileIpcResponse>>();
        }
        
        ~FileIpcServer()
        {         
        }

        /// <summary>
        /// A null instance is logged and ignored. The watcher is created with events off, so no
        /// request is seen until Start enables it.
        /// </summary>
        public void RegisterService<T>(T instance, string channelName)
        {
            LoggingExtensions.LogInfo(this, "RegisterService Enter");
            if (instance == null)
            {
                LoggingExtensions.LogError(this, "Instance must implement service interface");
                return;
            }

            _services[typeof(T).Name] = instance;
            // Kept beside the instance so ProcessMessage can limit calls to methods declared on T.
            _types[typeof(T).Name] = typeof(T);

            var channelDirectory = Utilities.GetChannelDirectory(channelName);
            LoggingExtensions.LogInfo(this, "Utilities.GetChannelDirectory: " + channelDirectory);
            var fileWatcher = new FileSystemWatcher(channelDirectory, "*.request")
            {
                NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.CreationTime
            };

            fileWatcher.Changed += OnMessageReceived;
            _mapChannelwatchers.Add(channelName, new List<FileSystemWatcher>() {
                fileWatcher
            });
            LoggingExtensions.LogInfo(this, "RegisterService Exit");
        }

        /// <summary>
        /// Service removal and channel removal are independent, and an unknown type or channel name
        /// is simply skipped.
        /// </summary>
        public void DeRegisterService<T>(string channelName)
        {
            LoggingExtensions.LogInfo(this, "DeRegisterService Enter");
            _services.Remove(typeof(T).Name);
            _types.Remove(typeof(T).Name);

            if (_mapChannelwatchers.ContainsKey(channelName))
            {
                foreach (var fsw in _mapChannelwatchers[channelName])
                {
                    fsw.EnableRaisingEvents = false;
                }
                _mapChannelwatchers.Remove(channelName);
            }
            LoggingExtensions.LogInfo(this, "DeRegisterService Exit");
        }

        /// <summary>
        /// The map is copied first because each DeRegisterService call removes its channel while
        /// the loop runs; the type removed from the service maps is always IRpcMethods.
        /// </summary>
        public void DeRegisterAllServices()
        {
            foreach (var channelwatcher in _mapChannelwatchers.ToList())
            {
                DeRegisterService<IRpcMethods>(channelwatcher.Key);
            }
        }

        public void Start()
        {
            LoggingExtensions.LogInfo(this, "FileIpcServer Start Enter");
            foreach (var channelwatcher in _mapChannelwatchers)
            {
                foreach (var watcher in channelwatcher.Value)
                {
                    LoggingExtensions.LogInfo(this, "FileIpcServer: " + watcher.Path);
                    // Emptying comes first so leftover files from an earlier run are cleared
                    // without deleting the new connect file, and events are enabled only after
                    // both steps.
                    Utilities.EmptyDirectory(watcher.Path);

                    GenerateSdkConnectFile(watcher.Path);
                    watcher.EnableRaisingEvents = true;
                }
            }
            
            LoggingExtensions.LogInfo(this, "FileIpcServer try to create _workerThread");
            MonitorRequestQueue();

            LoggingExtensions.LogInfo(this, "FileIpcServer try to create _callbackThread");
            MonitorCallbackQueue();

            LoggingExtensions.LogInfo(this, "FileIpcServer try to create _durationThread");
            MonitorDurationQueue();
            LoggingExtensions.LogInfo(this, "FileIpcServer Start successfully");
        }

        /// <summary>
        /// Handles at most one request per 100 ms pass; exceptions, such as reading a duplicate
        /// path whose file was already deleted, are logged so the loop keeps running.
        /// </summary>
        private void MonitorRequestQueue()
        {
            Task.Run(async () =>
            {
                while (true)
                {
                    if (_workQueue.TryDequeue(out string fullPath))
                    {
                        try
                        {
                            ProcessMessage(fullPath);
                        }
                        catch (Exception e)
                        {
                            LoggingExtensions.LogError(this, $"ProcessMessage failed with {e.Message}.");
                        }
                    }
                    await Task.Delay(100);
                }
            });
        }

        private void MonitorCallbackQueue()
        {
            Task.Run(async () =>
            {
                while (true)
                {
                    // Works on a snapshot, so entries added while files are being written wait for
                    // the next pass.
                    foreach (var keyValue in _callbackQueue.ToArray())
                    {
                        Serializer.SerializeToFile(keyValue.Value.Item2, keyValue.Value.Item1);
                        _callbackQueue.TryRemove(keyValue.Key, out _);
                    }
                    await Task.Delay(100);
                }
            });
        }

        private void MonitorDurationQueue()
        {
            Task.Run(async () =>
            {
                while (true)
                {
                    foreach (var keyValue in _durationQueue.ToArray())
                    {
                        Serializer.SerializeToFile(keyValue.Value.Item2, keyValue.Value.Item1);
                        _durationQueue.TryRemove(keyValue.Key, out _);
                    }
                    await Task.Delay(100);
                }
            });
        }

        /// <summary>
        /// Writes a GUID-named ".connect" response into the folder that tells a client whether this
        /// process runs as administrator; a client watching that directory for "*.connect" receives
        /// it through its callback.
        /// </summary>
        private void GenerateSdkConnectFile(string folder)
        {
            LoggingExtensions.LogInfo(this, "FileIpcServer GenerateSdkConnectFile Enter");
            var responseFileName = Guid.NewGuid().ToString();
            var responseFilePath = Path.Combine(folder, responseFileName + ".connect");
            LoggingExtensions.LogInfo(this, "responseFilePath with " + responseFilePath);
            var retMsg = new TencentSDKConnectInfo
            {
                IsAdministrator = Utilities.IsAdministrator()
            };
            var retStrMsg = Serializer.SerializeToString(retMsg);

            var returnMessage = new FileIpcResponse
            {
                IsSuccessful = true,
                Error = string.Empty,
                ReturnValue = new IPCMessage
                {
                    Id = IPCMessageType.TencentSdkLaunchResponse,
                    Text = retStrMsg
                }
            };
            Serializer.SerializeToFile(returnMessage, responseFilePath);
            LoggingExtensions.LogInfo(this, "SerializeToFile with " + responseFilePath);
            LoggingExtensions.LogInfo(this, "FileIpcServer GenerateSdkConnectFile Exit");
        }

        private void OnMessageReceived(object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType != WatcherChangeTypes.Changed)
            {
                return;
            }

            // A single request write can raise several events, so the same path may be queued more
            // than once.
            _workQueue.Enqueue(e.FullPath);
        }

        /// <summary>
        /// Reads the request, calls the named method on the service registered under its Service
        /// name with Parameters as the only argument, and writes the result beside the request.
        /// </summary>
        private void ProcessMessage(string fullPath)
        {
            var message = Serializer.DeserializeFromFile<FileIpcRequest>(fullPath);

            // Invoke the method
            object ret = null;
            var exString = string.Empty;
            if (_services.TryGetValue(message.Service, out object obj) && obj != null)
            {
                var method = obj.GetType().GetMethod(message.Method);
                // The method must exist on both the registered type and the runtime type;
                // GetMethod by name alone throws on overloaded names, and the request loop logs
                // that.
                if (_types[message.Service].GetMethod(message.Method) != null && method != null)
                {
                    try
                    {
                        LoggingExtensions.LogInfo(this, $"FileIpcServer ProcessMessage with {message.Method}({message.Parameters}) in {fullPath} ");
                        // A method that throws surfaces here wrapped by reflection, and the full
                        // exception text becomes the response's Error.
                        ret = method.Invoke(obj, new List<object> { message.Parameters }.ToArray());
                    }
                    catch (Exception e)
                    {
                        exString = e.ToString();
                        LoggingExtensions.LogError(this, $"ProcessMessage failed with {exString}.");
                    }
                }
                else
                {
                    LoggingExtensions.LogError(this, $"ProcessMessage failed with Could not find method.");
                }
            }
            else
            {
                LoggingExtensions.LogError(this, $"ProcessMessage failed with Could not find service.");
            }

            try
            {
                var returnMessage = new FileIpcResponse
                {
                    IsSuccessful = exString == string.Empty,
                    Error = exString,
                    ReturnValue = ret as IPCMessage
                };
                Serializer.SerializeToFile(returnMessage, Utilities.GetCorrespondingFileName(fullPath));
                // The request is deleted after its response is written, so duplicate queue entries
                // for it fail to read and are only logged.
                File.Delete(fullPath);
            }
            catch (Exception e)
            {
                // If the response cannot be written as a FileIpcResponse, the exception text
                // becomes the file's plain content.
                File.WriteAllText(Utilities.GetCorrespondingFileName(fullPath), e.ToString());
                LoggingExtensions.LogError(this, $"ProcessMessage failed with {e.Message}.");
            }
        }
        /// <summary>
        /// Queues a successful response for the given channel and extension, and the loop draining
        /// targetQueue writes the file later. For example, two messages with the same Id and
        /// package name queued within one 100 ms pass leave only the second, under a fresh GUID
        /// path. A null message throws on Id and is logged.
        /// </summary>
        public void GenerateFile(
            string channelName,
            string fileExtension,
            IPCMessage retIpcMsg, 
            string strPkgName,
            ConcurrentDictionary<ValueTuple<IPCMessageType, string>, Tuple<string, FileIpcResponse>> targetQueue) {
            try
            {
                var returnMessage = new FileIpcResponse
                {
                    IsSuccessful = true,
                    Error = string.Empty,
                    ReturnValue = retIpcMsg
                };
                var channelDirectory = Utilities.GetChannelDirectory(channelName);

                var responseFileName = Guid.NewGuid().ToString();
                var responseFilePath = Path.Combine(channelDirectory, responseFileName + fileExtension);
                targetQueue.AddOrUpdate(
                    new ValueTuple<IPCMessageType, string>(retIpcMsg.Id, strPkgName),
                    key =>
                    {
                        return new Tuple<string, FileIpcResponse>(responseFilePath, returnMessage);
                    }, (key, existingVal) =>
                    {
                        return new Tuple<string, FileIpcResponse>(responseFilePath, returnMessage);
                    });
            }
            catch (Exception e)
            {
                LoggingExtensions.LogError(this, $"GenerateFile failed with {e.Message}.");
            }
        }
        /// <summary>
        /// Pairs the "FileIpc.FG.Messages" channel with ".callback", an extension a client proxy on
        /// that channel watches.
        /// </summary>
        public void GenerateCallbackFile(IPCMessage retIpcMsg, string strPkgName) {
            GenerateFile("FileIpc.FG.Messages", ".callback", retIpcMsg, strPkgName, _callbackQueue);
        }
        /// <summary>
        /// Pairs the "FileIpc.BG.Messages" channel with ".duration", the extension a client proxy
        /// on that channel watches.
        /// </summary>
        public void GenerateDurationFile(IPCMessage retIpcMsg, string strPkgName)
        { 
            GenerateFile("FileIpc.BG.Messages", ".duration", retIpcMsg, strPkgName, _durationQueue);
        }
    }
}

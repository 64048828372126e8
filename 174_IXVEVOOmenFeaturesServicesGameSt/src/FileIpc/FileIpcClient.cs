/*
 * Turns calls on a service interface into request files in a channel directory and waits for the
 * matching response file, and can also watch that directory for other file types pushed to the
 * client. GetServiceProxy picks the extra extensions from the channel name and wraps a Proxy<T> in
 * a dynamic interface proxy. The Proxy<T> constructor starts a background polling loop and one
 * watcher per extra extension. Watcher events put file paths on a shared queue, and the loop reads
 * each file once it has stopped changing and passes its message to the callback. Interface calls
 * go through Intercept, which blocks until SendMessage gets a response or times out.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Castle.DynamicProxy;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc
{
    public class FileIpcClient
    {


        /// <summary>
        /// Only the two channel names shown add extensions: "FileIpc.FG.Messages" watches
        /// ".connect" and ".callback" files, "FileIpc.BG.Messages" watches ".duration" files, and
        /// any other channel gets none, so its proxy only does request and response. T must be an
        /// interface, and the proxy has no target, so every call on it ends in Intercept.
        /// </summary>
        public static T GetServiceProxy<T>(string channelName, Action<IPCMessage> callback)
        {
            List<string> extraFileExtensions = new List<string>();
            if (channelName == "FileIpc.FG.Messages")
            {
                extraFileExtensions.Add(".connect");
                extraFileExtensions.Add(".callback");
            }
            else if (channelName == "FileIpc.BG.Messages")
            {
                extraFileExtensions.Add(".duration");
            }

            return (T)new ProxyGenerator().CreateInterfaceProxyWithoutTarget(typeof(T), new Proxy<T>(channelName, extraFileExtensions, callback));
        }

        /// <summary>
        /// Castle interceptor holding one channel's settings, its watchers and the queue of pushed
        /// files waiting to be read.
        /// </summary>
        public class Proxy<T> : IInterceptor
        {
            private readonly string _channelName;
            private readonly List<string> _extraFileExtensions;
            private readonly Action<IPCMessage> _callbackAction;
            private readonly List<FileSystemWatcher> _extraFileWatchers;
            /// <summary>
            /// Read only by Init, which runs inside the constructor, so changing it after
            /// construction neither starts nor stops watching.
            /// </summary>
            public bool IsAsyncMode { get; set; }
            /// <summary>
            /// Filled from watcher event threads and drained by the polling loop, so it must stay
            /// thread-safe; the same path can appear in it more than once.
            /// </summary>
            private readonly ConcurrentQueue<string> _workQueue = new ConcurrentQueue<string>();

            public Proxy(string channelName, List<string> extraFileExtensions, Action<IPCMessage> callbackAction)
            {
                IsAsyncMode = true;
                _channelName = channelName;
                _extraFileExtensions = extraFileExtensions;
                _callbackAction = callbackAction;
                _extraFileWatchers = new List<FileSystemWatcher>();

                Init();
            }

            /// <summary>
            /// Runs only when the proxy is collected, and then only turns off watcher events.
            /// </summary>
            ~Proxy()
            {
                Stop();
            }

            private void Init()
            {
                if (IsAsyncMode)
                {
                    // The loop starts even when there are no extra extensions, in which case
                    // nothing is ever queued.
                    MonitorResponseQueue();

                    var channelDirectory = Utilities.GetChannelDirectory(_channelName);
                    foreach (var fileExtension in _extraFileExtensions)
                    {
                        // The filter is "*" plus the extension, e.g. ".callback" gives
                        // "*.callback"; only the Changed event is subscribed, raised here for
                        // write-time or creation-time changes.
                        var newWatcher = new FileSystemWatcher(channelDirectory, "*" + fileExtension)
                        {
                            NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.CreationTime
                        };
                        newWatcher.Changed += OnMessageReceived;
                        newWatcher.EnableRaisingEvents = true;
                        _extraFileWatchers.Add(newWatcher);
                    }
                }
            }

            /// <summary>
            /// Only turns off watcher events: paths already queued are still read by the polling
            /// loop, and the watchers stay in the list.
            /// </summary>
            public virtual void Stop()
            {
                foreach (var fsw in _extraFileWatchers)
                {
                    fsw.EnableRaisingEvents = false;
                }
            }

            private void MonitorResponseQueue()
            {
                // Takes at most one path per 100 ms pass, so a burst of ten pushed files needs
                // about a second to reach the callback.
                Task.Run(async () =>
                {
                    while (true)
                    {
                        if (_workQueue.TryDequeue(out string fullPath))
                        {
                            var msg = await ProcessMessage(fullPath) as IPCMessage;
                            if (msg != null)
                            {
                                // Callback exceptions are logged so they cannot end the polling
                                // loop.
                                try
                                {
                                    _callbackAction(msg);
                                }
                                catch (Exception ex)
                                {
                                    LoggingExtensions.LogError(this, $"Callback failed with {ex.Message}");
                                }
                            }
                        }
                        await Task.Delay(100);
                    }
                });
            }
            

            /// <summary>
            /// Only the first call argument is sent, cast to IPCMessage, so any other argument type
            /// arrives as null. The service name is the interface's simple type name, which the
            /// server uses to find the registered object.
            /// </summary>
            public void Intercept(IInvocation invocation)
            {
                var message = new FileIpcRequest
                {
                    Service = typeof(T).Name,
                    Method = invocation.Method.Name,
                    Parameters = ((object[])invocation.Arguments)[0] as IPCMessage
                };

                invocation.ReturnValue = SendMessage(message);
            }

            /// <summary>
            /// Each write can raise another event for the same file, so one path may be queued
            /// several times; ProcessMessage skips paths whose file is already gone.
            /// </summary>
            private void OnMessageReceived(object sender, FileSystemEventArgs e)
            {
                if (e.ChangeType != WatcherChangeTypes.Changed)
                {
                    return;
                }

                _workQueue.Enqueue(e.FullPath);
            }

            /// <summary>
            /// Writes the request as a GUID-named ".request" file, then polls every 100 ms for the
            /// same path with ".response" appended, e.g. "x.request" is answered by
            /// "x.request.response". It runs on the thread pool but is waited on synchronously,
            /// returning the response's IPCMessage, or an IPCMessage with Id None after a timeout
            /// or an unsuccessful response.
            /// </summary>
            protected object SendMessage(FileIpcRequest message)
            {
                return Task.Run(async () =>
                {

                    var channelDirectory = Utilities.GetChannelDirectory(_channelName);

                    // Create the request file
                    var requestFileName = Guid.NewGuid().ToString();
                    var requestFilePath = Path.Combine(channelDirectory, requestFileName + ".request");
                    Serializer.SerializeToFile(message, requestFilePath);

                    var responseMessageFilePath = requestFilePath + ".response";

                    var stopWatch = new System.Diagnostics.Stopwatch();
                    stopWatch.Start();

                    while (true)
                    {
                        // Timeout case should not happend
                        if (stopWatch.Elapsed > TimeSpan.FromSeconds(Constants.FILE_IPC_TIMEOUT.TotalSeconds))
                        {
                            stopWatch.Stop();
                            LoggingExtensions.LogError(this, "SendMessage: No response in specified time");
                            break;
                        }
                        if (File.Exists(responseMessageFilePath))
                        {
                            // A response written less than FILE_IPC_LAST_WRITE_INTERVAL ago is
                            // treated as still being written and is checked again after the next
                            // 100 ms delay.
                            if (DateTime.Now.Subtract(File.GetLastWriteTime(responseMessageFilePath)) > Constants.FILE_IPC_LAST_WRITE_INTERVAL)
                            {
                                stopWatch.Stop();
                                var returnMessage = Serializer.DeserializeFromFile<FileIpcResponse>(responseMessageFilePath);
                                if (returnMessage.IsSuccessful)
                                {
                                    File.Delete(responseMessageFilePath);
                                    return returnMessage.ReturnValue;
                                }
                                else
                                {
                                    LoggingExtensions.LogError(this, $"SendMessage failed with {returnMessage.Error}");
                                    break;
                                }
                            }
                        }
                        await Task.Delay(100);
                    }

                    return new IPCMessage
                    {
                        Id = IPCMessageType.None
                    };
                }).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            /// <summary>
            /// Waits until the pushed file has been unchanged for FILE_IPC_LAST_WRITE_INTERVAL,
            /// then reads it as a FileIpcResponse; a successful one is deleted and its ReturnValue
            /// returned, and anything else gives null.
            /// </summary>
            private async Task<object> ProcessMessage(string fullPath)
            {
                // A missing file, such as a duplicate queue entry for a file already read and
                // deleted, is skipped at once.
                if (!File.Exists(fullPath)) {
                    return null;
                }
                while (true)
                {
                    if (File.Exists(fullPath))
                    {
                        if (DateTime.Now.Subtract(File.GetLastWriteTime(fullPath)) > Constants.FILE_IPC_LAST_WRITE_INTERVAL)
                        {
                            break;
                        }
                    }

                    await Task.Delay(100);
                }

                try
                {
                    var returnMessage = Serializer.DeserializeFromFile<FileIpcResponse>(fullPath);
                    if (returnMessage.IsSuccessful)
                    {
                        File.Delete(fullPath);
                        return returnMessage.ReturnValue;
                    }
                    else
                    {
                        LoggingExtensions.LogError(this, $"SendMessage failed with {returnMessage.Error}");
                    }

                }
                catch (Exception ex)
                {
                    // If it's fail to read file. that means another process is using this
                    // file at this time so write this file name into workqueue again
                    // will process it again after next 100 ms
                    _workQueue.Enqueue(fullPath);
                    LoggingExtensions.LogError(this, $"ProcessMessage failed with {ex.Message}");
                }

                return null;
            }
        }
    }
}

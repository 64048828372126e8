/*
 * Runs a named-pipe server on a background worker that accepts one client at a time and reads one
 * message per connection. Each message arrives as a binary-serialized byte array, which is
 * decrypted and then deserialized again through a type-restricting binder before it is queued.
 * Queued messages go to the registered callback between connections. StartServer launches the
 * worker, creates the queue and sets a named event that other processes can open. Dispose cancels
 * the shared token that the loops check, then resets and releases the event.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public class PipeServer : IDisposable
    {
        public delegate void ReceiveMsg(object Msg);

        /// <summary>
        /// Counts exceptions that escape LoopPipeConnection before Receive stops; with 3, the
        /// fourth failure ends the worker.
        /// </summary>
        public int ServerFailRetryCount = 3;

        protected string _originalPipeName = string.Empty;
        /// <summary>
        /// This is the name the pipe is actually created with. It differs from _originalPipeName
        /// only when the name is randomized.
        /// </summary>
        protected string _myPipeName = string.Empty;

        public ReceiveMsg ReceiveMsgHandler;

        private BackgroundWorker _pipeWorker;

        /// <summary>
        /// Filled by ProcessPipeConnection and drained by LoopPipeConnection, both on the worker
        /// thread; StartServer assigns it.
        /// </summary>
        protected ConcurrentQueue<object> msgQueue;
        private EventWaitHandle _eventHandle;
        protected readonly CancellationTokenSource _cancelSource = new CancellationTokenSource();


        public PipeServer(string pipeName, ReceiveMsg callback, bool isNameRandomized = false, int serverFailRetryCount = 3)
        {
            _originalPipeName = _myPipeName = pipeName;

            if (isNameRandomized)
            {
                Process currentProcess = Process.GetCurrentProcess();

                // If the pipe name is a random string, everyone, including a client app, does not know the pipe name.
                // So, write the pipe name to Registry. So, only specific clients who know the special registry location can read the pipe name
                // and connect to this pipe server.
                _myPipeName = $"{pipeName}.{currentProcess.SessionId}.{currentProcess.Id}";
                // The registry value is named after the base pipe name and holds the full name,
                // e.g. base "X" in session 1, process 4200 gives "X.1.4200".
                new Storage.RegistryStorage("SOFTWARE\\IXVEVO\\OMEN Ally").SetValue("Ipc", pipeName, _myPipeName);
            }

            ServerFailRetryCount = serverFailRetryCount;

            _pipeWorker = new BackgroundWorker()
            {
                WorkerSupportsCancellation = true
            };
            // Receive runs on a thread-pool thread once RunWorkerAsync is called.
            _pipeWorker.DoWork += new DoWorkEventHandler(Receive);
            // Uses += so the callback is combined with any handler already attached to the public
            // field.
            ReceiveMsgHandler += callback;
        }

        public void StartServer()
        {
            // RunWorkerAsync throws InvalidOperationException while the worker is busy, so a
            // repeated StartServer call skips it.
            if (!_pipeWorker.IsBusy)
            {
                this._pipeWorker.RunWorkerAsync();
            }
            msgQueue = new ConcurrentQueue<object>();
            try
            {
                // Manual-reset means the event stays signaled after Set until Dispose resets it.
                // The Local\ prefix scopes the name to the current session.
                _eventHandle = new EventWaitHandle(false, EventResetMode.ManualReset, GetEventName(), out bool createdNew);
                _eventHandle.Set();
            }
            catch (Exception ex)
            {
                LoggingExtensions.LogError(this, string.Format("{0} PipeServer::StartServer {1} ", _myPipeName, ex), "StartServer");
            }
        }

        public string GetEventName()
        {
            // Built from the unrandomized name, so clients can find the event without reading the
            // registry.
            return "Local\\OMENCC_PIPE_" + _originalPipeName;
        }

        public void Dispose()
        {
            try
            {
                // The token is what WaitForConnectionAsync and both loops observe; cancelling it
                // makes the pending wait fail and the loops end.
                _cancelSource.Cancel();
                if ((_pipeWorker != null) && (_pipeWorker.IsBusy))
                {
                    _pipeWorker?.CancelAsync();
                }
            }
            catch
            {
                // do nothing
            }
            finally
            {
                _pipeWorker?.Dispose(); _pipeWorker = null;
                // Reset before disposing, so any other process still holding the event sees it
                // unsignaled.
                _eventHandle?.Reset();
                _eventHandle?.Dispose(); _eventHandle = null;
            }
        }

        private void Receive(Object sender, DoWorkEventArgs e)
        {
            bool continueFlag = true;
            int errorCount = 0;
            do
            {
                try
                {
                    LoopPipeConnection();
                }
                catch
                {
                    // errorCount is never reset, so failures add up over the worker's whole
                    // lifetime rather than in a row.
                    if (++errorCount > ServerFailRetryCount)
                    {
                        continueFlag = false;
                    }
                }
            }
            while (continueFlag && !_cancelSource.IsCancellationRequested);
        }

        protected virtual void LoopPipeConnection()
        {
            while (!_cancelSource.IsCancellationRequested)
            {
                // The limit of one instance means one client at a time. A fresh stream is created
                // for each connection and disposed after its message.
                using (var pipeServer = new NamedPipeServerStream(_myPipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                {
                    try
                    {
                        // Wait blocks the worker. On cancellation it throws an AggregateException,
                        // which the catch below logs.
                        pipeServer.WaitForConnectionAsync(_cancelSource.Token).Wait();
                        ProcessPipeConnection(pipeServer);
                    }
                    catch (Exception ex)
                    {
                        bool isConnected = (pipeServer != null) ? pipeServer.IsConnected : false;
                        LoggingExtensions.LogError(this,
                            string.Format("{0} PipeServer::LoopPipeConnection IsConnected: {1} {2} ", 
                            _myPipeName, isConnected, ex),
                            nameof(LoopPipeConnection));
                    }
                }

                // handle data in the queue while waiting for another client to connect
                while (true)
                {
                    try
                    {
                        // Messages are taken one at a time until the queue is empty.
                        // Parallel.Invoke with a single action runs it and waits, so a handler
                        // exception surfaces here and is logged without stopping the drain.
                        if (msgQueue.TryDequeue(out object temp))
                        {
                            Action action = () => ReceiveMsgHandler?.Invoke(temp);

                            Parallel.Invoke(action);
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingExtensions.LogError(this, 
                            string.Format("{0} PipeServer::LoopPipeConnection {1} ", _myPipeName, ex), 
                            nameof(LoopPipeConnection));
                    }
                    // Checked after each attempt, so the loop tries a dequeue at least once even
                    // when the queue is empty.
                    if (msgQueue.Count <= 0) break;
                }
            }
        }

        /// <summary>
        /// Binds only what the plain pipe's clients send: the wrapping byte array, and as the
        /// message a PerseusRevMsg, a bare object or string (the tray's signal) or a number (the
        /// booster gauge). Any other type in the pipe data is refused.
        /// </summary>
        private sealed class PipeMessageBinder : SerializationBinder
        {
            private static readonly Type[] AllowedTypes =
            {
                typeof(byte[]), typeof(object), typeof(string), typeof(PerseusRevMsg),
                typeof(bool), typeof(int), typeof(long), typeof(float), typeof(double)
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the full type name is compared and the assembly name is ignored. A name
                // with no match throws, which aborts that Deserialize call.
                return AllowedTypes.FirstOrDefault(type => type.FullName == typeName)
                    ?? throw new SerializationException("Unexpected type in pipe data.");
            }
        }

        protected virtual void ProcessPipeConnection(NamedPipeServerStream pipeServer)
        {
            var formatter = new BinaryFormatter { Binder = new PipeMessageBinder() };
            // The outer layer must bind as a byte array. Its decrypted bytes are deserialized
            // again below with the same binder.
            byte[] bytes = EncryptUtility.Decrypt(formatter.Deserialize(pipeServer) as byte[]);
            
            using (var memoryStream = new MemoryStream(bytes))
            {
                object message = formatter.Deserialize(memoryStream);
                msgQueue.Enqueue(message);
                LoggingExtensions.LogInfo(this,
                    string.Format("{0} PipeServerV3::ProcessPipeConnection() source count={1}", _myPipeName, bytes.Length),
                    nameof(ProcessPipeConnection));
            }

            // Waits until the client has read anything written to the pipe, then disconnects; the
            // caller's using block disposes the stream.
            pipeServer.WaitForPipeDrain();
            pipeServer.Disconnect();
        }

        protected virtual bool IsConnectionSecure(PipeStream pipeStream)
        {
            return true;
        }
    }
}

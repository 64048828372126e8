/*
 * Runs a named pipe server on a BackgroundWorker thread, serving one client connection at a time
 * in an endless loop. Each connection is read character by character until the client closes its
 * end. The text is queued as a StringBuilder, and the queue is then drained into the registered
 * callback before the next connection is accepted. Start must be called after construction to
 * begin listening, and Dispose requests cancellation and releases the worker. The pipe name can be
 * made unique per process by appending the session and process ids.
 */
using IXVEVO.Omen.Ipc;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Collections.Concurrent;

namespace IXVEVO.Omen.IpcNamedPipe {
    public class IpcNamedPipeServer : IIpcServer, IDisposable {
        /// <summary>
        /// Receives each message as the StringBuilder built from the client's text, so handlers
        /// need ToString to get a string.
        /// </summary>
        public delegate void ReceiveMsg(object Msg);
        private ReceiveMsg receiveMsgHandler;
        private readonly int _serverFailRetryCount;

        private BackgroundWorker _pipeWorker;
        private ConcurrentQueue<object> msgQueue;

        private readonly Action<string> _logCallback;

        private string _originalPipeName = string.Empty;
        private string _myPipeName = string.Empty;
        private readonly int _serverInstances;

        public IpcNamedPipeServer(string pipeName, ReceiveMsg callback, Action<string> logCallback, bool isNameRandomized = false, int serverFailRetryCount = 3, int serverInstances = 10) {
            _originalPipeName = _myPipeName = pipeName;
            if (isNameRandomized) {
                // Get current process ID so that we can make pipe name unique to process
                Process currentProcess = Process.GetCurrentProcess();
                // Example: pipeName "Pipe", session 1 and process 4242 give "Pipe.1.4242"; clients
                // must use that full name.
                _myPipeName = $"{pipeName}{Constants.DOT}{currentProcess.SessionId}{Constants.DOT}{currentProcess.Id}";
            }

            _serverFailRetryCount = serverFailRetryCount;

            _serverInstances = serverInstances;

            // BackgroundWorker to keep listening to everything 
            _pipeWorker = new BackgroundWorker();
            _pipeWorker.WorkerSupportsCancellation = true;
            // Receive runs on the worker's thread pool thread, not the caller's.
            _pipeWorker.DoWork += new DoWorkEventHandler(Receive);

            // Register the callback from ipcserver
            receiveMsgHandler += callback;

            _logCallback = logCallback;
        }

        /// <summary>
        /// A second call while the worker is running does not start another loop, but it still
        /// replaces msgQueue with a new empty queue.
        /// </summary>
        public bool Start() {
            // Start only if the worker is not busy. 
            if (!_pipeWorker.IsBusy) {
                _pipeWorker.RunWorkerAsync();
            }

            msgQueue = new ConcurrentQueue<object>();
            try {
                return true;
            } catch (Exception ex) {
                _logCallback.Invoke($"IPC Exception in Starting server: {ex}");
                return false;
            }
        }

        /// <summary>
        /// CancelAsync only sets a cancellation flag on the worker; the worker is then disposed and
        /// the field cleared.
        /// </summary>
        public void Dispose() {
            try {
                if (_pipeWorker != null && _pipeWorker.IsBusy) {
                    _pipeWorker?.CancelAsync();
                }
            } catch (Exception ex) {
                _logCallback.Invoke($"IPC Exception in dispose: {ex}");
            } finally {
                _pipeWorker?.Dispose();
                _pipeWorker = null;
            }
        }

        /// <summary>
        /// Restarts the listening loop after exceptions that escape it. With the default of 3,
        /// failures one to three restart it, and the fourth stops the worker; only that last
        /// exception is logged.
        /// </summary>
        public void Receive(object sender, DoWorkEventArgs e) {
            bool retry = true;
            int retryCount = 0;
            do {
                try {
                    LoopPipeConnection();
                } catch (Exception ex) {
                    if (++retryCount > _serverFailRetryCount) {
                        retry = false;
                        _logCallback.Invoke($"IPC Exception in receiving message: {ex}");
                    }
                }
            } while (retry);
        }

        private void LoopPipeConnection() {
            do {
                do {
                    // Allows up to 5 instances of this pipe name. The constructor is outside the
                    // inner try, so its exceptions reach Receive's retry count.
                    using (var pipeServer = new NamedPipeServerStream(_myPipeName, PipeDirection.InOut, 5)) {
                        try {
                            // Wait till another process connects.
                            pipeServer.WaitForConnection();
                            ProcessPipeConnection(pipeServer);
                        } catch (Exception ex) {
                            _logCallback.Invoke($"IPC Exception in looping pipe connection: {ex}");
                        }
                    }
                } while (false);
            //keep popping and invoking a delegate
            do {
                try {
                    // Runs at least once per connection and repeats while items remain.
                    if (msgQueue.TryDequeue(out object temp)) {
                        Action act = () => {
                            if (receiveMsgHandler != null) {
                                receiveMsgHandler.Invoke(temp);
                            }
                        };
                        // Parallel.Invoke with a single action returns only after the callback
                        // finishes, so messages are handled one at a time in order.
                        Parallel.Invoke(act);
                    }
                } catch (Exception ex) {
                    _logCallback.Invoke($"IPC Exception in message queue pipe connection: {ex}");
                }
            } while (msgQueue.Count > 0);
            } while (true);
        }

        protected virtual void ProcessPipeConnection(NamedPipeServerStream pipeServer) {
            try {
                using (var reader = new StreamReader(pipeServer)) {
                    StringBuilder obj = new StringBuilder("");
                    int ch;
                    // Read returns -1 only when the client closes its end, so a client that keeps
                    // the pipe open blocks this loop.
                    while ((ch = reader.Read()) != -1) {
                        obj.Append((char)ch);
                    }

                    // Enqueued as the StringBuilder itself; no string copy is made.
                    object clientMessage = (object)obj;
                    msgQueue.Enqueue(clientMessage);
                    // Waits for the client to read anything written, then disconnects before the
                    // stream is disposed.
                    pipeServer.WaitForPipeDrain();
                    pipeServer.Disconnect();
                }
            } catch (Exception ex) {
                _logCallback.Invoke($"IPC Exception in processing pipe connection: {ex}");
            }
        }
    }
}

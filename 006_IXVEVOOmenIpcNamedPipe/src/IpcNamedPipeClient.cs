/*
 * Sends text messages to a named pipe server on the local machine and checks whether a matching
 * server has announced itself. The constructor stores the pipe name, which serves both as the pipe
 * name and as the suffix of a named event. SendMsg and SendMsgAsync connect, write the message's
 * ToString text and block until the server has read it. A connection or write failure is logged,
 * and the send returns false instead of throwing.
 */
using IXVEVO.Omen.Ipc;
using System;
using System.IO;
using System.IO.Pipes;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.IpcNamedPipe {
    public class IpcNamedPipeClient : IIpcClient {
        /// <summary>
        /// Connect timeout in milliseconds, used whenever a caller passes zero or less.
        /// </summary>
        private readonly int _pipeConnectionTimeout;
        /// <summary>
        /// Used as given for the pipe name and, with the prefix, as the event name.
        /// </summary>
        private readonly string _originalPipeName;
        private readonly Action<string> _logCallback;
        private string _pipeName = string.Empty;

        protected virtual IFormatter Formatter { get; } = new BinaryFormatter();

        public IpcNamedPipeClient(string pipeName, int timeout, Action<string> logCallback) {
            _pipeConnectionTimeout = timeout;

            // Store the original pipe name as an event name
            _originalPipeName = pipeName;
            SetPipeName();

            _logCallback = logCallback;
        }

        /// <summary>
        /// Probes a named event rather than the pipe itself, so this reports only whether some
        /// process has set that event.
        /// </summary>
        public bool IsServerExist() {
            bool isExist = false;

            try {
                // Opens or creates a manual-reset event named "Local\OGH_" plus the pipe name;
                // WaitOne(0) returns at once, true only if the event is signaled.
                using (var pipeEvent = new EventWaitHandle(false, EventResetMode.ManualReset, GetEventName())) {
                    isExist = pipeEvent.WaitOne(0);
                }
            } catch (Exception ex) {
                _logCallback.Invoke($"IPC Exception in checking if server exists: {ex}");
            }

            return isExist;
        }

        public bool SendMsg(object message, int timeout) {
            bool success = false;
            bool tryAgain = false;

            // Example: SendMsg(msg, 0) with a constructor timeout of 5000 connects with a 5000 ms
            // limit.
            if (timeout <= 0) {
                timeout = _pipeConnectionTimeout;
            }

            // When the original name is non-empty, _pipeName is already set, so SetPipeName
            // returns false after a failure and the loop ends after one attempt.
            do {
                try {
                    if (string.IsNullOrEmpty(_pipeName)) {
                        tryAgain = SetPipeName();
                    } else {
                        // "." means the local machine.
                        using (var pipeClient = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut)) {
                            pipeClient.Connect(timeout);
                            success = ProcessPipeConnection(pipeClient, message);
                            if (success) {
                                tryAgain = false;
                            }
                        }
                    }
                } catch (Exception ex) {
                    _logCallback.Invoke($"IPC Exception in sending message: {ex}");
                    tryAgain = SetPipeName();
                }
            } while (tryAgain);

            return success;
        }

        public Task<bool> SendMsgAsync(object message, int timeout, System.Threading.CancellationToken cancellationToken) {
            return SendMsgAsync(message, cancellationToken, timeout);
        }

        private async Task<bool> SendMsgAsync(object message, CancellationToken cancellationToken, int timeout = -1) {
            bool success = false;
            bool tryAgain = false;

            if (timeout <= 0) {
                timeout = _pipeConnectionTimeout;
            }

            do {
                try {
                    if (string.IsNullOrEmpty(_pipeName)) {
                        tryAgain = SetPipeName();
                    } else {
                        // Opened write-only; cancelling the token throws out of ConnectAsync into
                        // the catch, so the method logs and returns false rather than throwing.
                        using (var pipeClient = new NamedPipeClientStream(".", _pipeName, PipeDirection.Out)) {
                            await pipeClient.ConnectAsync(timeout, cancellationToken).ConfigureAwait(false);
                            success = ProcessPipeConnection(pipeClient, message);
                            if (success) {
                                tryAgain = false;
                            }
                        }
                    }
                } catch (Exception ex) {
                    _logCallback.Invoke($"IPC Exception in sending async message: {ex}");
                    tryAgain = SetPipeName();
                }
            } while (tryAgain);


            return success;
        }

        /// <summary>
        /// Disposing the writer also closes the pipe, which gives the server the end of stream its
        /// read loop waits for.
        /// </summary>
        protected virtual bool ProcessPipeConnection(NamedPipeClientStream pipeClientStream, object message) {
            try {
                // StreamWriter encodes the text as UTF-8 by default, matching the StreamReader
                // default on the server side.
                using (var streamWriter = new StreamWriter(pipeClientStream)) {
                    streamWriter.Write(message.ToString());
                    streamWriter.Flush();
                    // Wait for the other end to read the stream.
                    pipeClientStream.WaitForPipeDrain();
                    pipeClientStream.Flush();
                }
                return true;
            } catch (Exception ex) {
                _logCallback.Invoke($"IPC Exception in processing pipe connection: {ex}");
                return false;
            }
        }

        private string GetEventName() {
            return Constants.PIPE_PRETEXT + _originalPipeName;
        }

        /// <summary>
        /// Returns true only when it had to fill an empty _pipeName, which is what lets the send
        /// loops retry once after that.
        /// </summary>
        private bool SetPipeName() {
            if (string.IsNullOrEmpty(_pipeName)) {
                _pipeName = _originalPipeName;
                return true;
            }

            return false;
        }
    }
}

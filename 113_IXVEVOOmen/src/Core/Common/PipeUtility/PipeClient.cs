/*
 * Sends one object per connection over an outbound named pipe. Each send opens a new client
 * stream, connects within a timeout and hands the stream to ProcessPipeConnection, which
 * subclasses override to choose the wire format and peer check. The pipe name is either the given
 * name or a name looked up in the registry. SetPipeName refreshes it and reports whether it
 * changed, and that result decides whether a failed send is tried again.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public class PipeClient
    {
        /// <summary>
        /// Connect timeout in milliseconds, used whenever the caller passes zero or a negative
        /// value.
        /// </summary>
        const int PIPE_CONNECT_TIMEOUT = 3000;

        /// <summary>
        /// Name actually used to connect; it stays empty until SetPipeName succeeds.
        /// </summary>
        private string _pipeName = string.Empty;
        private readonly string _originalPipeName;
        private readonly bool _isNameRandomized;

        protected virtual System.Runtime.Serialization.IFormatter Formatter { get; } =
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

        public PipeClient(string pipeName, bool isNameRandomized = false)
        {
            _originalPipeName = pipeName;
            _isNameRandomized = isNameRandomized;
            SetPipeName();
        }

        /// <summary>
        /// Built from the unrandomized name, so it stays the same when the pipe name changes.
        /// </summary>
        public string GetEventName()
        {
            return "Local\\OMENCC_PIPE_" + _originalPipeName;
        }

        /// <summary>
        /// True only if the named event is signaled right now. The constructor opens the event or
        /// creates it unsignaled, so when no other party has signaled it the answer is false;
        /// errors are logged and also give false.
        /// </summary>
        public bool IsServerExist()
        {
            bool result = false;
            try
            {
                using (EventWaitHandle handle = new EventWaitHandle(false, EventResetMode.ManualReset, GetEventName()))
                {
                    result = handle.WaitOne(0);
                }
            }
            catch (Exception e)
            {
                LoggingExtensions.LogError(this, string.Format("PipeClient::IsServerExist - \"{0}\" Exception: {1} ",
                    _originalPipeName, e), nameof(IsServerExist));
            }

            return result;
        }

        /// <summary>
        /// Returns true only if ProcessPipeConnection reported success. After any exception it asks
        /// SetPipeName for a new name and loops only if the name changed. With a fixed name, for
        /// example, a connect timeout makes SetPipeName return false, so the method returns false
        /// after one attempt.
        /// </summary>
        public bool SendMsg(object message, int timeout = -1)
        {
            bool result = false;
            bool tryAgain = false;

            if (timeout <= 0)
            {
                timeout = PIPE_CONNECT_TIMEOUT;
            }

            do
            {
                try
                {
                    // A continue in a do-while jumps to the condition, so when no name can be
                    // resolved the loop stops instead of spinning.
                    if (string.IsNullOrEmpty(_pipeName))
                    {
                        tryAgain = SetPipeName();
                        continue;
                    }

                    using (NamedPipeClientStream pipeClientStream = new NamedPipeClientStream(
                        ".", _pipeName, PipeDirection.Out))
                    {
                        pipeClientStream.Connect(timeout);
                        result = ProcessPipeConnection(pipeClientStream, message);
                        tryAgain = false;
                    }
                }
                catch (Exception ex)
                {
                    LoggingExtensions.LogError(this, _pipeName + " PipeClient::SendMsg " + ex.ToString(), nameof(SendMsg));
                    tryAgain = SetPipeName();
                }

            } while (tryAgain);

            return result;
        }

        public Task<bool> SendMsgAsync(object message, int timeout = -1)
        {
            return SendMsgAsync(message, CancellationToken.None, timeout);
        }

        /// <summary>
        /// Same retry logic as SendMsg, but the connect is awaited and can be cancelled;
        /// cancellation arrives as an exception and is handled like any other failure.
        /// </summary>
        public async Task<bool> SendMsgAsync(object message, CancellationToken cancellationToken, int timeout = -1)
        {
            bool result = false;
            bool tryAgain = false;

            if (timeout <= 0)
            {
                timeout = PIPE_CONNECT_TIMEOUT;
            }

            do
            {
                try
                {
                    if (string.IsNullOrEmpty(_pipeName))
                    {
                        tryAgain = SetPipeName();
                        continue;
                    }

                    using (NamedPipeClientStream pipeClientStream = new NamedPipeClientStream(
                        ".", _pipeName, PipeDirection.Out))
                    {
                        await pipeClientStream.ConnectAsync(timeout, cancellationToken).ConfigureAwait(false);
                        result = ProcessPipeConnection(pipeClientStream, message);
                        tryAgain = false;
                    }
                }
                catch (Exception ex)
                {
                    LoggingExtensions.LogError(this, _pipeName + " PipeClient::SendMsgAsync " + ex.ToString(), nameof(SendMsgAsync));
                    tryAgain = SetPipeName();
                }

            } while (tryAgain);

            return result;
        }

        /// <summary>
        /// Base wire format: the message is serialized to bytes and wrapped by
        /// EncryptUtility.Encrypt, and the resulting byte array is serialized again onto the pipe.
        /// The reader therefore has to deserialize a byte array, call Decrypt and deserialize the
        /// result.
        /// </summary>
        protected virtual bool ProcessPipeConnection(NamedPipeClientStream pipeClientStream, object message)
        {
            using (var memoryStream = new MemoryStream())
            {
                Formatter.Serialize(memoryStream, message);
                var buffer = EncryptUtility.Encrypt(memoryStream.ToArray());
                Formatter.Serialize(pipeClientStream, buffer);
                // Blocks until the server has read every written byte, so the stream is not
                // disposed while data is still in transit.
                pipeClientStream.WaitForPipeDrain();
                pipeClientStream.Flush();
            }
            return true;
        }

        /// <summary>
        /// Returns true only when _pipeName was set or changed. A randomized name comes from
        /// RegistryStorage, and a missing or empty entry leaves the name unchanged. A fixed name is
        /// copied from the original once, so later calls return false.
        /// </summary>
        private bool SetPipeName()
        {
            bool result = false;

            if (_isNameRandomized)
            {
                try
                {
                    string newName = (string)new Storage.RegistryStorage("SOFTWARE\\IXVEVO\\OMEN Ally")
                        .GetValue("Ipc", _originalPipeName);

                    if (!string.IsNullOrEmpty(newName))
                    {
                        if (string.IsNullOrEmpty(_pipeName) ||
                            newName != _pipeName)
                        {
                            _pipeName = newName;
                            result = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggingExtensions.LogError(this, string.Format("\"{0}\" PipeClient not found. {1}", 
                        _originalPipeName, ex), nameof(SetPipeName));
                }
            }
            else if (string.IsNullOrEmpty(_pipeName))
            {
                _pipeName = _originalPipeName;
                result = true;
            }

            return result;
        }
    }
}

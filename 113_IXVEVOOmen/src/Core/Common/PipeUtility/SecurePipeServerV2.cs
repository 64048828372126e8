/*
 * Runs the pipe server loop until cancellation is requested. Each pass builds a new server stream
 * in message mode with asynchronous I/O, 10240-byte buffers and a rule granting read/write to the
 * world SID. It waits for one client and passes the connection to the base class's processing.
 * Once the stream is disposed, it delivers every queued message to the receive handler before
 * opening the next stream.
 */
using System;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public class SecurePipeServerV2 : SecurePipeServer
    {
        public SecurePipeServerV2(string pipeName, ReceiveMsg callback, bool isNameRandomized = false, int serverFailRetryCount = 3) : base(pipeName, callback, isNameRandomized, null, serverFailRetryCount)
        {
        }

        protected override void LoopPipeConnection()
        {
            var pipeSecurity = new PipeSecurity();
            var pipeAccessRule = new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), PipeAccessRights.ReadWrite, AccessControlType.Allow);
            pipeSecurity.SetAccessRule(pipeAccessRule);

            while (!_cancelSource.IsCancellationRequested)
            {
                // A maximum of -1 instances equals
                // NamedPipeServerStream.MaxAllowedServerInstances, the system limit.
                using (NamedPipeServerStream pipeServer = NamedPipeServerStreamAcl.Create(_myPipeName, PipeDirection.InOut, -1, PipeTransmissionMode.Message, PipeOptions.Asynchronous, 10240, 10240, pipeSecurity, System.IO.HandleInheritability.None))
                {
                    try
                    {
                        // Blocks this thread until a client connects or the token is cancelled.
                        // Cancellation comes out as an exception caught below, and the while
                        // condition then ends the loop.
                        pipeServer.WaitForConnectionAsync(_cancelSource.Token).Wait();
                        ProcessPipeConnection(pipeServer);
                    }
                    catch (Exception e)
                    {
                        // The connection state is read for the log before the using block disposes
                        // the stream.
                        bool isConnected = pipeServer.IsConnected;
                        this.LogError($"{_myPipeName} PipeServer::LoopPipeConnection IsConnected: {isConnected} {e} ");
                    }
                }
                // Messages are dispatched only between connections, after the stream has been
                // disposed.
                while (msgQueue.Count > 0)
                {
                    try
                    {
                        // TryDequeue can still fail if another consumer empties the queue after
                        // the Count check; the loop then simply tests Count again.
                        if (msgQueue.TryDequeue(out var msg))
                        {
                            Action run = delegate
                            {
                                ReceiveMsgHandler?.Invoke(msg);
                            };
                            // Parallel.Invoke with one action runs it and waits for it, so
                            // messages are handled one at a time in queue order. A handler
                            // exception comes back wrapped in an AggregateException, is logged,
                            // and the drain goes on.
                            Parallel.Invoke(new Action[] { run });
                        }
                    }
                    catch (Exception e)
                    {
                        this.LogError($"{_myPipeName} SecurePipeServerV2::LoopPipeConnection {e} ");
                    }
                }
            }
        }
    }
}

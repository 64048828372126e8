/*
 * Pipe server that accepts one client at a time, checks the client's executable signature and
 * deserializes its message into a queue. It then drains the queue to the receive callback before
 * it listens again. The pipe grants read and write to the built-in Users group, so processes
 * without elevation can connect. Everything runs on the loop thread until the inherited
 * cancellation source is cancelled.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;


namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public class PipeServerV3 : PipeServer
    {
        private ISerializer Serializer { get; }
        private readonly ConnectedPipeVerifier _pipeVerifier;

        public PipeServerV3(string pipeName, ReceiveMsg callback, bool isNameRandomized = false, ISerializer serializer = null, 
            int serverFailRetryCount = 3): base(pipeName, callback, isNameRandomized, serverFailRetryCount)
        {
            _pipeVerifier = new ConnectedPipeVerifier();
            Serializer = serializer ?? new SerializerJsonV2();
            }

        protected override void LoopPipeConnection()
        {
            // Access rule for the local Users group; NamedPipeServerStreamAcl.Create applies it
            // when the pipe is created.
            PipeSecurity ps = new PipeSecurity();
            ps.SetAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), PipeAccessRights.ReadWrite, System.Security.AccessControl.AccessControlType.Allow));
            while (!_cancelSource.IsCancellationRequested)
            {
                // A value of -1 allows any number of instances with this name. A new instance is
                // created and disposed for each connection, in message mode with 10240-byte in and
                // out buffers.
                using (var pipeServer = NamedPipeServerStreamAcl.Create(_myPipeName, PipeDirection.InOut, -1, PipeTransmissionMode.Message, PipeOptions.Asynchronous, 10240, 10240, ps, HandleInheritability.None))
                {
                    try
                    {
                        // Blocks until a client connects. Cancelling the token makes Wait throw an
                        // AggregateException, which is logged before the loop checks cancellation
                        // again.
                        pipeServer.WaitForConnectionAsync(_cancelSource.Token).Wait();
                        ProcessPipeConnection(pipeServer);
                    }
                    catch (Exception ex)
                    {
                        bool isConnected = (pipeServer != null) ? pipeServer.IsConnected : false;
                        Core.Common.Extensions.LoggingExtensions.LogError(this,
                            string.Format("{0} IsConnected: {1} {2} ", 
                            _myPipeName, isConnected, ex),
                            nameof(LoopPipeConnection));
                    }
                }

                // handle data in the queue while waiting for another client to connect
                while (true)
                {
                    try
                    {
                        if (msgQueue.TryDequeue(out object temp))
                        {
                            Action action = () => ReceiveMsgHandler?.Invoke(temp);

                            // Parallel.Invoke with a single action runs it and waits for it. Items
                            // are therefore handled one after another, and no new client is
                            // accepted until the queue is empty.
                            Parallel.Invoke(action);
                        }
                    }
                    catch (Exception ex)
                    {
                        Core.Common.Extensions.LoggingExtensions.LogError(this,
                            string.Format("{0} {1} ", _myPipeName, ex),
                            nameof(LoopPipeConnection));
                    }
                    // Checked after every attempt, so an empty queue ends the draining even when
                    // the first TryDequeue finds nothing.
                    if (msgQueue.Count <= 0) break;
                }
            }
        }


        protected override void ProcessPipeConnection(NamedPipeServerStream pipeServer)
        {
            // A rejected client is logged and nothing is read from it.
            if (_pipeVerifier.IsSecureConnectionAsServerV2(pipeServer))
            {
                Serializer.Deserialize(msgQueue, pipeServer);
            }
            else
            {
                Core.Common.Extensions.LoggingExtensions.LogError(this, "IsSecureConnectionAsServerV2 = false", nameof(ProcessPipeConnection));
            }
            
            
        }
    }

   

}

using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK
{
    /// <summary>
    /// Server side of the mailroom pipe (BasicIO_ForMailRoom is the client). Every client gets its
    /// own pipe instance; each request it sends (an IoObject framed by IoObjectSerializer) is
    /// handed to the command callback together with the client's stream, and SendReport writes
    /// replies and auto reports back in the same framing. Connects, disconnects and the server
    /// shutdown are reported to the status callback with the PipeStatus codes.
    /// </summary>
    public class NamedPipeServer
    {
        private readonly string _pipeName;
        private readonly Action<byte, NamedPipeServerStream> _statusCallback;
        private Action<IoObject, NamedPipeServerStream> _commandCallback;
        private readonly List<NamedPipeServerStream> _clients = new List<NamedPipeServerStream>();
        private CancellationTokenSource _cancel;
        private Task _acceptTask;

        public NamedPipeServer(string pipeName, PipeDataType dataType, Action<byte, NamedPipeServerStream> statusCallback)
        {
            _pipeName = pipeName;
            DataType = dataType;
            _statusCallback = statusCallback;
        }

        /// <summary>
        /// The payload kind the caller named; requests and reports are IoObject frames either way.
        /// </summary>
        public PipeDataType DataType { get; private set; }

        public void RegisterIoObjectCommandCallback(Action<IoObject, NamedPipeServerStream> callback)
        {
            _commandCallback = callback;
        }

        public bool IsAlive()
        {
            return _acceptTask != null && !_acceptTask.IsCompleted;
        }

        public void Create()
        {
            if (IsAlive())
                return;
            _cancel = new CancellationTokenSource();
            var token = _cancel.Token;
            _acceptTask = Task.Run(() => AcceptLoop(token));
        }

        public void Destroy()
        {
            _cancel?.Cancel();
            NamedPipeServerStream[] clients;
            lock (_clients)
            {
                clients = _clients.ToArray();
                _clients.Clear();
            }
            foreach (var client in clients)
            {
                client.Dispose();
            }
            _statusCallback?.Invoke((byte)PipeStatus.ServerDisconnected, null);
        }

        /// <summary>
        /// False when the client is gone or the write fails.
        /// </summary>
        public bool SendReport(IoObject report, NamedPipeServerStream client)
        {
            if (report == null || client == null)
                return false;
            byte[] frame = IoObjectSerializer.ToBytes(report);
            try
            {
                lock (client)
                {
                    if (!client.IsConnected)
                        return false;
                    client.Write(frame, 0, frame.Length);
                    client.Flush();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private async Task AcceptLoop(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                var client = new NamedPipeServerStream(_pipeName, PipeDirection.InOut,
                    NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                try
                {
                    await client.WaitForConnectionAsync(token).ConfigureAwait(false);
                }
                catch (Exception)
                {
                    client.Dispose();
                    if (token.IsCancellationRequested)
                        return;
                    continue;
                }
                lock (_clients)
                {
                    _clients.Add(client);
                }
                _statusCallback?.Invoke((byte)PipeStatus.ClientConnected, client);
                _ = Task.Run(() => ClientLoop(client, token));
            }
        }

        /// <summary>
        /// Requests of one client are handled one after the other, in the order they arrive.
        /// </summary>
        private async Task ClientLoop(NamedPipeServerStream client, CancellationToken token)
        {
            try
            {
                while (client.IsConnected && !token.IsCancellationRequested)
                {
                    var request = await IoObjectSerializer.ReadAsync(client, token).ConfigureAwait(false);
                    if (request == null)
                        break;
                    _commandCallback?.Invoke(request, client);
                }
            }
            catch (Exception)
            {
            }
            bool removed;
            lock (_clients)
            {
                removed = _clients.Remove(client);
            }
            if (removed)
            {
                _statusCallback?.Invoke((byte)PipeStatus.ClientDisconnected, client);
                client.Dispose();
            }
        }
    }
}

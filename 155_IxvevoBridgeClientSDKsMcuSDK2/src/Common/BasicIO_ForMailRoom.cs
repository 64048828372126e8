using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common
{
    /// <summary>
    /// Talks to the device through the HID mailroom background service over its named pipe. The
    /// service runs the commands and answers with one IoObject holding a reply per command; it
    /// also forwards hardware events and device-lost messages.
    /// </summary>
    public class BasicIO_ForMailRoom : BasicIO
    {
        private const string PipeNamePrefix = "IXVEVO.Omen.Background.HidMailroomBg";
        private const int ConnectTimeout = 200;

        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
        private readonly BlockingCollection<IoObject> _answers = new BlockingCollection<IoObject>();
        private readonly ConcurrentQueue<byte[]> _replies = new ConcurrentQueue<byte[]>();
        private NamedPipeClientStream _pipe;

        public BasicIO_ForMailRoom(HIDIdentity identity, IO ioInfo) : base(identity, ioInfo)
        {
        }

        /// <summary>
        /// Connects to the mailroom pipe if not yet connected; false when the service is not there.
        /// </summary>
        public bool IsPipeClientConnected()
        {
            if (_pipe != null && _pipe.IsConnected)
                return true;
            try
            {
                var pipe = new NamedPipeClientStream(".", PipeNamePrefix + Process.GetCurrentProcess().SessionId,
                    PipeDirection.InOut, PipeOptions.Asynchronous);
                pipe.Connect(ConnectTimeout);
                _pipe = pipe;
                Task.Run(ReceiveLoop);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private async Task ReceiveLoop()
        {
            var pipe = _pipe;
            try
            {
                while (pipe.IsConnected)
                {
                    var io = await IoObjectSerializer.ReadAsync(pipe);
                    if (io == null)
                        break;
                    switch ((IoObjectMessage)io.Message)
                    {
                        case IoObjectMessage.AutoReport:
                            if (io.CommandList != null)
                                foreach (var command in io.CommandList)
                                    RaiseAutoReply(command.Raw);
                            break;
                        case IoObjectMessage.DeviceOpenFailed:
                        case IoObjectMessage.DeviceLost:
                            RaiseHardwareStatusChange((IoObjectMessage)io.Message);
                            _answers.Add(io);
                            break;
                        default:
                            _answers.Add(io);
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
            RaiseHardwareStatusChange(IoObjectMessage.DeviceLost);
        }

        public override async Task<bool> ExecuteCommand(IoObject io, bool checkResult = true, int timeout = DEFAULT_TIMEOUT)
        {
            if (io?.CommandList == null || !IsPipeClientConnected())
                return false;

            await _lock.WaitAsync();
            try
            {
                while (_answers.TryTake(out _)) { }
                while (_replies.TryDequeue(out _)) { }

                io.Identity = Identity;
                if (io.ReadTimeout <= 0)
                    io.ReadTimeout = timeout;
                await IoObjectSerializer.WriteAsync(_pipe, io);

                int wait = (int)(timeout + io.ReadTimeout * io.CommandList.Count + io.CommandDelay * io.CommandList.Count);
                IoObject answer = await Task.Run(() => _answers.TryTake(out var a, wait) ? a : null);
                if (answer == null || answer.Message != (byte)IoObjectMessage.ResultReport || answer.CommandList == null)
                    return false;

                if (answer.CommandList.Count < io.CommandList.Count)
                    return false;
                foreach (var reply in answer.CommandList)
                {
                    if (checkResult && IsErrorReply(reply.Raw))
                        return false;
                    if (!checkResult)
                        _replies.Enqueue(reply.Raw);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                _lock.Release();
            }
        }

        public override Task<byte[]> ReadMCUData(int timeout = DEFAULT_TIMEOUT)
        {
            return Task.FromResult(_replies.TryDequeue(out var reply) ? reply : null);
        }
    }
}

/*
 * Sends messages between processes over Windows named pipes. A PipePacket is serialised to JSON
 * and framed by StreamString, and the send and read code in PipeBase serves both ends of the pipe.
 * PipeServer creates the pipe and, in Start, waits for one client; PipeClient connects to it in
 * its own Start. Start must complete before any messages flow, because send and read both check
 * IsConnected first and only log an error when it is false. Stop disposes the underlying stream,
 * so an instance cannot be started again after Stop.
 */
namespace IXVEVO.Omen.CommonData
{
    using IXVEVO.Omen.Core.Common.Extensions;
    using Newtonsoft.Json;
    using System;
    using System.IO.Pipes;
    using System.Security.AccessControl;
    using System.Security.Principal;

    /// <summary>
    /// Values travel as integers under default JSON serialisation, so both ends must agree on the
    /// order of the members. Inserting a member shifts every later value.
    /// </summary>
    public enum PipeCommandType
    {
        OC_Start = 0,

        OC_Update,

        OC_Cancel,

        OC_END,

        OC_Plugged,

        OC_unplugged,

        Toast_Thermal,

        OC_Remove,

        Init_Undervolting,
    }

    public class PipePacket
    {
        public PipeCommandType CommandType;

        public string Title;

        public string Message;

        public int Progress;
    }

    public class PipeBase
    {
        /// <summary>
        /// Framing helper shared by both subclasses; each constructor wraps its own pipe stream in
        /// it.
        /// </summary>
        protected StreamString _stream;

        protected string _pipeName;

        protected PipeBase()
        {
        }

        public virtual void Start()
        {
        }

        public virtual void Stop()
        {
        }

        /// <summary>
        /// The base class returns false, so a plain PipeBase never sends or reads anything.
        /// </summary>
        public virtual bool IsConnected()
        {
            return false;
        }

        /// <summary>
        /// Failures never reach the caller: a disconnected pipe or any exception during the write
        /// is only logged. The caller therefore cannot tell whether the packet was delivered.
        /// </summary>
        public void SendMessage(PipePacket packet)
        {
            this.LogInfo($"{_pipeName}: {this} SendMessage()");
            try
            {
                if (IsConnected())
                {
                    string packetString = JsonConvert.SerializeObject(packet);
                    _stream.WriteString(packetString);
                    this.LogInfo("Send packet: " + packetString);
                }
                else
                {
                    this.LogError("Cannot send message, pipe is not connected");
                }
            }
            catch (Exception exception)
            {
                this.LogError("Exception: " + exception.Message);
            }
        }

        /// <summary>
        /// Blocks until the peer writes a frame or closes the pipe. Returns null when the pipe is
        /// not connected, when the stream has ended, or when reading or deserialisation throws.
        /// </summary>
        public PipePacket ReadMessage()
        {
            this.LogInfo($"{_pipeName}: {this} ReadMessage()");
            PipePacket packet = null;

            try
            {
                if (IsConnected())
                {
                    this.LogInfo("stream.ReadString()");
                    string readString = _stream.ReadString();
                    this.LogInfo("readString: " + readString);

                    if (readString != null)
                    {
                        packet = JsonConvert.DeserializeObject<PipePacket>(readString);
                    }
                }
                else
                {
                    this.LogError("Cannot read message, pipe is not connected");
                }
            }
            catch (Exception exception)
            {
                this.LogError("Exception: " + exception.Message);
            }

            return packet;
        }
    }

    public class PipeClient : PipeBase
    {
        private NamedPipeClientStream _pipeClient;

        public PipeClient(string pipeName)
        {
            _pipeClient = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut);
            _stream = new StreamString(_pipeClient);
            _pipeName = pipeName;
        }

        public override void Start()
        {
            this.LogInfo(_pipeName + ": Connecting to server...");
            // Connect without a timeout blocks until a server with this name exists on the local
            // machine (".") and accepts the connection.
            _pipeClient.Connect();
        }

        public override void Stop()
        {
            this.LogInfo($"{_pipeName}: {this} Stop()");

            try
            {
                // Waits until the server has read every byte already written. An exception here is
                // only logged, and the finally block still closes the pipe.
                _pipeClient.WaitForPipeDrain();
            }
            catch (Exception exception)
            {
                this.LogError("Exception: " + exception.Message);
            }
            finally
            {
                _pipeClient.Close();
                _pipeClient.Dispose();
            }
        }

        public override bool IsConnected()
        {
            return _pipeClient.IsConnected;
        }
    }

    /// <summary>
    /// Pipe names shared by both processes; the server and the client must be created with the same
    /// constant.
    /// </summary>
    public class PipeCommom
    {
        public const string PipeNameOC = "AutoOcPipe";

        public const string PipeNameGuiLogon = "AutoOcGuiPipeLogon";

        public const string PipeNameGuiDesktop = "AutoOcGuiPipeDesktop";
    }

    public class PipeServer : PipeBase
    {
        private NamedPipeServerStream _pipeServer;

        public PipeServer(string pipeName)
        {
            // Grants read/write access to the world SID, so a client running under any account can
            // open the pipe.
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            PipeSecurity ps = new PipeSecurity();
            PipeAccessRule par = new PipeAccessRule(sid, PipeAccessRights.ReadWrite, AccessControlType.Allow);
            ps.AddAccessRule(par);

            // A value of -1 for maximum instances means the system maximum. The pipe uses message
            // mode, write-through and 1024-byte in/out buffers. StreamString still frames every
            // message with its own two-byte length prefix.
            _pipeServer = NamedPipeServerStreamAcl.Create(pipeName, PipeDirection.InOut, -1, PipeTransmissionMode.Message, PipeOptions.WriteThrough, 1024, 1024, ps);
            _stream = new StreamString(_pipeServer);
            _pipeName = pipeName;
        }

        public override void Start()
        {
            this.LogInfo(_pipeName + ": Wait for connection...");
            // Blocks indefinitely until a client connects; each server object serves a single
            // client connection.
            _pipeServer.WaitForConnection();
        }

        public override void Stop()
        {
            this.LogInfo($"{_pipeName}: {this} Stop()");

            try
            {
                // Disconnect throws when no client is connected, hence the check. The finally
                // block closes and disposes the pipe even if Disconnect fails.
                if (_pipeServer.IsConnected)
                {
                    _pipeServer.Disconnect();
                }
            }
            catch (Exception exception)
            {
                this.LogError("Exception: " + exception.Message);
            }
            finally
            {
                _pipeServer.Close();
                _pipeServer.Dispose();
            }
        }

        public override bool IsConnected()
        {
            // Unlike the client version, every check is logged; SendMessage and ReadMessage each
            // call this once.
            this.LogInfo($"{_pipeName}: {this} IsConnected() = {_pipeServer.IsConnected}");
            return _pipeServer.IsConnected;
        }
    }
}

/*
 * Runs a named-pipe server that relays raw HID reports between pipe clients and HID devices. A
 * client sends a command batch for one device, and OnCommandPipeCallback opens that device on
 * first use and pauses its background reader. It then writes each command, waits for a matching
 * reply, sends the replies back and restarts the reader. Replies whose bytes 5 and 6 are 0xEC and
 * 0xBD, whether met during a batch or read in the background, are broadcast as Config reports to
 * every client tied to that device. Two dictionaries guarded by one mutex map devices to their
 * state and clients to the devices they used, and client disconnects, device loss and server
 * shutdown unwind both and close devices.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using IXVEVO.Omen.BackgroundBasic;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using IXVEVO.Omen.Background.HidMailroomBg.HIDHelper;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Background.HidMailroomBg
{
    /// <summary>
    /// The pipe server is created in Initial and torn down in Dispose.
    /// </summary>
    public class Entry : BaseEntry
    {
        /// <summary>
        /// Status codes handled by OnPipeServerStatusCallback; any other value is ignored there.
        /// </summary>
        private const byte PipeServerStatusClientConnected = 16;
        private const byte PipeServerStatusClientDisconnected = 17;
        private const byte PipeServerStatusServerShutdown = 18;

        /// <summary>
        /// Per-device state keyed by identity. An entry is added on the first command for a device
        /// and stays even if opening fails, with Device left null, so the next command retries the
        /// open.
        /// </summary>
        Dictionary<HIDIdentity, HIDDeviceEx> _deviceIdMapDeviceEx = new Dictionary<HIDIdentity, HIDDeviceEx>();
        /// <summary>
        /// Reverse index from each client pipe to the devices it has sent commands for. It decides
        /// who receives Config and Unplug reports and what to release when the client leaves.
        /// </summary>
        Dictionary<NamedPipeServerStream, List<HIDIdentity>> _clientMapDeviceIds = new Dictionary<NamedPipeServerStream, List<HIDIdentity>>();
        /// <summary>
        /// Guards both dictionaries and each device's ClientList; it is released before the command
        /// loop's device I/O so other devices can be served meanwhile.
        /// </summary>
        Mutex _multipleDeviceMutex = new Mutex(false);

        NamedPipeServer _pipeServer;

        /// <summary>
        /// Starts the server only if it is not already alive, so repeated calls do nothing.
        /// </summary>
        private void CreatePipe()
        {
            if (!_pipeServer.IsAlive())
            {
                LogMessage($"CreatePipe: Creating a server...", true);
                _pipeServer.Create();
            }
        }

        /// <summary>
        /// Acts only on a live server; after destroying it, RemoveAllClient drops every client
        /// entry and closes every device.
        /// </summary>
        private void DestroyPipe()
        {
            if (_pipeServer.IsAlive())
            {
                LogMessage($"DestroyPipe: Destroying the server...", false);
                _pipeServer.Destroy();
                RemoveAllClient();
            }
        }

        /// <summary>
        /// Handles one command batch from a client. The device state is looked up or created under
        /// the mutex, then the per-device ReplyEvent gives this call sole use of the device until
        /// the Set at the end. A null or empty CommandList still registers the client for the
        /// device but sends no reply.
        /// </summary>
        private void OnCommandPipeCallback(IoObject ioObject, NamedPipeServerStream pipeReport)
        {
            _multipleDeviceMutex.WaitOne();
            // A fresh identity copied from the request is the key, so lookups depend on
            // HIDIdentity equality rather than on the request object.
            var deviceId = new HIDIdentity { VendorId = ioObject.Identity.VendorId, ProductId = ioObject.Identity.ProductId, CompareString = ioObject.Identity.CompareString };
            HIDDeviceEx hidDeviceEx = null;
            if (!_deviceIdMapDeviceEx.ContainsKey(deviceId))
            {
                hidDeviceEx = new HIDDeviceEx();
                _deviceIdMapDeviceEx.Add(deviceId, hidDeviceEx);
            }
            else
            {
                hidDeviceEx = _deviceIdMapDeviceEx[deviceId];
            }
            _multipleDeviceMutex.ReleaseMutex();

            // Serialises requests per device. The event starts signalled, so the first request
            // passes at once; a timeout only logs and keeps waiting, so two requests never
            // overlap on one device.
            while (!hidDeviceEx.ReplyEvent.WaitOne(TimeSpan.FromMilliseconds(HIDDeviceEx.ReplyEventTimeout)))
            {
                LogMessage($"OnCommandPipeCallback: Warning! ReplyEvent.WaitOne() timeout", false);
            }

            // Device is null on the first request and after a failed open, so the open is retried
            // here each time.
            if (hidDeviceEx.Device == null)
            {
                hidDeviceEx.Device = new HIDDevice(ioObject.Identity.VendorId, ioObject.Identity.ProductId, ioObject.Identity.CompareString);
                if (!hidDeviceEx.Device.OpenDevice())
                {
                    LogMessage($"OnCommandPipeCallback: Error! Device.OpenDevice() failed", false);
                    hidDeviceEx.Device = null;
                    // On open failure only the requester gets a Plug-state report with no
                    // commands, and the client is not registered for the device.
                    var report = new IoObject
                    {
                        Identity = ioObject.Identity,
                        Message = (byte)Eum_HidManager_State.Plug
                    };
                    _pipeServer.SendReport(report, pipeReport);
                }
                else
                {
                    _multipleDeviceMutex.WaitOne();
                    // A freshly opened device starts with only this requester in its ClientList.
                    hidDeviceEx.ClientList.Clear();
                    hidDeviceEx.ClientList.Add(pipeReport);
                    if (!_clientMapDeviceIds.ContainsKey(pipeReport))
                    {
                        _clientMapDeviceIds.Add(pipeReport, new List<HIDIdentity>());
                    }
                    _clientMapDeviceIds[pipeReport].Add(deviceId);
                    _multipleDeviceMutex.ReleaseMutex();
                }
            }
            else
            {
                _multipleDeviceMutex.WaitOne();
                // The Contains checks keep each client and each device listed once, however many
                // batches arrive.
                if (!hidDeviceEx.ClientList.Contains(pipeReport))
                {
                    hidDeviceEx.ClientList.Add(pipeReport);
                }
                if (!_clientMapDeviceIds.ContainsKey(pipeReport))
                {
                    _clientMapDeviceIds.Add(pipeReport, new List<HIDIdentity>());
                }
                if (!_clientMapDeviceIds[pipeReport].Contains(deviceId))
                {
                    _clientMapDeviceIds[pipeReport].Add(deviceId);
                }
                _multipleDeviceMutex.ReleaseMutex();
            }

            // clientName stays "unknown" and is used only in log text.
            string clientName = "unknown";
            if (hidDeviceEx.Device != null)
            {
                if (ioObject.CommandList != null && ioObject.CommandList.Count > 0)
                {
                    // The background reader is stopped so that replies to these writes reach
                    // ReadDevice below. It returns false whenever no reader was running, which
                    // includes the first batch after an open, because the reader is only started
                    // at the end of a batch.
                    if (!hidDeviceEx.Device.StopReadFileThread(true))
                    {
                        LogMessage($"OnCommandPipeCallback: StopReadFileThread failed because the device is removed");
                    }
                    // Collects one matched reply per command in command order; Message stays Ok
                    // even when a write fails partway and the batch stops early.
                    var report = new IoObject
                    {
                        Identity = deviceId,
                        CommandList = new List<IoCommand>(),
                        Message = (byte)Eum_HidManager_State.Ok
                    };

                    StringBuilder cmdstr = new StringBuilder(string.Format("Received {0} raw command(s) from client {1} for device vid=0x{2:X4}, pid=0x{3:X4}",
                       ioObject.CommandList.Count.ToString(), clientName, ioObject.Identity.VendorId, ioObject.Identity.ProductId));

                    for (int i = 0; i < ioObject.CommandList.Count; ++i)
                    {
                        var command = ioObject.CommandList[i];
                        if (false == hidDeviceEx.Device.WriteDevice(command.Raw))
                        {
                            LogMessage($"OnCommandPipeCallback: W, Error! Device.WriteDevice() failed");
                            break;
                        }

                        // Each command needs a new buffer because matched replies are stored as
                        // this array reference, not as a copy.
                        byte[] readReport = new byte[hidDeviceEx.Device.ReportBufferSize];
                        // Reading goes on until a reply matches or ReadDevice fails or times out
                        // after ReadTimeout ms; in the failure case this command adds no reply.
                        while (true)
                        {
                            if (!hidDeviceEx.Device.ReadDevice(readReport, ioObject.ReadTimeout))
                            {
                                LogMessage($"OnCommandPipeCallback: R, Error! Device.ReadDevice() failed");
                                break;
                            }

                            bool isMatchResponse = true;
                            // Without a pattern, a reply matches when its bytes 1 and 2 equal the
                            // command's. For example, a command 00 12 34 needs readReport[1]=0x12
                            // and readReport[2]=0x34, and a command of two bytes or fewer accepts
                            // any reply.
                            if (ioObject.CommandList[i].Pattern == null)
                            {
                                if (ioObject.CommandList[i].Raw.Length > 2 &&
                                    (readReport.Length <= 2 || readReport[1] != ioObject.CommandList[i].Raw[1] || readReport[2] != ioObject.CommandList[i].Raw[2])
                                    )
                                {
                                    isMatchResponse = false;
                                }
                            }
                            else
                            {
                                // With a pattern, each key is a byte index and its value the
                                // required byte. An index past the buffer fails the match, and an
                                // empty pattern accepts any reply.
                                foreach (var pattern in ioObject.CommandList[i].Pattern)
                                {
                                    if (pattern.Key >= readReport.Length || readReport[pattern.Key] != pattern.Value)
                                    {
                                        isMatchResponse = false;
                                        break;
                                    }
                                }
                            }

                            if (isMatchResponse)
                            {

                                var command1 = new IoCommand
                                {
                                    Raw = readReport
                                };
                                report.CommandList.Add(command1);
                                break;
                            }
                            else
                            {
                                // An unmatched reply with 0xEC 0xBD at bytes 5 and 6 is pushed as
                                // a Config report to every client registered for the device, as
                                // OnHIDReadCallback does for background reads. Any other unmatched
                                // reply is dropped and reading continues.
                                if (readReport.Length > 6)
                                {
                                    if (readReport[5] == 0xec)
                                    {
                                        if (readReport[6] == 0xbd)
                                        {
                                            var report1 = new IoObject();
                                            report1.Identity = deviceId;
                                            report1.CommandList = new List<IoCommand>
                                            {
                                                new IoCommand
                                                {
                                                    Raw = readReport
                                                }
                                            };

                                            report1.Message = (byte)Eum_HidManager_State.Config;
                                            // Read under the mutex, since this path otherwise
                                            // runs outside it.
                                            _multipleDeviceMutex.WaitOne();
                                            foreach (var item in _clientMapDeviceIds)
                                            {
                                                if (item.Value.Contains(deviceId))
                                                {
                                                    _pipeServer.SendReport(report1, item.Key);
                                                }
                                            }
                                            _multipleDeviceMutex.ReleaseMutex();

                                        }
                                    }
                                }
                            }
                        }
                        // The delay follows every successfully written command, including the last
                        // one.
                        if (ioObject.CommandDelay > 0)
                        {
                            Thread.Sleep(ioObject.CommandDelay);
                        }
                    }
                    // The batch reply goes only to the requester, and then background reading
                    // resumes.
                    _pipeServer.SendReport(report, pipeReport);
                    hidDeviceEx.Device.StartReadFileThread();
                }
                else
                {
                    LogMessage($"OnCommandPipeCallback: Received an unknown command from client {clientName}");
                }
            }

            // Signalling lets the next batch waiting on this device proceed.
            hidDeviceEx.ReplyEvent.Set();
        }

        /// <summary>
        /// Only a disconnect changes state: the client's registrations are undone under the mutex,
        /// which may close devices it was the last user of.
        /// </summary>
        private void OnPipeServerStatusCallback(byte status, NamedPipeServerStream pipeReport)
        {
            string clientName = "unknown";
            switch (status)
            {
                case PipeServerStatusClientConnected:
                    LogMessage($"OnPipeServerStatusCallback: Client {clientName} is online");
                    break;
                case PipeServerStatusClientDisconnected:
                    LogMessage($"OnPipeServerStatusCallback: Client {clientName} is offline");
                    _multipleDeviceMutex.WaitOne();
                    RemoveClient(pipeReport);
                    _multipleDeviceMutex.ReleaseMutex();
                    break;
                case PipeServerStatusServerShutdown:
                    LogMessage($"OnPipeServerStatusCallback: Server is offline");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Both callers hold the mutex around this. It removes the client from each device it used,
        /// closes and forgets any device left with no clients, then drops the client's entry.
        /// Exceptions are logged and swallowed.
        /// </summary>
        private void RemoveClient(NamedPipeServerStream pipeReport)
        {
            try
            {
                if (_clientMapDeviceIds.ContainsKey(pipeReport))
                {
                    foreach (var item in _clientMapDeviceIds[pipeReport])
                    {
                        if (_deviceIdMapDeviceEx.ContainsKey(item))
                        {
                            var hidDeviceEx = _deviceIdMapDeviceEx[item];
                            hidDeviceEx.ClientList.Remove(pipeReport);
                            if (hidDeviceEx.ClientList.Count == 0)
                            {
                                ReleaseHIDDeviceEx(item);
                            }
                        }
                    }
                    _clientMapDeviceIds.Remove(pipeReport);
                }
            }
            catch (Exception e)
            {
                LogMessage($"RemoveClient: Exception={e.Message}", false);
            }
        }

        /// <summary>
        /// Clients are removed one at a time through the first key, since RemoveClient deletes that
        /// key, and then any device entries still left are released.
        /// </summary>
        private void RemoveAllClient()
        {
            _multipleDeviceMutex.WaitOne();
            while (_clientMapDeviceIds.Count > 0)
            {
                RemoveClient(_clientMapDeviceIds.Keys.First());
            }
            ReleaseAllHIDDeviceEx();
            _multipleDeviceMutex.ReleaseMutex();
        }

        /// <summary>
        /// Runs on a device's background reader thread for every report. Only reports with 0xEC
        /// 0xBD at bytes 5 and 6 are forwarded, as Config reports, to the clients registered for
        /// that device, and everything else is discarded. A report from a device that is not in the
        /// map is logged and also sent as an event.
        /// </summary>
        private void OnHIDReadCallback(ushort vid, ushort pid, string compareString, byte[] data)
        {
            _multipleDeviceMutex.WaitOne();
            var deviceId = new HIDIdentity { VendorId = vid, ProductId = pid, CompareString = compareString };
            if (_deviceIdMapDeviceEx.ContainsKey(deviceId))
            {
                if (data.Length > 6)
                {
                    if (data[5] == 0xec)
                    {
                        if (data[6] == 0xbd)
                        {
                            var report = new IoObject();
                            report.Identity = deviceId;
                            report.CommandList = new List<IoCommand>
                                            {
                                                                new IoCommand
                                                                {
                                                                    Raw = data
                                                                }
                                            };

                            report.Message = (byte)Eum_HidManager_State.Config;
                            foreach (var item in _clientMapDeviceIds)
                            {
                                if (item.Value.Contains(deviceId))
                                {
                                    _pipeServer.SendReport(report, item.Key);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                LogMessage($"OnHIDReadCallback: Error! Source HIDDevice not found");
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"OnHIDReadCallback: Error! Source HIDDevice not found");
            }
            _multipleDeviceMutex.ReleaseMutex();
        }

        /// <summary>
        /// Only device loss is acted on. The Closed status raised by CloseDevice also arrives here
        /// and is ignored, so the close done inside ReleaseHIDDeviceEx below does not recurse. On
        /// loss, each client holding the device gets an Unplug report and loses that registration,
        /// then the device is closed and its entry removed.
        /// </summary>
        private void OnHIDStatusCallback(ushort vid, ushort pid, string compareString, HIDHelper.Enums.HIDStatus status)
        {
            if (status == HIDHelper.Enums.HIDStatus.HIDStatusDeviceLost)
            {
                LogMessage($"OnHIDStatusCallback: Device lost!");
                _multipleDeviceMutex.WaitOne();
                var deviceId = new HIDIdentity { VendorId = vid, ProductId = pid, CompareString = compareString };
                foreach (KeyValuePair<NamedPipeServerStream, List<HIDIdentity>> item in _clientMapDeviceIds)
                {
                    if (item.Value.Remove(deviceId))
                    {
                        var report = new IoObject
                        {
                            Identity = deviceId,
                            Message = (byte)Eum_HidManager_State.Unplug
                        };
                        _pipeServer.SendReport(report, item.Key);
                    }
                }
                ReleaseHIDDeviceEx(deviceId);
                _multipleDeviceMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Closes the device, signals ReplyEvent so a batch still waiting on this device is
        /// released, and forgets the entry. Identities not in the map are ignored, and exceptions
        /// are logged and sent as an event.
        /// </summary>
        private void ReleaseHIDDeviceEx(HIDIdentity deviceId)
        {
            try
            {
                if (_deviceIdMapDeviceEx.ContainsKey(deviceId))
                {
                    var hidDeviceEx = _deviceIdMapDeviceEx[deviceId];
                    LogMessage($"ReleaseHIDDeviceEx: Closing device {hidDeviceEx.Device.FullPath}");
                    hidDeviceEx.Device.CloseDevice();
                    hidDeviceEx.ReplyEvent.Set();
                    _deviceIdMapDeviceEx.Remove(deviceId);
                }
            }
            catch (Exception e)
            {
                LogMessage($"ReleaseHIDDeviceEx: Exception={e.Message}");
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"ReleaseHIDDeviceEx: {e.Message}");
            }
        }

        private void ReleaseAllHIDDeviceEx()
        {
            // ReleaseHIDDeviceEx removes from this dictionary while it is being enumerated; on
            // .NET Core 3.0 and later Dictionary.Remove does not end the enumeration.
            foreach (var item in _deviceIdMapDeviceEx)
            {
                ReleaseHIDDeviceEx(item.Key);
            }
        }

        /// <summary>
        /// Callbacks are registered before the server starts, so devices opened by the first batch
        /// already have a handler. The pipe name ends in the process's session id, which gives one
        /// server per session.
        /// </summary>
        public override bool Initial()
        {
            HIDDevice.RegisterCallback(OnHIDReadCallback, OnHIDStatusCallback);

            var pipeName = $"IXVEVO.Omen.Background.HidMailroomBg{Process.GetCurrentProcess().SessionId.ToString()}";
            _pipeServer = new NamedPipeServer(pipeName, PipeDataType.PipeData_Struct, OnPipeServerStatusCallback);
            _pipeServer.RegisterIoObjectCommandCallback(OnCommandPipeCallback);

            CreatePipe();
            return base.Initial();
        }

        /// <summary>
        /// Tears down the pipe, which also closes every device, before the base cleanup.
        /// </summary>
        public override bool Dispose()
        {
            DestroyPipe();

            return base.Dispose();
        }

        /// <summary>
        /// With clear set, a separator line is logged first.
        /// </summary>
        private void LogMessage(string message, bool clear = false)
        {
            if (clear)
            {
                this.LogInfo("[Mailroom] --");
            }

            this.LogInfo("[Mailroom] " + message);
        }
    }
}

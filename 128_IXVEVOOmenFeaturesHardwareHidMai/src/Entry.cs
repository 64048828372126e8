/*
 * Relays commands from named-pipe clients to HID devices and sends device traffic back to those
 * clients. Two maps, both guarded by one mutex, tie things together: each device identity maps to
 * a HIDDeviceEx record (the open device, the clients using it, and a per-device reply gate), and
 * each client pipe maps to the identities it has used. A command from a client opens the device on
 * first use and pauses its background read thread. It then writes each command and reads until a
 * matching reply, and sends the replies back before restarting the read thread. Background reads
 * and device loss arrive through HIDDevice's static callbacks. A client going offline releases
 * every device no other client still uses.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Hardware.HidMailroom.Background.HIDHelper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using HidDevice = IXVEVO.Omen.Features.Hardware.HidMailroom.Background.HIDHelper.HIDDevice;
using System.Runtime.ExceptionServices;

namespace IXVEVO.Omen.Features.Hardware.HidMailroom.Background
{
    /// <summary>
    /// Initial must run before any traffic, since it registers the HID callbacks and creates the
    /// pipe server that drive all other methods here.
    /// </summary>
    public class Entry : BaseEntry
    {
        /// <summary>
        /// Values for IoObject.Message in reports sent to clients: a reply batch, an unsolicited
        /// device report, a device that could not be opened, and a device that was lost.
        /// </summary>
        private const byte IoMessageNoError = 0;
        private const byte IoMessageHardwareEvent = 1;
        private const byte IoMessageDeviceNotFound = 2;
        private const byte IoMessageDeviceRemoved = 3;

        /// <summary>
        /// Status codes passed to OnPipeServerStatusCallback by the pipe server.
        /// </summary>
        private const byte PipeStatusClientOnline = 16;
        private const byte PipeStatusClientOffline = 17;
        private const byte PipeStatusServerOffline = 18;

        /// <summary>
        /// One record per device identity, shared by every client that sends commands to that
        /// device.
        /// </summary>
        private Dictionary<HIDIdentity, HIDDeviceEx> _deviceIdMapDeviceEx = new Dictionary<HIDIdentity, HIDDeviceEx>();
        /// <summary>
        /// Reverse index from a client pipe to the devices it used, read when fanning out device
        /// events and when a client disconnects.
        /// </summary>
        private Dictionary<NamedPipeServerStream, List<HIDIdentity>> _clientMapDeviceIds = new Dictionary<NamedPipeServerStream, List<HIDIdentity>>();
        private NamedPipeServer _pipeServer;
        /// <summary>
        /// Guards both maps. A Mutex belongs to the thread that holds it and can be re-acquired by
        /// that thread, so helpers called while it is held can run without taking it again.
        /// </summary>
        private Mutex _multipleDeviceMutex = new Mutex();

        /// <summary>
        /// Creates the server only when it is not already running, so repeated calls are harmless.
        /// </summary>
        private void CreatePipe()
        {
            if (!_pipeServer.IsAlive())
            {
                LogMessage("CreatePipe: Creating a server...", true);
                _pipeServer.Create();
            }
        }

        /// <summary>
        /// Tearing down the server also drops every client and closes every device, because no
        /// client can reach them afterwards.
        /// </summary>
        private void DestroyPipe()
        {
            if (_pipeServer.IsAlive())
            {
                LogMessage("DestroyPipe: Destroying the server...", false);
                _pipeServer.Destroy();
                RemoveAllClient();
            }
        }

        /// <summary>
        /// Handles one command batch from a client. The map lookup is done under the mutex, but the
        /// mutex is released before waiting on the device's ReplyEvent. Other devices and the
        /// status callbacks therefore keep working while this batch waits for an earlier batch on
        /// the same device.
        /// </summary>
        private void OnCommandPipeCallback(IoObject ioObject, NamedPipeServerStream pipeReport)
        {
            _multipleDeviceMutex.WaitOne();
            HIDIdentity hidKey = new HIDIdentity
            {
                VendorId = ioObject.Identity.VendorId,
                ProductId = ioObject.Identity.ProductId,
                CompareString = ioObject.Identity.CompareString,
                SerialNumber = ioObject.Identity.SerialNumber
            };
            HIDDeviceEx hidDeviceEx = null;
            // The first command for an identity creates its record. Its ReplyEvent starts
            // signaled, so that first batch does not wait.
            if (!_deviceIdMapDeviceEx.ContainsKey(hidKey))
            {
                hidDeviceEx = new HIDDeviceEx();
                _deviceIdMapDeviceEx.Add(hidKey, hidDeviceEx);
            }
            else
            {
                hidDeviceEx = _deviceIdMapDeviceEx[hidKey];
            }
            _multipleDeviceMutex.ReleaseMutex();

            // The AutoResetEvent lets one batch at a time through per device. Each failed 2000 ms
            // wait only logs and waits again, so a batch waits as long as the previous one runs.
            while (!hidDeviceEx.ReplyEvent.WaitOne(TimeSpan.FromMilliseconds(HIDDeviceEx.ReplyEventTimeout)))
            {
                LogMessage("OnCommandPipeCallback: Warning! ReplyEvent.WaitOne() timeout", false);
            }

            // The device is opened lazily on the first batch that reaches it.
            if (hidDeviceEx.Device == null)
            {
                hidDeviceEx.Device = new HidDevice(ioObject.Identity.VendorId, ioObject.Identity.ProductId, ioObject.Identity.CompareString, ioObject.Identity.SerialNumber);
                if (!hidDeviceEx.Device.OpenDevice())
                {
                    LogMessage("OnCommandPipeCallback: Error! Device.OpenDevice() failed", false);
                    // On a failed open the device stays null, so the next batch retries the open.
                    // This client receives a device-not-found message.
                    hidDeviceEx.Device = null;

                    _pipeServer.SendReport(new IoObject
                    {
                        Identity = ioObject.Identity,
                        Message = IoMessageDeviceNotFound
                    }, pipeReport);
                }
                else
                {
                    _multipleDeviceMutex.WaitOne();
                    // A freshly opened device starts with this client as its only listener.
                    hidDeviceEx.ClientList.Clear();
                    hidDeviceEx.ClientList.Add(pipeReport);

                    if (!_clientMapDeviceIds.ContainsKey(pipeReport))
                    {
                        _clientMapDeviceIds.Add(pipeReport, new List<HIDIdentity>());
                    }
                    _clientMapDeviceIds[pipeReport].Add(hidKey);
                    _multipleDeviceMutex.ReleaseMutex();
                }
            }
            else
            {
                _multipleDeviceMutex.WaitOne();
                // The device is already open, so the client is only added to both maps, with
                // checks to avoid duplicates.
                if (!hidDeviceEx.ClientList.Contains(pipeReport))
                {
                    hidDeviceEx.ClientList.Add(pipeReport);
                }

                if (!_clientMapDeviceIds.ContainsKey(pipeReport))
                {
                    _clientMapDeviceIds.Add(pipeReport, new List<HIDIdentity>());
                }
                if (!_clientMapDeviceIds[pipeReport].Contains(hidKey))
                {
                    _clientMapDeviceIds[pipeReport].Add(hidKey);
                }
                _multipleDeviceMutex.ReleaseMutex();
            }

            string clientString = "unknown";
            if (hidDeviceEx.Device != null)
            {
                // An empty or null command list is only logged. The gate is still released at the
                // end.
                if (ioObject.CommandList != null && ioObject.CommandList.Count > 0)
                {
                    // stop read thread if existed
                    if (!hidDeviceEx.Device.StopReadFileThread(true))
                    {
                        LogMessage("OnCommandPipeCallback: StopReadFileThread failed because the device is removed", false);
                    }

                    // start command process
                    IoObject ioBack = new IoObject
                    {
                        Identity = hidKey,
                        CommandList = new List<IoCommand>(),
                        Message = IoMessageNoError
                    };
                    // Commands run strictly in order. A write failure stops the rest of the batch,
                    // and the replies gathered so far are still sent.
                    for (int i = 0; i < ioObject.CommandList.Count; i++)
                    {
                        // Stage 1 --> Send the command raw data to the device
                        IoCommand ioCommand = ioObject.CommandList[i];
                        if (!hidDeviceEx.Device.WriteDevice(ioCommand.Raw))
                        {
                            LogMessage("OnCommandPipeCallback: W, Error! Device.WriteDevice() failed", false);
                            break;
                        }

                        // Stage 2 --> Receive raw data from the device
                        byte[] report = new byte[hidDeviceEx.Device.ReportBufferSize];
                        // Keeps reading until a report matches this command. A failed or timed-out
                        // read ends the wait, and that command adds no reply, so ioBack may hold
                        // fewer entries than there were commands.
                        while (true)
                        {
                            if (!hidDeviceEx.Device.ReadDevice(report, ioObject.ReadTimeout))
                            {
                                LogMessage("OnCommandPipeCallback: R, Error! Device.ReadDevice() failed", false);
                                break;
                            }

                            // check pattern
                            bool foundPattern = true;
                            // Without an explicit pattern, a command longer than 2 bytes needs a
                            // reply that repeats its bytes 1 and 2. For example, Raw
                            // {0x00,0x20,0x01,...} accepts only a report with report[1]==0x20 and
                            // report[2]==0x01. Commands of 2 bytes or fewer accept any report.
                            if (ioObject.CommandList[i].Pattern == null)
                            {
                                if (ioObject.CommandList[i].Raw.Length > 2 &&
                                    (report.Length <= 2 || report[1] != ioObject.CommandList[i].Raw[1] || report[2] != ioObject.CommandList[i].Raw[2]))
                                {
                                    foundPattern = false;
                                }
                            }
                            else
                            {
                                // Each pattern entry maps a byte index to its expected value. An
                                // index past the end of the report counts as a mismatch.
                                foreach (var pair in ioObject.CommandList[i].Pattern)
                                {
                                    if (pair.Key >= report.Length || report[pair.Key] != pair.Value)
                                    {
                                        foundPattern = false;
                                        break;
                                    }
                                }
                            }

                            // return raw data to client
                            if (foundPattern)
                            {
                                IoCommand ioCommandBack = new IoCommand
                                {
                                    Raw = report
                                };
                                ioBack.CommandList.Add(ioCommandBack);
                                break;
                            }
                            else if (report.Length > 6 && report[5] == 0xEC && report[6] == 0xBD)
                            {
                                IoObject ioClientNotification = new IoObject
                                {
                                    Identity = hidKey,
                                    CommandList = new List<IoCommand>
                                    {
                                        new IoCommand
                                        {
                                            Raw = report
                                        }
                                    },
                                    Message = IoMessageHardwareEvent
                                };
                                _multipleDeviceMutex.WaitOne();
                                foreach (var pair in _clientMapDeviceIds)
                                {
                                    if (pair.Value.Contains(hidKey))
                                    {
                                        _pipeServer.SendReport(ioClientNotification, pair.Key);
                                    }
                                }
                                _multipleDeviceMutex.ReleaseMutex();
                            }
                        }

                        // An optional pause between consecutive commands in a batch, in
                        // milliseconds.
                        if (ioObject.CommandDelay > 0)
                        {
                            Thread.Sleep(ioObject.CommandDelay);
                        }
                    }

                    // The collected replies go only to the client that sent the batch. The
                    // background reader is then restarted, so unsolicited reports flow through
                    // OnHIDReadCallback again.
                    _pipeServer.SendReport(ioBack, pipeReport);
                    hidDeviceEx.Device.StartReadFileThread();
                }
                else
                {
                    LogMessage("OnCommandPipeCallback: Received an unknown command from client " + clientString, false);
                }
            }

            // Opens the gate for the next batch on this device on every path, including a failed
            // open.
            hidDeviceEx.ReplyEvent.Set();
        }

        /// <summary>
        /// Only the client-offline status changes state. The other statuses are just logged.
        /// </summary>
        private void OnPipeServerStatusCallback(byte status, NamedPipeServerStream pipeReport)
        {
            string clientName = "unknown";
            switch (status)
            {
                case PipeStatusClientOnline:
                    LogMessage("OnPipeServerStatusCallback: Client " + clientName + " is online");
                    break;
                case PipeStatusClientOffline:
                    LogMessage("OnPipeServerStatusCallback: Client " + clientName + " is offline");
                    _multipleDeviceMutex.WaitOne();
                    // RemoveClient expects the caller to hold the mutex.
                    RemoveClient(pipeReport);
                    _multipleDeviceMutex.ReleaseMutex();
                    break;
                case PipeStatusServerOffline:
                    LogMessage("OnPipeServerStatusCallback: Server is offline");
                    break;
            }
        }

        /// <summary>
        /// Detaches a client from each device it used and closes any device left with no clients.
        /// Callers must hold the mutex. Exceptions are logged and not rethrown.
        /// </summary>
        private void RemoveClient(NamedPipeServerStream pipeReport)
        {
            try
            {
                if (_clientMapDeviceIds.ContainsKey(pipeReport))
                {
                    foreach (HIDIdentity hidKey in _clientMapDeviceIds[pipeReport])
                    {
                        if (_deviceIdMapDeviceEx.ContainsKey(hidKey))
                        {
                            HIDDeviceEx hidDeviceEx = _deviceIdMapDeviceEx[hidKey];

                            hidDeviceEx.ClientList.Remove(pipeReport);
                            if (hidDeviceEx.ClientList.Count == 0)
                            {
                                ReleaseHIDDeviceEx(hidKey);
                            }
                        }
                    }
                    // The client's entry is removed after the loop, since the loop iterates over
                    // that entry's list.
                    _clientMapDeviceIds.Remove(pipeReport);
                }
            }
            catch (Exception exception)
            {
                LogMessage("RemoveClient: Exception=" + exception.Message, false);
            }
        }

        /// <summary>
        /// Each call to RemoveClient deletes the key it was given, so taking the first key
        /// repeatedly drains the map. Records still left afterwards are then released as well.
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
        /// Runs on a device's background read thread for every report it receives. Only reports
        /// with the fixed event values at bytes 5 and 6 are passed to that device's clients; all
        /// other reports are dropped.
        /// </summary>
        private void OnHIDReadCallback(ushort vid, ushort pid, string compareString, string serialNumber, byte[] data)
        {
            _multipleDeviceMutex.WaitOne();
            HIDIdentity hidKey = new HIDIdentity
            {
                VendorId = vid,
                ProductId = pid,
                CompareString = compareString,
                SerialNumber = serialNumber
            };
            if (_deviceIdMapDeviceEx.ContainsKey(hidKey))
            {
                if (data.Length > 6 && data[5] == 0xEC && data[6] == 0xBD)
                {
                    IoObject ioClientNotification = new IoObject
                    {
                        Identity = hidKey,
                        CommandList = new List<IoCommand>
                        {
                            new IoCommand
                            {
                                Raw = data
                            }
                        },
                        Message = IoMessageHardwareEvent
                    };

                    foreach (var pair in _clientMapDeviceIds)
                    {
                        if (pair.Value.Contains(hidKey))
                        {
                            _pipeServer.SendReport(ioClientNotification, pair.Key);
                        }
                    }
                }
            }
            else
            {
                // A report from an identity that has no record is logged and also sent as an event
                // through the shared logger instance.
                LogMessage("OnHIDReadCallback: Error! Source HIDDevice not found");
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "OnHIDReadCallback: Error! Source HIDDevice not found");
            }
            _multipleDeviceMutex.ReleaseMutex();
        }

        /// <summary>
        /// Acts only on device loss. The DeviceClosed status raised by HIDDevice.CloseDevice is
        /// ignored, which keeps ReleaseHIDDeviceEx from re-entering itself through its own
        /// CloseDevice call.
        /// </summary>
        private void OnHIDStatusCallback(ushort vid, ushort pid, string compareString, string serialNumber, HIDHelper.Enums.HIDStatus status)
        {
            if (status == HIDHelper.Enums.HIDStatus.HIDStatusDeviceLost)
            {
                LogMessage("OnHIDStatusCallback: Device lost!");
                _multipleDeviceMutex.WaitOne();
                HIDIdentity hidKey = new HIDIdentity
                {
                    VendorId = vid,
                    ProductId = pid,
                    CompareString = compareString,
                    SerialNumber = serialNumber
                };
                foreach (var pair in _clientMapDeviceIds)
                {
                    // List.Remove returns true only for clients that had used this device, so only
                    // those clients are told that it was removed.
                    if (pair.Value.Remove(hidKey))
                    {
                        _pipeServer.SendReport(new IoObject
                        {
                            Identity = hidKey,
                            Message = IoMessageDeviceRemoved
                        }, pair.Key);
                    }
                }
                ReleaseHIDDeviceEx(hidKey);
                _multipleDeviceMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Closes a device and drops its record. Callers must hold the mutex. Setting ReplyEvent
        /// wakes any batch still waiting on this record before the record leaves the map.
        /// </summary>
        private void ReleaseHIDDeviceEx(HIDIdentity deviceId)
        {
            try
            {
                if (_deviceIdMapDeviceEx.ContainsKey(deviceId))
                {
                    HIDDeviceEx hidDeviceEx = _deviceIdMapDeviceEx[deviceId];
                    LogMessage("ReleaseHIDDeviceEx: Closing device " + hidDeviceEx.Device.FullPath);
                    hidDeviceEx.Device.CloseDevice();
                    hidDeviceEx.ReplyEvent.Set();
                    _deviceIdMapDeviceEx.Remove(deviceId);
                }
            }
            catch (Exception exception)
            {
                LogMessage("ReleaseHIDDeviceEx: Exception=" + exception.Message, false);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "ReleaseHIDDeviceEx: " + exception.Message);
            }
        }

        private void ReleaseAllHIDDeviceEx()
        {
            // ToList copies the pairs first, because ReleaseHIDDeviceEx removes entries from the
            // dictionary being walked.
            foreach (var pair in _deviceIdMapDeviceEx.ToList())
            {
                ReleaseHIDDeviceEx(pair.Key);
            }
        }

        /// <summary>
        /// When clear is true, a separator line is written before the message.
        /// </summary>
        private void LogMessage(string message, bool clear = false)
        {
            if (clear)
            {
                this.LogInfo("[Mailroom] --"); 
            }
            this.LogInfo("[Mailroom] " + message);
        }

        public override bool Initial()
        {
            // The callbacks are static on HIDDevice, so this one registration covers every device
            // opened later.
            HidDevice.RegisterCallback(OnHIDReadCallback, OnHIDStatusCallback);

            // The session id is appended to the pipe name, so each Windows session gets its own
            // server. For example, session 1 yields a name ending in "HidMailroomBg1".
            string pipeNamePrefix = "IXVEVO.Omen.Background.HidMailroomBg" + Process.GetCurrentProcess().SessionId.ToString();
            _pipeServer = new NamedPipeServer(pipeNamePrefix, PipeDataType.RawBytes, OnPipeServerStatusCallback);
            // The command callback is registered before Create, so commands from the first client
            // are handled.
            _pipeServer.RegisterIoObjectCommandCallback(OnCommandPipeCallback);
            CreatePipe();

            return base.Initial();
        }

        public override bool Dispose()
        {
            DestroyPipe();
            return base.Dispose();
        }
    }
}

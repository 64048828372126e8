/*
 * Connects the UI to a gear switch in two ways: named pipes carry commands out to another process
 * and bring its messages back, while monitor VCP reads and writes go straight to the display. An
 * outgoing command wraps an optional JSON value together with the product and the connected
 * display's serial number, serializes the wrapper, and sends it with an action code. Incoming
 * messages become GearSwitchEventData and are published through AccessoryMonitorGearSwitchEvents
 * for view models to handle. Every VCP getter and setter holds one shared semaphore, so only one
 * runs at a time across all instances, and getters retry when the monitor returns no value.
 */
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Newtonsoft.Json;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using System.Threading;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Diagnostics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Monitor;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    public class AccessoryMonitorGearSwitchControlModel : AccessoryMonitorBaseModel, IAccessoryMonitorGearSwitchControlModel
    {
        #region Field

        /// <summary>
        /// Both fields are static, so every instance shares one client and one server. Each
        /// constructor call replaces both, and later sends go through the newest client.
        /// </summary>
        private static PipeClientV3 _pipeClient = null;
        private static PipeServerV3 _pipeServer = null;
        /// <summary>
        /// This single-slot semaphore serializes every VCP get and set in this class, across all
        /// instances, so two requests never reach the monitor at the same time.
        /// </summary>
        private static readonly SemaphoreSlim _vcpLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// This is the default delayTime that the VCP setters pass to MonitorVCPConfiguration when
        /// the caller supplies none.
        /// </summary>
        protected const int DELAY_TIME = 0;
        /// <summary>
        /// This is the total number of attempts, not the number of extra retries. The do-while runs
        /// with retry at 3, 2 and 1, then stops when --retry reaches 0.
        /// </summary>
        protected const int RETRY_COUNT = 3;
        /// <summary>
        /// The wait is in milliseconds and follows every null read, including the last one. Three
        /// failed reads therefore cost about 3000 ms while the semaphore is held.
        /// </summary>
        protected const int RETRY_DELAY_TIME = 1000;

        #endregion

        #region Property

        public GearSwitchDataInfo AppliedDataInfo { get; set; }

        public string SerialNumber
        {
            get
            {
                // The display is queried on every read, so each outgoing pipe message asks the
                // display helper again. If no display handle is returned, GetValueOrDefault passes
                // 0.
                var displayHandle = GetConnectedDisplay();
                var result = AccessoryDisplayHelper.Instance.GetSerialNumber(displayHandle.GetValueOrDefault());

                return result;
            }
        }

        #endregion

        #region Constructor

        public AccessoryMonitorGearSwitchControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
            // Both pipe names end with the current Windows session id, so processes in different
            // sessions use separate pipes. The client sends on the "Usb" name and the server
            // listens on the "Ui" name.
            _pipeClient = new PipeClientV3("IXVEVO.Omen.Background.MegaDriveGearSwitchUsb" + Process.GetCurrentProcess().SessionId, null, false);
            _pipeServer = new PipeServerV3("IXVEVO.Omen.Background.MegaDriveGearSwitchUi" + Process.GetCurrentProcess().SessionId, ReceiveMsg, false, null, 3);
            // The server is started in the constructor, and ReceiveMsg is the callback it invokes
            // for each incoming message.
            _pipeServer.StartServer();
        }

        #endregion


        #region PipeFunction
        /// <summary>
        /// Receive Gear Switch Pipe Message
        /// </summary>
        /// <param name="obj"></param>
        private void ReceiveMsg(object obj)
        {
            string parameters = string.Empty;
            // The direct cast throws InvalidCastException if the server passes anything other than
            // a PerseusRevMsg.
            var revmsg = (PerseusRevMsg)obj;

            // FuncType arrives as an int and is cast to GearSwitchPipeActions. A value with no
            // matching enum member still casts, and ToString then logs it as a plain number.
            this.LogInfo(GetType().Name + ", ReceiveMsg " + ((GearSwitchPipeActions)revmsg.FuncType).ToString(), "ReceiveMsg");

            // When no parameter is sent, JsonString is set to an empty string rather than null.
            if (revmsg.SendParameter != null)
            {
                parameters = revmsg.SendParameter.ToString();
            }

            var sendObject = new GearSwitchEventData()
            {
                Actions = (GearSwitchPipeActions)revmsg.FuncType,
                JsonString = parameters
            };
            AccessoryMonitorGearSwitchEvents.Instance.Publish(sendObject); // Send Event for ViewModel
        }

        /// <summary>
        /// Create Gear Switch Pipe Data
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        private GearSwitchData_Simple CreateGearSwitchPipeData(string jsonString = null)
        {
            // The product is always MegaDrive, whatever displayProduct the constructor received.
            // Reading SerialNumber here queries the display once per message.
            var pipeData = new GearSwitchData_Simple()
            {
                DisplayProduct = DisplayProductEnum.MegaDrive,
                SerialNumber = SerialNumber,
                JsonInformation = jsonString
            };

            return pipeData;
        }
        /// <summary>
        /// Send Gear Switch Pipe Message
        /// </summary>
        /// <param name="action"></param>
        /// <param name="jsonStringPipeData"></param>
        /// <returns></returns>
        private void SendPipeData(GearSwitchPipeActions action, string jsonStringPipeData = null)
        {
            // A missing server is only logged; the message is still built and sent.
            if (!_pipeClient.IsServerExist())
            {
                this.LogError($"server not exist");
            }

            GearSwitchData_Simple pipeData = CreateGearSwitchPipeData(jsonStringPipeData);
            // The payload is serialized twice, because the caller's value is already JSON inside
            // JsonInformation. For example, SetFileTransfer(true) sends an object whose
            // JsonInformation is the string "true".
            PerseusRevMsg revMsg = new PerseusRevMsg
            {
                FuncType = (int)action,
                SendParameter = JsonConvert.SerializeObject(pipeData),
            };
            // SendMsgAsync is not awaited, so the calling method returns before the message has
            // been delivered.
            _pipeClient?.SendMsgAsync(revMsg);
        }
        #endregion

        #region API
        /// <summary>
        /// To Query Gear Switch Data Info.
        /// </summary>
        public virtual void QueryGearSwitchDataInfo()
        {
            this.LogInfo($"QueryGearSwitchDataInfo()");

            // No JSON is passed, so JsonInformation is null in the payload.
            SendPipeData(GearSwitchPipeActions.DataRequest);
        }
        /// <summary>
        /// To Query Gear Switch USB Connection Status
        /// </summary>
        public virtual void QueryConnectionStatus()
        {
            this.LogInfo($"QueryConnectionStatus()");

            SendPipeData(GearSwitchPipeActions.ConnectionStatusCheck);
        }
        /// <summary>
        /// To Set File Transfer
        /// </summary>
        /// <param name="isEnabled"></param>
        public virtual void SetFileTransfer(bool isEnabled)
        {
            this.LogInfo($"SetFileTransfer(), isEnabled = {isEnabled}");

            // Newtonsoft writes a bool as the bare JSON literal true or false. Every bool setter
            // below builds its payload the same way.
            var json = JsonConvert.SerializeObject(isEnabled);
            SendPipeData(GearSwitchPipeActions.FileTransferChanged, json);
        }
        /// <summary>
        /// To Set Mouse Movement
        /// </summary>
        /// <param name="isEnabled"></param>
        public virtual void SetMouseMovement(bool isEnabled)
        {
            this.LogInfo($"SetMouseMovement(), isEnabled = {isEnabled}");

            var json = JsonConvert.SerializeObject(isEnabled);
            SendPipeData(GearSwitchPipeActions.MouseMovementChanged, json);
        }
        /// <summary>
        /// To Set Hot Key
        /// </summary>
        /// <param name="isEnabled"></param>
        public virtual void SetHotKey(bool isEnabled)
        {
            this.LogInfo($"SetHotKey(), isEnabled = {isEnabled}");

            var json = JsonConvert.SerializeObject(isEnabled);
            SendPipeData(GearSwitchPipeActions.HotkeyStatusChanged, json);
        }
        /// <summary>
        /// To Set GlobalSwitch
        /// </summary>
        /// <param name="isEnabled"></param>
        public virtual void SetGlobalSwitch(bool isEnabled)
        {
            this.LogInfo($"SetGlobalSwitch(), isEnabled = {isEnabled}");

            var json = JsonConvert.SerializeObject(isEnabled);
            SendPipeData(GearSwitchPipeActions.GlobalSwitchChanged, json);
        }
        /// <summary>
        /// To Set Specified Port On or Off
        /// </summary>
        /// <param name="port"></param>
        /// <param name="isEnabled"></param>
        public virtual void SetPortSwitch(int port, bool isEnabled)
        {
            this.LogInfo($"SetPortSwitch(), port = {port}, isEnabled = {isEnabled}");

            // Ports are 1-based and are mapped by offset from Port1Changed: port 1 gives
            // Port1Changed, and port 3 gives Port1Changed + 2. This requires the per-port actions
            // to be consecutive. The port value is not checked, so any number maps to whatever
            // action sits at that offset.
            var action = GearSwitchPipeActions.Port1Changed + (port - 1);
            var json = JsonConvert.SerializeObject(isEnabled);
            SendPipeData(action, json);
        }
        /// <summary>
        /// To Set Mouse Port On or Off
        /// </summary>
        /// <param name="isEnabled"></param>
        public virtual void SetMousePortSwitch(bool isEnabled)
        {
            this.LogInfo($"SetMousePortSwitch(),isEnabled = {isEnabled}");

            var action = GearSwitchPipeActions.MousePortSwitchChanged;
            var json = JsonConvert.SerializeObject(isEnabled);
            SendPipeData(action, json);
        }
        /// <summary>
        /// To Set Port Lock On or Off
        /// </summary>
        /// <param name="port"></param>
        /// <param name="isEnabled"></param>
        public virtual void SetLockPort(int port, bool isEnabled)
        {
            this.LogInfo($"SetLockPort(), port = {port}, isEnabled = {isEnabled}");

            // The lock actions use the same 1-based offset scheme from LockPort1Changed, so port 2
            // gives LockPort1Changed + 1.
            var action = GearSwitchPipeActions.LockPort1Changed + (port - 1);
            var json = JsonConvert.SerializeObject(isEnabled);
            SendPipeData(action, json);
        }
        /// <summary>
        /// To Get OGS Status
        /// </summary>
        public virtual async Task<bool?> GetOGSStatus(nint? handle = null)
        {
            // The lock is released in a finally block, so an exception in between does not
            // leave it held.
            await _vcpLock.WaitAsync();

            var retry = RETRY_COUNT;
            bool? result;
            try
            {
                // The loop stops at the first non-null reading. If all three attempts return null,
                // null is returned to the caller.
                do
                {
                    this.LogInfo($"GetOGSStatus(), retry = {retry}");

                    // The target handle is resolved again on every attempt, and always while the
                    // semaphore is held.
                    result = MonitorVCPConfiguration.GetOGSStatus(await GetTargetDisplayHandle(handle));
                    if (!result.HasValue)
                    {
                        // The delay runs before the break test, so a failed read waits even on the
                        // last attempt, just before the loop ends.
                        await Task.Delay(RETRY_DELAY_TIME);
                    }

                    if (result.HasValue)
                    {
                        break;
                    }

                } while (--retry > 0);
            }
            finally
            {
                _vcpLock.Release();
            }

            return result;
        }
        /// <summary>
        /// To Set OGS Status
        /// </summary>
        public virtual async Task SetOGSStatus(bool status, nint? handle = null, int delayTime = DELAY_TIME)
        {
            // The setters make a single attempt with no retry, and they pass delayTime through
            // unchanged.
            await _vcpLock.WaitAsync();

            try
            {
                this.LogInfo($"SetOGSStatus(), status = {status}");

                // The handle is resolved after the semaphore is taken, so the handle lookup is
                // serialized along with the write.
                var targetHandle = await GetTargetDisplayHandle(handle);
                await MonitorVCPConfiguration.SetOGSStatus(status, targetHandle, delayTime);
            }
            finally
            {
                _vcpLock.Release();
            }
        }
        /// <summary>
        /// To Get Viewing Mode Type
        /// </summary>
        public virtual async Task<ViewingModeTypes?> GetViewingMode(nint? handle = null)
        {
            await _vcpLock.WaitAsync();

            var retry = RETRY_COUNT;
            ViewingModeTypes? result;
            try
            {
                do
                {
                    this.LogInfo($"GetViewingMode(), retry = {retry}");

                    // This uses the same retry pattern as GetOGSStatus: up to three reads, with a
                    // 1000 ms wait after each null.
                    result = MonitorVCPConfiguration.GetViewingMode(await GetTargetDisplayHandle(handle));
                    if (!result.HasValue)
                    {
                        await Task.Delay(RETRY_DELAY_TIME);
                    }

                    if (result.HasValue)
                    {
                        break;
                    }

                } while (--retry > 0);
            }
            finally
            {
                _vcpLock.Release();
            }

            return result;
        }
        /// <summary>
        /// To Get Current Input
        /// </summary>
        public virtual async Task<InputSourceTypes?> GetCurrentInput(nint? handle = null)
        {
            await _vcpLock.WaitAsync();

            var retry = RETRY_COUNT;
            InputSourceTypes? result;
            try
            {
                do
                {
                    this.LogInfo($"GetCurrentInput(), retry = {retry}");

                    // This uses the same retry pattern: up to three reads, each on a freshly
                    // resolved handle.
                    result = MonitorVCPConfiguration.GetCurrentInput(await GetTargetDisplayHandle(handle));
                    if (!result.HasValue)
                    {
                        await Task.Delay(RETRY_DELAY_TIME);
                    }

                    if (result.HasValue)
                    {
                        break;
                    }

                } while (--retry > 0);
            }
            finally
            {
                _vcpLock.Release();
            }

            return result;
        }
        /// <summary>
        /// To Get Viewing Mode Input
        /// </summary>
        /// <returns></returns>
        public virtual async Task<InputSourceTypes?> GetViewingModeInput(bool isPrimaryLeft, nint? handle = null)
        {
            await _vcpLock.WaitAsync();

            var retry = RETRY_COUNT;
            InputSourceTypes? result;
            nint? targetHandle;
            try
            {
                do
                {
                    this.LogInfo($"GetViewingModeInput(), retry = {retry}");

                    // Only the handle is looked up again on each attempt; isPrimaryLeft is passed
                    // unchanged every time.
                    targetHandle = await GetTargetDisplayHandle(handle);
                    result = MonitorVCPConfiguration.GetViewingModeInput(isPrimaryLeft, targetHandle);
                    if (!result.HasValue)
                    {
                        await Task.Delay(RETRY_DELAY_TIME);
                    }

                    if (result.HasValue)
                    {
                        break;
                    }

                } while (--retry > 0);
            }
            finally
            {
                _vcpLock.Release();
            }

            return result;
        }
        /// <summary>
        /// To Get Rename Input Type
        /// </summary>
        /// <returns></returns>
        public virtual async Task<RenameInputTypes?> GetRenameInputType(InputSourceTypes targetType, nint? handle = null)
        {
            await _vcpLock.WaitAsync();

            var retry = RETRY_COUNT;
            RenameInputTypes? result;
            nint? targetHandle;
            try
            {
                do
                {
                    this.LogInfo($"GetRenameInputType(), retry = {retry}");

                    targetHandle = await GetTargetDisplayHandle(handle);
                    // targetType is fixed for every attempt; only the display handle is resolved
                    // again.
                    result = MonitorVCPConfiguration.GetRenameInputType(targetType, targetHandle);
                    if (!result.HasValue)
                    {
                        await Task.Delay(RETRY_DELAY_TIME);
                    }

                    if (result.HasValue)
                    {
                        break;
                    }

                } while (--retry > 0);
            }
            finally
            {
                _vcpLock.Release();
            }

            return result;
        }
        /// <summary>
        /// To Get PIP Size
        /// </summary>
        /// <returns></returns>
        public virtual async Task<int?> GetPIPSize(nint? handle = null)
        {
            await _vcpLock.WaitAsync();

            var retry = RETRY_COUNT;
            int? result;
            try
            {
                do
                {
                    this.LogInfo($"GetPIPSize(), retry = {retry}");

                    // A null size after three attempts reaches the caller as null. It is not
                    // replaced with a default.
                    result = MonitorVCPConfiguration.GetPIPSize(await GetTargetDisplayHandle(handle));
                    if (!result.HasValue)
                    {
                        await Task.Delay(RETRY_DELAY_TIME);
                    }

                    if (result.HasValue)
                    {
                        break;
                    }

                } while (--retry > 0);
            }
            finally
            {
                _vcpLock.Release();
            }

            return result;
        }

        /// <summary>
        /// To Set Viewing Mode
        /// </summary>
        public virtual async Task SetViewingMode(ViewingModeTypes type, nint? handle = null, int delayTime = DELAY_TIME)
        {
            await _vcpLock.WaitAsync();

            try
            {
                var targetHandle = await GetTargetDisplayHandle(handle);
                // Unlike SetOGSStatus, nothing is logged before this write.
                await MonitorVCPConfiguration.SetViewingMode(type, targetHandle, delayTime);
            }
            finally
            {
                _vcpLock.Release();
            }
        }

        /// <summary>
        /// To Set Swap Input
        /// </summary>
        public virtual async Task SetSwapInput(ViewingModeTypes type, nint? handle = null, int delayTime = DELAY_TIME)
        {
            await _vcpLock.WaitAsync();

            try
            {
                var targetHandle = await GetTargetDisplayHandle(handle);
                // The swap is a single write under the shared semaphore, so it cannot interleave
                // with a pending viewing-mode read.
                await MonitorVCPConfiguration.SetSwapInput(type, targetHandle, delayTime);
            }
            finally
            {
                _vcpLock.Release();
            }
        }

        /// <summary>
        /// To Set PIP Size
        /// </summary>
        public virtual async Task SetPIPSize(int size, nint? handle = null, int delayTime = DELAY_TIME)
        {
            await _vcpLock.WaitAsync();

            try
            {
                var targetHandle = await GetTargetDisplayHandle(handle);
                // size is passed to MonitorVCPConfiguration without any range check here.
                await MonitorVCPConfiguration.SetPIPSize(size, targetHandle, delayTime);
            }
            finally
            {
                _vcpLock.Release();
            }
        }

        #endregion
    }
}

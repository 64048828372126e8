/*
 * Hosts a background service that configures a virtual camera through NativeInvoker calls and
 * persists settings in a registry-backed StorageHelper. Initial first checks platform support,
 * then opens a per-session pipe server whose ReceiveMsg handler turns JSON pipe commands into
 * native calls. It then loads stored camera, resolution, effect and flip settings on a background
 * task. Native callbacks registered here react to camera open, unplug and streaming-state events,
 * and power broadcasts suspend or resume the camera as the monitor turns off or on. Several fields
 * are shared between these paths: _effectModes, _height, _isBgStart and _isUserLogon.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using static IXVEVO.Omen.Core.Common.OmenCommonConsts;
using IXVEVO.Omen.Core.Common.PipeUtility;
using System.Security.Principal;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.VirtualCamera;
using IXVEVO.Omen.Core.Common.VirtualCamera.Enum;
using IXVEVO.Omen.Core.Common.Enums;
using PipeServer = IXVEVO.Omen.Core.Common.PipeUtility.PipeServer;
using Enums = IXVEVO.Omen.Core.Common.OmenCommonConsts.Enums;
using static IXVEVO.Omen.Core.Common.VirtualCamera.NativeInvoker;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Utilities;

namespace IXVEVO.Omen.Background.VirtualCamera
{
    public class Entry : BaseEntry
    {
        /// <summary>
        /// IsBgStart
        /// </summary>
        private bool _isBgStart = true;

        /// <summary>
        /// camera state
        /// </summary>
        private readonly List<CameraState> _cameraStateList = new List<CameraState>();

        /// <summary>
        /// Load SuperRes supported height
        /// </summary>
        private readonly List<int> _superResSupportHeight = new List<int>() { 1620, 1440, 1080, 720, 540 };

        private readonly Dictionary<string, bool> _deviceChangeList = new Dictionary<string, bool>();

        /// <summary>
        /// ROOT REGISTRY KEY
        /// </summary>
        public const string ROOT_KEY_NAME = "SOFTWARE\\IXVEVO\\OMEN Ally\\VirtualCamera";

        /// <summary>
        /// Current PipeServer
        /// </summary>
        private PipeServerV2 _pipeserver;

        /// <summary>
        /// Whether UserLogon
        /// </summary>
        private bool _isUserLogon;

        /// <summary>
        /// These fields hold the delegates passed to the register calls, so each delegate stays
        /// reachable for as long as this instance lives; each Register...Event call overwrites its
        /// field with a new delegate.
        /// </summary>
        private CameraOpenCallback _cameraOpenCallback;
        private CameraStateCallback _cameraStateCallback;
        private CameraUnplugCallback _cameraUnplugCallback;

        /// <summary>
        /// _storageHelper
        /// </summary>
        private StorageHelper _storageHelper;
        /// <summary>
        /// StorageHelper
        /// </summary>
        public StorageHelper StorageHelper
        {
            get
            {
                // The first access creates the helper over a RegistryStorage rooted at
                // ROOT_KEY_NAME, and later accesses return that same instance, so every setting
                // read or written below goes through one store.
                if (_storageHelper == null)
                {
                    _storageHelper = new StorageHelper(new RegistryStorage(ROOT_KEY_NAME));
                }
                return _storageHelper;
            }
        }

        /// <summary>
        /// effect mode
        /// </summary>
        private List<int> _effectModes = new List<int>();

        /// <summary>
        /// Returns false on an unsupported platform before any pipe server, logon flag or camera
        /// setting is touched, so nothing needs to be undone in that case.
        /// </summary>
        public override bool Initial()
        {
            if (!OmenBroadcastUtility.IsPlatformSupport(DeviceModel.ThisSystemID))
            {
                return false;
            }

            this.LogInfo("VirtualCamera Initial()");
            _isUserLogon = true;
            // Appending the process session id gives each session its own pipe name; in session 1
            // the name ends in "VirtualCamera1".
            _pipeserver = new PipeServerV2("IXVEVO.Omen.Background.VirtualCamera" + Process.GetCurrentProcess().SessionId, ReceiveMsg);
            _pipeserver.StartServer();

            // The pipe server is already running here, while InitSettings applies stored values on
            // a separate task, so ReceiveMsg calls can interleave with that startup work.
            InitSettings();
            StartCapture();
            PopupOmenBroadcastFirstLaunchToast();       // Popup OmenBroadcast first launch Toast
            return true;
        }

        /// <summary>
        /// The open and unplug callbacks are registered synchronously, and stored settings are
        /// applied on a thread-pool task, so the method returns before the camera is configured.
        /// </summary>
        public void InitSettings()
        {

            RegisterCameraOpenEvent();
            RegisterCameraUnplugEvent();

            Task.Run(async () =>
            {
                List<string> vidDeviceList = await GetDeviceListAsync();

                // get camera setting
                if (vidDeviceList.Count > 0 && !String.IsNullOrEmpty(StorageHelper.CameraSetting))
                {

                    // The stored camera name is looked up in the device list, and SwitchCamera
                    // runs only when the index is above 0; an index of 0 or -1 (name not found)
                    // leaves the current camera selected.
                    int index = vidDeviceList.IndexOf(StorageHelper.CameraSetting);

                    // find index of camera in vidDeviceList
                    if (index > 0)
                    {
                        SwitchCamera(index);
                    }
                }


                // get resolution setting
                if (StorageHelper.ResolutionSetting != null)
                {
                    SetResolution(StorageHelper.ResolutionSetting);
                }
                else
                {
                    // This overload does not update _width or _height, so with no stored
                    // resolution _height stays 0 and the denoise height check in
                    // InitEffectSettings passes.
                    SetResolution(640, 480, 30);
                }

                // Effects are applied after the resolution because InitEffectSettings reads
                // _height, which the string SetResolution overload has just set.
                InitEffectSettings();
                SetIsFlip(StorageHelper.IsCameraFlip);

                return;
            });
        }

        /// <summary>
        /// Builds the active effect list from three stored On/Off switches, pushes each effect's
        /// parameters to native code, and then sends the whole list in one SwitchEffect call. Modes
        /// are appended to whatever _effectModes already holds.
        /// </summary>
        public void InitEffectSettings()
        {
            var featureStausMap = new Dictionary<EffectMode, Status>();
            featureStausMap.Add(EffectMode.backgroundBlur, StorageHelper.BackgroundEffectsOnOff);
            featureStausMap.Add(EffectMode.denoise, StorageHelper.VideoNoiseRemovalOnOff);
            featureStausMap.Add(EffectMode.autoframe, StorageHelper.AutoFrameOnOff);

            foreach (var entry in featureStausMap)
            {

                var mode = entry.Key;

                if (entry.Value == Status.On)
                {
                    switch (mode)
                    {
                        case EffectMode.backgroundBlur:
                            // When background effects are on, the stored type decides which mode
                            // is added: Remove, Blur (which also sets the strength) or Image
                            // (which also sets the picture if a path is stored).
                            switch (StorageHelper.BackgroundEffectsType)
                            {
                                case BackgroundEffectsType.Remove:
                                    _effectModes.Add((int)EffectMode.backgroundRemove);
                                    break;
                                case BackgroundEffectsType.Blur:
                                    _effectModes.Add((int)EffectMode.backgroundBlur);
                                    SetBlurStrength(StorageHelper.BackgroundEffectsStrength);
                                    break;
                                case BackgroundEffectsType.Image:
                                    _effectModes.Add((int)EffectMode.backgroundReplace);
                                    if (!String.IsNullOrEmpty(StorageHelper.BackgroundEffectsImagePath))
                                    {
                                        SetBgImg(StorageHelper.BackgroundEffectsImagePath);
                                    }
                                    break;

                            }
                            // The stored background level is sent for every background type, not
                            // only for blur.
                            SetMode((int)StorageHelper.BackgroundEffectsLevel);
                            break;
                        case EffectMode.denoise:

                            if (this._height <= 1080)
                            {
                                //AI effect is not supported for 1440p and 2160p
                                _effectModes.Add((int)EffectMode.denoise);
                            }
                            // The stored level enum is converted to its integer value and then to
                            // float; an underlying value of 2 is sent as 2.0f.
                            SetDenoiseStrength((float)(int)StorageHelper.VideoNoiseRemovalLevel);

                            break;
                        case EffectMode.autoframe:
                            _effectModes.Add((int)EffectMode.autoframe);
                            SetZoomSize(StorageHelper.ZoomSizeValue);
                            break;
                        case EffectMode.backgroundRemove:
                            _effectModes.Add((int)EffectMode.backgroundRemove);
                            break;
                    }
                }

            }
            // Native code receives the complete array and its length, not a change list, so this
            // call replaces the active effect set as a whole.
            NativeInvoker.SwitchEffect(_effectModes.ToArray(), _effectModes.Count());


        }

        /// <summary>
        /// User Logout
        /// </summary>
        public override void UserLogout()
        {
            this.LogInfo("[VritualCamera] UserLogout()");
            // Only clears the flag; PowerEvent reads it to decide whether a monitor-on event may
            // resume the camera.
            this._isUserLogon = false;
        }

        /// <summary>
        /// User Logon
        /// </summary>
        public override void UserLogon()
        {
            this.LogInfo("[VritualCamera] UserLogon()");
            this._isUserLogon = true;
        }

        /// <summary>
        /// message Receive
        /// </summary>
        /// <param name="obj"></param>
        public void ReceiveMsg(object obj)
        {
            // Each command carries its parameter as JSON text in SendParameter, which is
            // deserialized to the type that command expects; for example, SwitchCamera with "2"
            // selects camera index 2. FuncType values not listed in the switch are ignored.
            var message = obj as PerseusRevMsg;
            var value = message.SendParameter.ToString();
            this.LogInfo($"[VritualCamera] ReceiveMsg(): message.FuncType = {message.FuncType}");

            switch ((uint)message.FuncType)
            {
                case (uint)PipeCommand.SwitchCamera:
                    var index = JsonConvert.DeserializeObject<int>(value);
                    SwitchCamera(index);
                    break;
                case (uint)PipeCommand.SwitchEffect:
                    // The payload maps modes to on/off and is merged into _effectModes rather than
                    // replacing it. Turning a mode on adds it only if it is absent, and turning it
                    // off removes it, so no duplicates come from this path. For example,
                    // [backgroundBlur] merged with {denoise:true, backgroundBlur:false} gives
                    // [denoise].
                    var dic = JsonConvert.DeserializeObject<Dictionary<EffectMode, bool>>(value);
                    foreach (KeyValuePair<EffectMode, bool> entry in dic)
                    {

                        var isOn = entry.Value;
                        var mode = (int)entry.Key;
                        if (isOn)
                        {
                            if (!_effectModes.Contains(mode))
                            {
                                _effectModes.Add(mode);
                            }
                        }
                        else
                        {
                            if (_effectModes.Contains(mode))
                            {
                                _effectModes.Remove(mode);
                            }
                        }
                    }
                    NativeInvoker.SwitchEffect(_effectModes.ToArray(), _effectModes.Count());
                    break;
                // Most of the commands below go straight to native code without being stored, so
                // they are not reapplied by InitSettings on the next start.
                case (uint)PipeCommand.SetCompModeOn:
                    var isCompModeOn = JsonConvert.DeserializeObject<bool>(value);
                    NativeInvoker.SetCompModeOn(isCompModeOn);
                    break;
                case (uint)PipeCommand.SetBlurStrength:
                    var blurLevel = JsonConvert.DeserializeObject<float>(value);
                    NativeInvoker.SetBlurStrength(blurLevel);
                    break;

                case (uint)PipeCommand.SetBgImg:
                    var imgPath = JsonConvert.DeserializeObject<string>(value);
                    NativeInvoker.SetBgImg(imgPath);
                    break;
                case (uint)PipeCommand.SetMode:
                    var level = JsonConvert.DeserializeObject<int>(value);

                    NativeInvoker.SetMode(level);
                    break;
                case (uint)PipeCommand.SetDenoiseStrength:
                    var denoiseLevel = JsonConvert.DeserializeObject<float>(value);

                    NativeInvoker.SetDenoiseStrength(denoiseLevel);
                    break;
                case (uint)PipeCommand.SetResolution:
                    // The payload is a resolution string such as "1280x720@30", and it goes
                    // through the parsing overload so that _width and _height are updated too.
                    var resolutionStr = JsonConvert.DeserializeObject<string>(value);

                    SetResolution(resolutionStr);

                    break;
                case (uint)PipeCommand.SetIsPreview:
                    var isPreview = JsonConvert.DeserializeObject<bool>(value);
                    NativeInvoker.SetIsPreview(isPreview);
                    this.LogInfo($"[VritualCamera] SetIsPreview(), isPreview = {isPreview}");
                    StorageHelper.IsPreview = false;
                    break;

                case (uint)PipeCommand.SetIsFlip:
                    var isFlip = JsonConvert.DeserializeObject<bool>(value);

                    NativeInvoker.SetIsFlip(isFlip);
                    // Flip is the only command here that both applies and stores its value, so
                    // InitSettings restores it through StorageHelper.IsCameraFlip.
                    StorageHelper.IsCameraFlip = isFlip;

                    break;
                case (uint)PipeCommand.SetZoomSize:
                    var zoomSize = JsonConvert.DeserializeObject<int>(value);
                    NativeInvoker.SetZoomSize(zoomSize);
                    break;

                // BgStart and BgStop only toggle _isBgStart, which gates the unplug callback and
                // the early return in OnProfileChanged.
                case (uint)PipeCommand.BgStart:
                    this._isBgStart = true;
                    break;
                case (uint)PipeCommand.BgStop:
                    this._isBgStart = false;
                    break;

            }
        }


        /// <summary>
        /// Splits on 'x', 'X' and '@', so "1920x1080@30" becomes 1920, 1080 and 30. A string with
        /// fewer than three parts or a non-numeric part throws before any state changes.
        /// </summary>
        public void SetResolution(string resolutionStr)
        {
            this.LogInfo("[VritualCamera] SetResolution(), resolutionStr = " + resolutionStr);
            string[] resolution = resolutionStr.Split('x', 'X', '@');
            int width = Convert.ToInt32(resolution[0]);
            int height = Convert.ToInt32(resolution[1]);
            int fps = Convert.ToInt32(resolution[2]);
            // Only this overload records the size in _width and _height, and that happens before
            // the native call.
            this._width = width;
            this._height = height;
            SetResolution(width, height, fps);

        }

        private int _width;
        private int _height;

        /// <summary>
        /// Applies the resolution natively and then writes it to ResolutionData.json under the
        /// local application data folder, so the file reflects the last requested size even when
        /// the call came from the unplug callback.
        /// </summary>
        public void SetResolution(int width, int height, int fps)
        {
            this.LogInfo($"[VritualCamera] SetResolution(), width = {width}, height = {height}, fps = {fps}");

            NativeInvoker.SetResolution(width, height, fps);

            String filePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\OmenCameraConfig\\ResolutionData.json";
            this.LogInfo("[VritualCamera] filePath: " + filePath);

            Utility.WriteToBinaryFile<ResolutionData>(filePath, new ResolutionData()
            {
                Width = width,
                Height = height,
                Fps = fps
            });
        }

        /// <summary>
        /// Disposes the pipe server and clears the field, so a second call does nothing and still
        /// returns true.
        /// </summary>
        public override bool Dispose()
        {
            if (_pipeserver != null)
            {
                _pipeserver.Dispose();
                _pipeserver = null;
            }
            return true;
        }

        /// <summary>
        /// Profile Chagned
        /// </summary>
        private void OnProfileChanged()
        {
            // Returns without logging when the UI is running and a BgStop has cleared _isBgStart;
            // otherwise it only writes a log line.
            if (OmenSessionHelper.IsOmenUiRunning && !_isBgStart)
            {
                return;
            }

            this.LogInfo($"[VritualCamera] OnProfileChanged");

        }


        /// <summary>
        /// Debug Log
        /// </summary>
        /// <param name="message"></param>
        private void DebugLog(string message)
        {
        }

        /// <summary>
        /// Receive Power Event
        /// </summary>
        /// <param name="arg"></param>
        public override void PowerEvent(object arg)
        {
            PowerEventObject powerBroadcast = arg as PowerEventObject;
            // Only messages with id 0x218 whose flags equal PBT_POWERSETTINGCHANGE, and whose
            // setting is the console display state, reach the monitor-state switch; everything
            // else is ignored.
            if (powerBroadcast.Payload.Msg == 0x218)
            {
                this.LogInfo($"[VritualCamera] PowerEvent(), Flags = 0x{(uint)(IntPtr)powerBroadcast.Payload.Flags:X}");

                if ((IntPtr)powerBroadcast.Payload.Flags == Enums.PBT_POWERSETTINGCHANGE)
                {
                    PowerbroadcastSetting broadcastSetting = (PowerbroadcastSetting)powerBroadcast.Payload.Object;

                    //Console-Display
                    if (broadcastSetting.PowerSetting == GUID_CONSOLE_DISPLAY_STATE)
                    {
                        // The setting's Data is read directly as a MONITOR_STATE; any state other
                        // than OFF, DIM or ON falls through the switch unchanged.
                        MONITOR_STATE monitorState = (MONITOR_STATE)broadcastSetting.Data;
                        this.LogInfo($"[VritualCamera] (Monitor): State = {monitorState.ToString()}");

                        switch (monitorState)
                        {
                            case MONITOR_STATE.OFF:
                            case MONITOR_STATE.DIM:
                                SetIsSuspend(true);
                                break;
                            case MONITOR_STATE.ON:
                                // The camera is resumed only while a user is logged on, so turning
                                // the display on at the logon screen after a logout leaves it
                                // suspended.
                                if (_isUserLogon)
                                {
                                    SetIsSuspend(false);
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Popup Omen Broadcast First Launch Toast
        /// </summary>
        public void PopupOmenBroadcastFirstLaunchToast()
        {
        }

        public CameraUnplugCallback RegisterCameraUnplugEvent()
        {
            // Treats the callback's string as a resolution in "WxH@F" form and reapplies it, but
            // only while _isBgStart is true.
            _cameraUnplugCallback = (value) =>
            {
                if (_isBgStart)
                {
                    this.LogInfo($"RegisterCameraUnplugEvent(), SetResolution()");
                    SetResolution(value);
                }

            };
            RegisterCameraUnplugCallback(_cameraUnplugCallback);
            return _cameraUnplugCallback;
        }


        public CameraOpenCallback RegisterCameraOpenEvent()
        {
            _cameraOpenCallback = (value) =>
            {
                // A null IsCameraOpen means no open state has ever been stored, so the first-use
                // toast appears at most once, on the first report of the camera opening; a first
                // report of false stores false and suppresses the toast.
                if (StorageHelper.IsCameraOpen == null && value == true)
                {
                    // Popup Camera Broadcast Toast at the first time use camera notification
                    OmenBroadcastUtility.PopupOmenBroadcastToast(OmenBroadcastToastType.GeneralPersonalization);

                }
                // The new state is stored and passed to SendCameraSelectedGA on every callback,
                // whether or not the toast was shown.
                StorageHelper.IsCameraOpen = value;
                OmenBroadcastUtility.SendCameraSelectedGA(value);
            };
            RegisterCameraOpenCallback(_cameraOpenCallback);
            return _cameraOpenCallback;
        }

        /// <summary>
        /// Clears the stored state list before registering, so only entries from this registration
        /// onward are published.
        /// </summary>
        public CameraStateCallback RegisterCameraStateEvent()
        {
            _cameraStateCallback = (camerName, isStreaming, pid, processName) =>
            {
                CameraState currentState = new CameraState
                {
                    CameraName = camerName,
                    IsStreaming = isStreaming,
                    Pid = pid,
                    ProcessName = processName
                };

                bool isWrited = false;

                this.LogInfo("RegisterCameraStateEvent(), CameraName = " + currentState.CameraName
                    + ", IsStreaming = " + currentState.IsStreaming + ", Pid = " + currentState.Pid + ", ProcessName = " + currentState.ProcessName);

                // Events without a camera name are dropped before the list or storage is touched.
                if (String.IsNullOrEmpty(currentState.CameraName))
                {
                    return;
                }
                // An empty process name is treated as a terminated process, and the entry is kept
                // with IsStreaming "0". For example, an event for Pid 100 with no process name
                // replaces Pid 100's entry, even if that entry was streaming "1".
                if (String.IsNullOrEmpty(currentState.ProcessName))
                {
                    // process was terminated
                    currentState.IsStreaming = "0";
                    this.LogInfo("Process was terminated...set the IsStreaming to 0");
                }
                // Entries are keyed by Pid: a matching entry is replaced in place, otherwise the
                // state is appended, and no entries are ever removed.
                for (int i = 0; i < _cameraStateList.Count; i++)
                {
                    if (_cameraStateList[i].Pid == currentState.Pid)
                    {
                        _cameraStateList[i] = currentState;
                        isWrited = true;
                        break;
                    }
                }

                if (!isWrited)
                {
                    _cameraStateList.Add(currentState);
                }
                // The whole list is serialized to JSON and written on every event, so storage
                // always holds the full current list rather than only the latest change.
                var str = JsonConvert.SerializeObject(_cameraStateList);

                StorageHelper.CameraStateList = str;

            };
            StorageHelper.CameraStateList = "";
            RegisterCameraStateCallback(_cameraStateCallback);
            return _cameraStateCallback;
        }
    }

    /// <summary>
    /// Holds the width, height and fps that SetResolution writes to ResolutionData.json.
    /// </summary>
    public class ResolutionData
    {
        public int Width;
        public int Height;
        public int Fps;
    }
}

/*
 * Drives memory-module lighting from power, session, profile and pipe events. Initial picks one
 * lighting controller from the installed memory type and the device flags, starts a per-session
 * pipe server and subscribes to profile changes, then applies the lighting once. Later events
 * reset the lighting, do a simpler reset on DDR5, or turn it off. Display-state writes run on
 * their own background thread, and power-option writes run on the caller. The two paths coordinate
 * through the shared _setLightingState, _isPowerResume and _isKeyboardMouseTimerResetLighting
 * fields. A static lock flag suppresses the resume reset while the user session is locked.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.WMI;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Background.MemoryLightingBg
{
    public class Entry : BaseEntry
    {
        
        /// <summary>
        /// Shared between the display thread and OnPowerOptionEvent: On marks a lighting reset in
        /// progress, so a second On request is skipped; Off marks an off write; None means idle,
        /// and every path returns it to None when it finishes.
        /// </summary>
        private enum SetLightingState
        {
            None,
            On,
            Off
        }
        /// <summary>
        /// Time of the last applied power-option change, used by the 3000 ms debounce in
        /// OnPowerOptionEvent; it starts at construction, so an unchanged event within 3 s of
        /// creation is dropped.
        /// </summary>
        private DateTime lastMonitorChangeTime = DateTime.Now;
        private PipeServerV2 pipeserver { get; set; }
        private static PipeClientV2 pipeclient = new PipeClientV2(string.Concat(new object[2]
        {
            "IXVEVO.Omen.Background.MemoryLighting",
            Process.GetCurrentProcess().SessionId
        }), null, false);

        /// <summary>
        /// Chosen once in Initial and left null when no supported lighting is found; every use goes
        /// through ?. so a null controller turns calls into no-ops.
        /// </summary>
        private MemoryLightingControl furyControl;

        /// <summary>
        /// Set on a resume event and cleared by the next monitor-on write; while it is set, the
        /// first monitor-on does a full ResetLighting even on DDR5.
        /// </summary>
        private bool _isPowerResume;
        /// <summary>
        /// Last IsKeyboardMouseTimerStart value applied, starting as true, compared against each
        /// new event for the debounce.
        /// </summary>
        private bool _isKeyboardMouseTimerStart = true;
        /// <summary>
        /// True only while OnPowerOptionEvent is doing its own reset, which blocks a second
        /// overlapping reset from that method.
        /// </summary>
        private bool _isKeyboardMouseTimerResetLighting = false;
        private SetLightingState _setLightingState = SetLightingState.None;
        /// <summary>
        /// Handle of the newest display-state worker, kept so the next display event can replace
        /// it.
        /// </summary>
        private Thread _displayOnOffChangeLightingThread;
        /// <summary>
        /// Static and set while the session is locked; a resume event is ignored during the lock
        /// because UserUnlock resets the lighting anyway.
        /// </summary>
        private static bool IsUserLock = false;


        /// <summary>
        /// Returns false without starting the pipe server or subscribing when neither lighting flag
        /// is set. Kingston Fury gets the DDR5 controller if any module reports DDR5, or the older
        /// one otherwise; Adata always gets its DDR5 controller.
        /// </summary>
        public override bool Initial()
        {
            base.Initial();
            bool IsDDR5 = false;

            // With no memory entries IsDDR5 stays false; Find returns null when no module is DDR5.
            if (OmenSMBiosHelper.MemoryInfo.Count > 0)
            {
                IsDDR5 = OmenSMBiosHelper.MemoryInfo.Find(x => x.MemoryType == MemoryType.DDR5) != null;
            }

            this.LogInfo($"MemoryLightingBg DDR5: {IsDDR5}, IsKingstonFuryLightingSupport: {DeviceModel.IsKingstonFuryLightingSupport}, IsAdataLightingSupport: {DeviceModel.IsAdataLightingSupport}", "Initial");

            if (DeviceModel.IsKingstonFuryLightingSupport)
            {
                if (IsDDR5)
                {
                    furyControl = new FuryLightingControlWMI_DDR5();
                }
                else
                {
                    furyControl = new FuryLightingControlWMI();
                }
            }
            else if (DeviceModel.IsAdataLightingSupport)
            {
                furyControl = new AdataLightingControlWMI_DDR5();
            }
            else
            {
                return false;
            }

            // The session id is appended to the pipe name, so each session gets its own server;
            // incoming messages go to ReceiveMsg.
            pipeserver = new PipeServerV2(string.Concat(new object[2]
            {
                "IXVEVO.Omen.Background.MemoryLightingBg",
                Process.GetCurrentProcess().SessionId
            }), ReceiveMsg, null, false, 3);
            pipeserver.StartServer();

            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            // Applies the current profile's lighting once at startup, after the subscription is in
            // place.
            furyControl?.ResetLighting();

            return true;
        }

        private void OnProfileChanged()
        {
            // The reset runs on the thread pool, so the profile notifier returns without waiting
            // for the command sequence, where each command sleeps before it is sent.
            Task.Run(() =>
            {
                this.LogInfo("MemoryLightingBg ResetLighting for OnProfileChanged Start", "OnProfileChanged");
                furyControl?.ResetLighting();
                this.LogInfo("MemoryLightingBg ResetLighting for OnProfileChanged Done", "OnProfileChanged");
            });
        }

        /// <summary>
        /// Clears the lock flag first, then reapplies the lighting synchronously on the calling
        /// thread.
        /// </summary>
        public override void UserUnlock()
        {
            IsUserLock = false;
            this.LogInfo("MemoryLightingBg ResetLighting for UserUnlock Start", "UserUnlock");
            furyControl?.ResetLighting();
            this.LogInfo("MemoryLightingBg ResetLighting for UserUnlock Done", "UserUnlock");
        }

        public override void UserLock()
        {
            IsUserLock = true;
        }

        public override void PowerEvent(object arg)
        {
            PowerEventObject powerEventObject = (PowerEventObject)arg;

            // Flag 18 is the resume case, as its log text names it. DDR5 controllers get
            // ResetLightingSimple and others get a full ResetLighting. _isPowerResume is set even
            // when the controller is null.
            if ((int)powerEventObject.Payload.Flags == 18)
            {
                if (!IsUserLock)
                {
                    _isPowerResume = true;
                    if (furyControl is FuryLightingControlWMI_DDR5 furyDdr5)
                    {
                        this.LogInfo("MemoryLightingBg (PBT_APMRESUMEAUTOMATIC): Reset lighting Get in", "PowerEvent");
                        furyDdr5.ResetLightingSimple();
                        this.LogInfo("MemoryLightingBg (PBT_APMRESUMEAUTOMATIC): Reset lighting done", "PowerEvent");
                    }
                    else
                    {
                        furyControl?.ResetLighting();
                    }
                }
            }
            else if ((int)powerEventObject.Payload.Flags == 32787)
            {
                PowerbroadcastSetting powerbroadcastSetting = (PowerbroadcastSetting)powerEventObject.Payload.Object;
                if (powerbroadcastSetting.PowerSetting == OmenCommonConsts.GUID_CONSOLE_DISPLAY_STATE)
                {
                    OmenCommonConsts.MONITOR_STATE _monitorState = (OmenCommonConsts.MONITOR_STATE)powerbroadcastSetting.Data;
                    this.LogInfo("MemoryLightingBg (Monitor): State=" + _monitorState.ToString(), "PowerEvent");

                    // A newer display state replaces any write still running, so the last state
                    // wins. Where the runtime cannot abort a thread, the old write runs to its end
                    // and the state is freed so the new one is not skipped.
                    if (_displayOnOffChangeLightingThread != null)
                    {
                        try
                        {
                            _displayOnOffChangeLightingThread.Abort();
                        }
                        catch (PlatformNotSupportedException)
                        {
                        }
                        _displayOnOffChangeLightingThread = null;
                        _setLightingState = SetLightingState.None;
                        this.LogInfo("MemoryLightingBg (Monitor): State=" + _monitorState.ToString() + " Thread not null, so abort thread", "PowerEvent");
                    }

                    // The worker closes over the local _monitorState, so each thread acts on the
                    // state captured for its own event.
                    _displayOnOffChangeLightingThread = new Thread(() =>
                    {
                        try
                        {
                            switch (_monitorState)
                            {
                                // Shutdown and powered-down both turn the lighting off, with the
                                // state held at Off for the duration; monitor states not listed
                                // here do nothing.
                                case OmenCommonConsts.MONITOR_STATE.MONITOR_STATE_SHUTDOWN:
                                case OmenCommonConsts.MONITOR_STATE.MONITOR_STATE_POWERED_DOWN:
                                    _setLightingState = SetLightingState.Off;
                                    this.LogInfo("MemoryLightingBg (Monitor): State=" + _monitorState.ToString() + " SetLightingOffAsync Get in off", "PowerEvent");
                                    var time = DateTime.Now;
                                    furyControl?.SetLightingOffAsync();
                                    this.LogInfo($"MemoryLightingBg (Monitor): State={_monitorState.ToString()} SetLightingOffAsync OFFF {(DateTime.Now - time).TotalMilliseconds}", "PowerEvent");
                                    _setLightingState = SetLightingState.None;
                                    break;
                                case OmenCommonConsts.MONITOR_STATE.MONITOR_STATE_ON:
                                    // Skips the write while another On reset is running, whether
                                    // it started on an earlier display thread or in
                                    // OnPowerOptionEvent.
                                    if (_setLightingState != SetLightingState.On)
                                    {
                                        _setLightingState = SetLightingState.On;
                                        // Example: after a resume, _isPowerResume is true, so the
                                        // first monitor-on does a full ResetLighting even for
                                        // DDR5; later monitor-ons, with the flag cleared, use
                                        // ResetLightingSimple.
                                        if (furyControl is FuryLightingControlWMI_DDR5 furyDdr5 && !_isPowerResume)
                                        {
                                            this.LogInfo("MemoryLightingBg (Monitor): State =" + _monitorState.ToString() + " Get in set lighting", "PowerEvent");
                                            furyDdr5.ResetLightingSimple();
                                            this.LogInfo("MemoryLightingBg (Monitor): State=" + _monitorState.ToString() + ", Set lighting done", "PowerEvent");
                                        }
                                        else
                                        {
                                            this.LogInfo("MemoryLightingBg (Monitor): State =" + _monitorState.ToString() + " Get in set full lighting", "PowerEvent");
                                            furyControl?.ResetLighting();
                                            this.LogInfo("MemoryLightingBg (Monitor): State =" + _monitorState.ToString() + " Set full lighting done", "PowerEvent");
                                        }
                                        _setLightingState = SetLightingState.None;
                                    }
                                    else
                                    {
                                        this.LogInfo($"MemoryLightingBg (Monitor): State ={_monitorState.ToString()}, Not to update, _setLightingState = {_setLightingState}", "PowerEvent");
                                    }
                                    // Cleared even when the write was skipped, so only the first
                                    // monitor-on after a resume gets the forced full reset.
                                    _isPowerResume = false;
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Resetting the state here keeps a failed write from leaving On set,
                            // which would make every later monitor-on skip its write.
                            _setLightingState = SetLightingState.None;
                            this.LogError("MemoryLightingBg (Monitor): State=" + _monitorState.ToString() + ", PowerEvent Error: " + ex.Message, "PowerEvent");
                        }

                    });
                    // As a background thread the worker does not keep the process alive at
                    // shutdown.
                    _displayOnOffChangeLightingThread.IsBackground = true;
                    _displayOnOffChangeLightingThread.Start();
                }
            }            
        }

        /// <summary>
        /// Only ResetMemoryLighting messages act. If obj is not a PerseusRevMsg, the as-cast yields
        /// null, and the resulting NullReferenceException is caught and logged.
        /// </summary>
        public void ReceiveMsg(object obj)
        {
            try
            {
                if ((obj as PerseusRevMsg).FuncType == PipeFuncType.ResetMemoryLighting)
                {
                    this.LogInfo("MemoryLightingBg ResetLighting for ReceiveMsg Start", "ReceiveMsg");
                    furyControl?.ResetLighting();
                    this.LogInfo("MemoryLightingBg ResetLighting for ReceiveMsg Done", "ReceiveMsg");
                }
            }
            catch (Exception ex)
            {
                this.LogError("MemoryLightingBg ReceiveMsg Error: " + ex.Message, "ReceiveMsg");
            }
        }
        /// <summary>
        /// Disposes the pipe server and then the controller, and always reports success.
        /// </summary>
        public override bool Dispose()
        {
            pipeserver?.Dispose();
            pipeserver = null;
            furyControl?.Dispose();
            return true;
        }

        /// <summary>
        /// Debounce: an IsKeyboardMouseTimerStart value equal to the last applied one is dropped
        /// within 3000 ms, and a changed value is always applied. Example: true applied at 0 s,
        /// true at 1.2 s dropped, true at 3.5 s applied, false at 0.5 s applied.
        /// </summary>
        public override void OnPowerOptionEvent(PowerOptionEventObject obj)
        {
            try
            {
                this.LogInfo($"MemoryLightingBg (OnPowerOptionEvent): IsKeyboardMouseTimerStart={obj.IsKeyboardMouseTimerStart}", "OnPowerOptionEvent");
                var timespan = DateTime.Now - lastMonitorChangeTime;
                if (_isKeyboardMouseTimerStart == obj.IsKeyboardMouseTimerStart)
                {
                    this.LogInfo($"MemoryLightingBg (OnPowerOptionEvent): IsKeyboardMouseTimerStart is the same: {_isKeyboardMouseTimerStart} {obj.IsKeyboardMouseTimerStart}", "OnPowerOptionEvent");
                    if (timespan.TotalMilliseconds < 3000)
                    {
                        this.LogInfo($"MemoryLightingBg (OnPowerOptionEvent): Not to update, because the update time is to close: {timespan.TotalMilliseconds}", "OnPowerOptionEvent");
                        return;
                    }
                }
                _isKeyboardMouseTimerStart = obj.IsKeyboardMouseTimerStart;
                base.OnPowerOptionEvent(obj);
                // The window restarts only when an event is applied or fails, not when one is
                // dropped.
                this.lastMonitorChangeTime = DateTime.Now;
                if (obj.IsKeyboardMouseTimerStart)
                {
                    this.LogInfo($"MemoryLightingBg ResetLighting for OnPowerOptionEvent, last update time duration: {timespan.TotalMilliseconds}", "OnPowerOptionEvent");
                    // Both guards must be clear: this method's own reset flag and the display
                    // thread's On state.
                    if (!_isKeyboardMouseTimerResetLighting && _setLightingState != SetLightingState.On)
                    {
                        _isKeyboardMouseTimerResetLighting = true;
                        _setLightingState = SetLightingState.On;
                        this.LogInfo("MemoryLightingBg ResetLighting for OnPowerOptionEvent Start", "OnPowerOptionEvent");
                        
                        if (furyControl is FuryLightingControlWMI_DDR5 furyDdr5)
                        {
                            furyDdr5.ResetLightingSimple();
                        }
                        else
                        {
                            furyControl?.ResetLighting();
                        }
                        
                        this.LogInfo("MemoryLightingBg ResetLighting for OnPowerOptionEvent Done", "OnPowerOptionEvent");
                        _isKeyboardMouseTimerResetLighting = false;
                        _setLightingState = SetLightingState.None;
                    }
                    else
                    {
                        this.LogInfo($"MemoryLightingBg ResetLighting for OnPowerOptionEvent, Not to update, _isKeyboardMouseTimerResetLighting = {_isKeyboardMouseTimerResetLighting}, _setLightingState = {_setLightingState}", "OnPowerOptionEvent");
                    }
                }
                else
                {
                    // The off path has no in-progress guard, so it runs even while a reset holds
                    // the On state.
                    _setLightingState = SetLightingState.Off;
                    this.LogInfo("MemoryLightingBg SetLightingOffAsync for OnPowerOptionEvent Start", "OnPowerOptionEvent");
                    furyControl?.SetLightingOffAsync();
                    this.LogInfo("MemoryLightingBg SetLightingOffAsync for OnPowerOptionEvent Done", "OnPowerOptionEvent");
                    _setLightingState = SetLightingState.None;
                }
            }
            catch (Exception ex) 
            {
                // Stamping the time here makes a failed event start the 3 s window too; the flags
                // are cleared so a failed reset does not block later ones.
                this.lastMonitorChangeTime = DateTime.Now;
                if (_isKeyboardMouseTimerResetLighting)
                {
                    _isKeyboardMouseTimerResetLighting = false;
                    _setLightingState = SetLightingState.None;
                }
                this.LogError("MemoryLightingBg OnPowerOptionEvent Error: " + ex.Message, "OnPowerOptionEvent");
            }
        }
    }
}

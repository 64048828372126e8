/*
 * A desktop-only background module that polls user input idleness every second. It acts only when
 * the state flips. After more than 280 seconds without input it reports idle, and when input
 * resumes it reports activity. Each report publishes a power-option event and, on some models,
 * switches an idle command through the HSA client; both are skipped when the stored
 * lighting-control setting is off. Initial must run first: it opens the session pipe, subscribes
 * to profile changes, creates the client and then starts the timer. The idle-tracking statics are
 * shared by every instance.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.PowerOption.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Timers;

namespace IXVEVO.Omen.Background.PowerOptionBg
{
    public class Entry : BaseEntry
    {
        /// <summary>
        /// Guards _previousLastInput and _idleStart, which GetIdleSeconds reads and rewrites
        /// together.
        /// </summary>
        private static object _lock = new object();
        private static uint _previousLastInput = 0;
        private static DateTime _idleStart = DateTime.Now;
        /// <summary>
        /// Starts false, so the first timer tick that sees activity publishes an "input detected"
        /// event.
        /// </summary>
        private static bool _hasUserInput = false;

        private OmenHsaClient _hsaClient;

        private const string LogPrefix = "PowerOptionBg";

        private Timer _powerOptionNotifyTimer;
        /// <summary>
        /// Compared against GetIdleSeconds on every 1000 ms tick, so idleness is noticed within
        /// about a second of crossing 280 s.
        /// </summary>
        private const int POWER_OPTION_NOTIFY_TIME = 280; // seconds
        private static IStorage _storage = null;

        [StructLayout(LayoutKind.Sequential)]
        struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        private PipeServer pipeserver { get; set; }

        /// <summary>
        /// Created on first access, so the Elapsed handler is attached only once.
        /// </summary>
        public Timer PowerOptionNotifyTimer
        {
            get
            {
                if (_powerOptionNotifyTimer == null)
                {
                    _powerOptionNotifyTimer = new Timer()
                    {
                        Interval = 1000,
                        AutoReset = true
                    };
                    _powerOptionNotifyTimer.Elapsed += PowerOptionNotifyTimer_Elapsed;
                }
                return _powerOptionNotifyTimer;
            }
        }

        public static uint GetLastInputInfoValue()
        {
            LASTINPUTINFO info = new LASTINPUTINFO();
            // The Win32 GetLastInputInfo call requires cbSize to be set to the struct size before
            // it fills dwTime.
            info.cbSize = (uint)Marshal.SizeOf(info);
            GetLastInputInfo(ref info);

            // dwTime is the system tick count of the last input event, so only whether it changes
            // matters here.
            return info.dwTime;
        }
        public static double GetIdleSeconds()
        {
            double idleSeconds = 0;
            try
            {
                lock (_lock)
                {
                    uint currentLastInput = GetLastInputInfoValue();
                    // Idle time is measured from the poll that first saw the current dwTime, not
                    // from dwTime itself. Example: input lands just before a poll, which resets
                    // _idleStart; after about 281 more unchanged polls the result exceeds 280.
                    if (currentLastInput == _previousLastInput)
                    {
                        //The LastInput is not updated, the timer is counting
                        idleSeconds = (DateTime.Now - _idleStart).TotalSeconds;
                    }
                    else
                    {
                        //the LastInput has been updated. The timer has been cleared by input, reset the counting variable.
                        idleSeconds = 0;
                        _idleStart = DateTime.Now;
                    }
                    _previousLastInput = currentLastInput;
                }
            }
            catch (Exception ex)
            {
                // On failure the method returns 0, which the timer handler treats as activity.
                OMENEventSource.Log.Error("GetIdleSeconds : exception - " + ex.Message + "]");
            }
            return idleSeconds;
        }

        private void PowerOptionNotifyTimer_Elapsed(object sender, ElapsedEventArgs e)
        {

            try
            {
                // The report is edge-triggered: _hasUserInput records the last state reported, so
                // each transition is reported once.
                if (GetIdleSeconds() > POWER_OPTION_NOTIFY_TIME)
                {
                    if (_hasUserInput)
                    {
                        this.LogInfo($"Power Option BG: User inputs idle  detected!");

                        //to set moniter off only happens for one time since last user input detected.
                        OnKeyboardMouseMovement(false);
                        _hasUserInput = false;
                    }
                }
                else
                {
                    if (!_hasUserInput)
                    {
                        this.LogInfo($"Power Option BG: User input detected!");

                        //to set moniter on after last user input detected.
                        OnKeyboardMouseMovement(true);
                        _hasUserInput = true;
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogError("ValvaraCommon _movementTimer_Elapsed [" + ex.Message + "]");

            }
        }

        /// <summary>
        /// Returns false on non-desktop devices without starting the pipe or the timer.
        /// </summary>
        public override bool Initial()
        {
            if (!DeviceModel.IsDesktop)
            {
                return false;
            }

            // The session id in the pipe name gives each user session its own pipe.
            pipeserver = new PipeServerV2("PowerOptionUiToBg" + Process.GetCurrentProcess().SessionId, OnReceivePipeMessage,
            null, false, 3);
            pipeserver.StartServer();

            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);

            _hsaClient = new OmenHsaClient();
            // Started after _hsaClient is assigned so the first tick can use the client.
            PowerOptionNotifyTimer.Start();

            this.LogInfo($"[PowerOptionBG] Initial() : Light Control ON = {IsLightingControlOn()}");

            return true;
        }

        private void OnReceivePipeMessage(object Msg)
        {
            // Not used right now.
        }

        /// <summary>
        /// obj is true when input has resumed and false when the idle threshold was crossed. The
        /// caller flips _hasUserInput even when this returns early.
        /// </summary>
        private void OnKeyboardMouseMovement(bool obj)
        {
            this.LogInfo($"{LogPrefix} {"OnKeyboardMouseMovemnt"} [{obj}]");

            if (!IsLightingControlOn())
            {
                return;
            }

            try
            {
                OmenPubSubEventBase<OmenCommonEvents<PowerOptionEventObject>, PowerOptionEventObject>.Instance.Publish(new PowerOptionEventObject
                {
                    IsPowerMonitorOn = true,
                    IsKeyboardMouseTimerStart = obj
                });
            }
            catch (Exception ex)
            {
                this.LogError("PowerOptionBg OnKeyboardMouseMovemnt error PubSubEvent [" + ex.Message + "]");
            }
            // The idle command is the inverse of obj: it is set on when going idle and off when
            // input returns.
            if (IsSetIdleNeeded())
            {
                _hsaClient?.SetIdleCommandOnOff(!obj);
            }
        }

        private bool IsSetIdleNeeded()
        {
            bool result = true;
            try
            {
                DeviceEnums.DeviceType deviceType = (DeviceEnums.DeviceType)DeviceModel.ThisDevice;
                // Only these four desktop types skip the idle command. Every other type, and any
                // exception while reading the type, leaves the result true.
                if (deviceType == DeviceEnums.DeviceType.OMEN25L || deviceType == DeviceEnums.DeviceType.OMEN30L ||
                    deviceType == DeviceEnums.DeviceType.OMEN35L || deviceType == DeviceEnums.DeviceType.OMEN45L)
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                this.LogError("IsSetIdleNeeded() exception = " + ex.Message);
            }
            return result;
        }
        public override bool Dispose()
        {
            // Clearing the reference makes a repeated Dispose a no-op for the pipe.
            pipeserver?.Dispose();
            pipeserver = null;
            return true;
        }

        /// <summary>
        /// Created lazily and kept in a static field, so all instances share one "PowerOption"
        /// store.
        /// </summary>
        private static IStorage Storage
        {
            get
            {
                if (_storage == null)
                {
                    _storage = ProfileFactory.CreateProfileStorage("PowerOption", null);
                }
                return _storage;
            }
        }

        public bool IsLightingControlOn()
        {
            bool result = false;
            try
            {
                // A missing key counts as ON and is written back as an int. An exception yields
                // false, which suppresses events.
                if (Storage.IsExist("LightingControl"))
                {
                    result = ((LightingControl)Storage?.GetValue("LightingControl")).Equals(LightingControl.ON);
                }
                else
                {
                    Storage.SetValue("LightingControl", (int)LightingControl.ON);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                this.LogError($"[PowerOptionBG] IsLightingControlOn() : Light Control is {ex.Message}");
            }
            return result;
        }

        private void OnProfileChanged()
        {
            // Reading the setting here also creates the default entry if the new profile lacks it.
            this.LogInfo($"[PowerOptionBG] OnProfileChanged() : Light Control ON = {IsLightingControlOn()}");
        }
    }
}

/*
 * Keeps process-wide static state for one daisy-chain fan controller and forwards fan speed and
 * lighting commands to it. Setting IsAttached to true scans for masters on a background task,
 * takes the first one and asks it for fan, firmware, light and serial info. Its read callback then
 * rebuilds the cached fan list and speed table and notifies registered listeners. The setter
 * methods look fans up in a snapshot of that list by name or zone number, and return false while
 * no master is set or no fan matches. Setting IsAttached to false closes every master.
 */
using IXVEVO.Omen.Core.Common.DaisyChain;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SolveVia;

namespace IXVEVO.Omen.Core.Common.DialogAware.DaisyChain
{
    public class SqDaisyChainControl
    {
        /// <summary>
        /// Used both as the LED count written per fan by the per-LED methods and as the pause in
        /// milliseconds after each fan speed write.
        /// </summary>
        public const int MAX_LED_NUMBER = 10;
        /// <summary>
        /// Info type of the callback messages that DllFanCallBack acts on; messages of any other
        /// type are ignored.
        /// </summary>
        private const int FanInfoStateType = 192;
        /// <summary>
        /// Rebuilt from the master's fans each time the callback reports a fan change; callers read
        /// it through FanList.
        /// </summary>
        private static readonly List<SqFan> _fanList = new List<SqFan>();
        /// <summary>
        /// Serializes attach and detach transitions only; the other members do not take it.
        /// </summary>
        private static readonly object _lock = new object();
        private static bool _isAttached = false;
        private static readonly List<Action> _fanChangeCallback = new List<Action>();
        /// <summary>
        /// Latest speed per fan, keyed by the port number followed by the fan number.
        /// </summary>
        private static readonly Dictionary<string, int> _fanSpeedInfo = new Dictionary<string, int>();
        public static Master CurrentMaster { get; private set; } = null;
        private static List<Master> MasterList { get; set; } = new List<Master>();

        public static List<SqFan> FanList
        {
            // Returns a copy, so a later rebuild of the cache does not alter a list a caller
            // already holds.
            get { return _fanList.ToList(); }
        }

        public static bool IsAttached
        {
            get => _isAttached;
            set
            {
                // The work runs on a thread-pool task, so the setter returns before scanning or
                // closing is done, and reading IsAttached right afterwards may still give the old
                // value.
                Task.Run(() =>
                {
                    lock (_lock)
                    {
                        // Setting the same value again does nothing.
                        if (_isAttached == value)
                        {
                            return;
                        }

                        _isAttached = value;

                        // Reads the value just stored, so false here means a detach.
                        if (!IsAttached)
                        {
                            Dispose();
                            return;
                        }

                        InitMaster();
                    }
                });
            }
        }

        public static Dictionary<string, int> FanSpeedInfo
        {
            get
            {
                return _fanSpeedInfo;
            }
        }

        private static void InitMaster()
        {
            MasterScanner masterScanner = new MasterScanner();
            List<Master> tmp_masters = masterScanner.FindDevices();
            // When no master is found nothing changes, and the earlier CurrentMaster, null at
            // first, stays in place.
            if (tmp_masters?.Count == 0)
            {
                return;
            }

            MasterList = tmp_masters;
            CurrentMaster = MasterList[0];

            // The read callback is attached before any request is sent, so replies to the requests
            // below can reach DllFanCallBack.
            CurrentMaster.ReadCallBack = DllFanCallBack;
            CurrentMaster.GetFansInfo();
            CurrentMaster.GetFirmwareInfo(0, null);
            CurrentMaster.GetLightList();
            CurrentMaster.GetMasterSN();
            CurrentMaster.StartHeartbeat();
        }

        private static void DllFanCallBack(FanStateInfo info)
        {
            // Null info or a false State is dropped without touching the caches.
            if (info == null || !info.State)
            {
                return;
            }

            switch (info.Type)
            {
                case FanInfoStateType:
                    // The fan list and listeners are touched only when the master reports a
                    // change, while speeds are refreshed on every message of this type.
                    if (info.FansChanged)
                    {
                        ((IXVEVO.Omen.Logger.Trace)OMENEventSource.Log).Info(string.Format("SqDaisyChainControl.DllFanCallBack: FansChange: {0}", info.FansChanged));

                        _fanList.Clear();
                        foreach (Fan fan in CurrentMaster.Fans)
                        {
                            _fanList.Add(new SqFan(fan));
                        }

                        foreach (var callback in _fanChangeCallback)
                        {
                            callback();
                        }
                    }
                    UpdateFanSpeed();
                    break;
            }
        }

        private static void UpdateFanSpeed()
        {
            foreach (Fan fan in CurrentMaster.Fans)
            {
                // Example: port 1 and fan 2 give the key "12"; an existing key is overwritten and
                // a new one is added.
                string key = string.Format("{0}{1}", fan.PortNumber, fan.FanNumber);
                int value = fan.Speed;
                if (_fanSpeedInfo.ContainsKey(key))
                {
                    _fanSpeedInfo[key] = value;
                }
                else
                {
                    _fanSpeedInfo.Add(key, value);
                }
            }
        }

        public static bool SetFanSpeed(string fanId, int fanSpeed)
        {
            if (CurrentMaster == null)
            {
                return false;
            }

            // Matches on SqFan.Name, and the first match wins when names repeat.
            var sqfan = FanList.FirstOrDefault(x => x.Name == fanId);
            if (sqfan == null)
            {
                return false;
            }

            Fan fan = sqfan.Fan;
            SetFanData(fan, fanSpeed);
            return true;
        }

        public static bool SetGroupSpeed(List<string> fanIdList, int fanSpeed)
        {
            if (CurrentMaster == null)
            {
                return false;
            }

            foreach (SqFan sqFan in FanList)
            {
                // Ids that match no fan are skipped, and the method still returns true.
                if (fanIdList.Contains(sqFan.Name))
                {
                    SetFanData(sqFan.Fan, fanSpeed);
                }
            }
            return true;
        }

        private static void SetFanData(Fan fan, int fanSpeed)
        {
            // Any exception from the master write is logged and swallowed, so the public callers
            // still return true.
            try
            {
                // Speeds below 5 become 0, speeds from 5 to 11 become 11, and higher values pass
                // through unchanged. Example: 3 gives 0, 8 gives 11, 40 stays 40.
                if (fanSpeed < 5)
                {
                    fanSpeed = 0;
                }
                else if (fanSpeed >= 5 && fanSpeed <= 11)
                {
                    fanSpeed = 11;
                }

                fan.PWM = fanSpeed;
                CurrentMaster.SetFanData(fan);
                // Waits 10 ms after each write before the next one can be sent.
                Thread.Sleep(MAX_LED_NUMBER);
            }
            catch (Exception ex)
            {
                ((IXVEVO.Omen.Logger.Trace)OMENEventSource.Log).Error("SqDaisyChainControl SetFanData: " + ex.Message);
            }
        }

        public static bool SetAllFanSpeed(int fanSpeed)
        {
            if (CurrentMaster == null)
            {
                return false;
            }

            // Unlike SetFanData, this writes fanSpeed to every cached fan with no clamping and no
            // exception handling.
            foreach (SqFan sqFan in FanList)
            {
                Fan fan = sqFan.Fan;
                fan.PWM = fanSpeed;
                CurrentMaster.SetFanData(fan);
                Thread.Sleep(MAX_LED_NUMBER);
            }
            return true;
        }

        public static bool SetLighting(string fanName, int mode, int brightness, int speed, int direction, List<Color> colors)
        {
            if (CurrentMaster == null)
            {
                return false;
            }

            SqFan sqFan = FanList.FirstOrDefault(x => x.Name == fanName);
            if (sqFan == null)
            {
                return false;
            }

            Fan fan = sqFan.Fan;

            // The fan's own Light object is changed in place and then sent to the master by port
            // and fan number.
            Light light = fan.light;
            light.Type = 0;
            light.Mode = mode;
            light.Brightness = brightness;
            light.Speed = speed;
            light.Direction = direction;
            light.Power = 0;
            // A null colors list keeps the fan's current colors; otherwise the list passed in
            // becomes the fan's color list.
            if (colors != null)
            {
                light.Colors.Clear();
                light.Colors = colors;
            }

            CurrentMaster.SetLightInfo(fan.PortNumber, fan.FanNumber, light);
            return true;
        }

        public static bool SetLedOffset(int zoneNumber, int offset)
        {
            if (CurrentMaster == null)
            {
                return false;
            }

            // Takes the first cached fan with this zone number.
            SqFan sqFan = FanList.FirstOrDefault(x => x.ZoneNumber == zoneNumber);
            if (sqFan == null)
            {
                return false;
            }

            CurrentMaster.SetLedOffset(sqFan.Fan, offset);
            return true;
        }

        public static bool SetPerLedColor(int zoneNumber, List<Color> colors)
        {
            if (CurrentMaster == null)
            {
                return false;
            }

            SqFan sqFan = FanList.FirstOrDefault(x => x.ZoneNumber == zoneNumber);
            if (sqFan == null)
            {
                return false;
            }

            Fan fan = sqFan.Fan;

            // Turns LEDs 0 to 9 on and sets each one's color from colors, which must therefore
            // hold at least MAX_LED_NUMBER entries. Existing entries are updated and missing ones
            // are added.
            for (int i = 0; i < MAX_LED_NUMBER; ++i)
            {
                if (fan.ledState.ContainsKey(i))
                {
                    fan.ledState[i] = 1;
                    fan.ledColor[i] = colors[i];
                }
                else
                {
                    fan.ledState.Add(i, 1);
                    fan.ledColor.Add(i, colors[i]);
                }
            }

            CurrentMaster.SetLedLocalLight(fan);
            return true;
        }

        public static bool ClearPerLedColor()
        {
            if (CurrentMaster == null)
            {
                return false;
            }

            // Turns off and blacks out LEDs 0 to 9 on every cached fan, skipping fans that have no
            // Fan object, and sends each fan to the master.
            foreach (SqFan sqFan in FanList)
            {
                Fan fan = sqFan.Fan;
                if (fan == null)
                {
                    continue;
                }

                for (int i = 0; i < MAX_LED_NUMBER; ++i)
                {
                    if (fan.ledState.ContainsKey(i))
                    {
                        fan.ledState[i] = 0;
                        fan.ledColor[i] = Color.Black;
                    }
                    else
                    {
                        fan.ledState.Add(i, 0);
                        fan.ledColor.Add(i, Color.Black);
                    }
                }

                CurrentMaster.SetLedLocalLight(fan);
            }
            return true;
        }

        public static void RegisterFanChange(Action action)
        {
            // The same delegate is registered only once. Callbacks run synchronously inside
            // DllFanCallBack.
            if (_fanChangeCallback.Contains(action))
            {
                return;
            }
            _fanChangeCallback.Add(action);
        }

        public static void Dispose()
        {
            if (MasterList == null)
            {
                return;
            }

            // Closes every known master and empties the list; CurrentMaster and the fan caches
            // keep their values.
            foreach (Master master in MasterList)
            {
                master.Close();
            }
            MasterList.Clear();
        }
    }
}

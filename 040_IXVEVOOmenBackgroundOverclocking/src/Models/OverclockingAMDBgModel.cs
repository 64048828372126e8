/*
 * Reapplies AMD CPU settings after power setting notifications, through a lazily created shared
 * instance. A gate method requires a named service to be running and a detected AMD CPU type
 * before any writes. While on AC power, a display power setting change with flag 7 rereads the
 * stored multiplier and voltage from the registry, writes them through the Ryzen bridge with
 * retries, and then reapplies precision boost and curve optimizer values. Flag 10 reapplies only
 * the curve optimizer part. A CoAlive registry value, reset at startup when precision boost is
 * stored as enabled but is not active, stops that reapplication.
 */
using System;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.AMDSDK;
using IXVEVO.Omen.Core.Common.AMDSDK.Models;
using Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.JsonObjects;
using IXVEVO.Omen.Core.Common.Extensions;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK;
using Microsoft.Win32;
using System.Globalization;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.Background.OverclockingAMDBg.Models
{
    public sealed class OverclockingAMDBgModel
    {
        #region Fields
        /// <summary>
        /// Created on first access to Instance and reused after that.
        /// </summary>
        private static OverclockingAMDBgModel _instance;
        /// <summary>
        /// Parses the stored "multiplier,voltage" string with a '.' decimal separator, whatever the
        /// user's locale.
        /// </summary>
        private readonly CultureInfo ENUSCultureInfo = new CultureInfo("en-US");
        /// <summary>
        /// Serializes the background tasks queued by SetPBOStatusByRegistry, so that two power
        /// events cannot interleave their registry reads and SDK writes.
        /// </summary>
        private object _setAMDSDKLock = new object();
        #endregion

        #region Properties
        public static OverclockingAMDBgModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new OverclockingAMDBgModel();
                }
                return _instance;
            }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Returns true only when both checks pass. Initial calls it once, and the flag 7 handler
        /// calls it again before writing values.
        /// </summary>
        public bool InitializeAMDSDK()
        {
            bool ret = false;
            //Check OMEN_Cap service running
            if (UtilitySingleton.Instance.IsCapServiceRunning("HPOmenCap") &&
                AMDSDKHelper.Instance.GetAMDCPUType() != AMD_CPU_Type.None)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Writes the multiplier as the FID and the voltage for core 0, and retries the whole
        /// sequence until both writes report true.
        /// </summary>
        public void SetOverclockingValues(uint multiplier, double voltage)
        {
            // Keeps five decimals, so 1.2345678 becomes 1.23457.
            voltage = Math.Round(voltage, 5);
            // i runs from 0 to RETRY_TIMES inclusive, which gives up to 6 attempts. An exception
            // is logged and the next attempt follows.
            for (int i = 0; i <= OverclockingAMDBgConstants.RETRY_TIMES; i++)
            {
                try
                {
                    // Sleep to avoid CPUMSR driver not ready
                    System.Threading.Thread.Sleep(OverclockingAMDBgConstants.THREAD_DELAY_LONG);
                    // The current FID is only logged; the write below does not depend on it.
                    var f = Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.AmdRyzenHelper.GetCurrentFID(0);
                    f.Wait();
                    this.LogInfo($"{OverclockingAMDBgConstants.AMDBGLOGPREFIX} [{i}] SetOverclockingValue GetCurrentFID [{f.Result}]");
                    System.Threading.Thread.Sleep(OverclockingAMDBgConstants.THREAD_DELAY_SHORT);
                    var m = Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.AmdRyzenHelper.SetCurrentFID(multiplier, 0);
                    this.LogInfo($"{OverclockingAMDBgConstants.AMDBGLOGPREFIX} [{i}] SetOverclockingValue M [{m.Result}]");
                    m.Wait();
                    System.Threading.Thread.Sleep(OverclockingAMDBgConstants.THREAD_DELAY_SHORT);
                    var vol = Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.AmdRyzenHelper.SetCurrentVoltage(0, voltage);
                    vol.Wait();
                    this.LogInfo($"{OverclockingAMDBgConstants.AMDBGLOGPREFIX} [{i}] SetOverclockingValue V [{vol.Result}]");
                    // Both writes must succeed; if either reports false, the whole sequence runs
                    // again after the one second pause.
                    if (m.Result && vol.Result)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    this.LogError($"{OverclockingAMDBgConstants.AMDBGLOGPREFIX} [{i}] SetOverclockingValue error {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Runs once at startup. It clears CoAlive when the registry says precision boost should be
        /// enabled but the SDK reports that it is off.
        /// </summary>
        public void InitCurveOptimizerStatus()
        {
            if (!DeviceModel.DeviceJsonHasCurveOptimizer)
                return;

            var ps = new SYSTEM_POWER_STATUS();
            PowerSettingNotification.GetSystemPowerStatus(ref ps);
            var psState = Convert.ToInt32(ps.ACLineStatus);
            // On battery, or in any state other than AC, nothing is checked or reset.
            if ((int)EnumACDC.AC != psState)
            {
                this.LogInfo($"AC Line Status {psState}");
                return;
            }
            bool isPBO = AMDSDKHelper.Instance.GetPBOStatus();
            // CreateSubKey opens the key for writing or creates it. On a first run, GetValue
            // therefore returns null instead of failing.
            using (RegistryKey keyCO = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\IXVEVO\VALVARA Ally\AMDCurveOptimizer", true))
            {
                object valueCO = keyCO.GetValue("PBOEnable");
                if ((null != valueCO) && Convert.ToBoolean(valueCO))
                {
                    // CoAlive 0 makes SetPBOStatusByRegistry return early on later power events.
                    if (!isPBO)
                    {
                        keyCO.SetValue("CoAlive", 0, RegistryValueKind.DWord);
                        this.LogInfo("Reset CoAlive");
                    }
                }
            }
        }

        public void InitPowerEventHandler()
        {
            OmenHwndSourceHook.Instance.RegisterPowerEvent(OnPowerEventHandler);
        }

        /// <summary>
        /// Handles only display power setting change messages while on AC; any other message or
        /// flag is ignored.
        /// </summary>
        private void OnPowerEventHandler(PowerEventObject arg)
        {
            var ps = new SYSTEM_POWER_STATUS();
            PowerSettingNotification.GetSystemPowerStatus(ref ps);
            var psState = Convert.ToInt32(ps.ACLineStatus);
            if ((int)EnumACDC.AC != psState)
            {
                this.LogInfo($"AC Line Status {psState}");
                return;
            }
            if ((int)UserPresenceAction.DISPLAY_POWERSETTINGCHANGE == arg.Payload.Msg)
            {
                // The flags are cast to unsigned before the switch, and only the values 7 and 10
                // are acted on.
                UInt32 pwFlag = (UInt32)(int)arg.Payload.Flags;
                switch (pwFlag)
                {
                    case 7:
                        // Runs on the thread pool, so the sleeps in SetOverclockingValues do not
                        // block the notification callback.
                        System.Threading.Tasks.Task.Run(async () =>
                        {
                            try
                            {
                                RegistryValueResult result = await WindowsRegistryHelper.ReadRegistryValueAsync(OverclockingAMDBgConstants.REG_AMDOCPATH, OverclockingAMDBgConstants.REG_AMDSET);
                                string msg = "No Set Values";
                                if (result.DataValue != null)
                                {
                                    // A stored value such as "36,1.25" gives multiplier 36 and
                                    // voltage 1.25. If the value is missing, only "No Set Values"
                                    // is logged.
                                    string[] dataValue = result.DataValue.ToString().Split(',');
                                    msg = $"Set [{dataValue[0]}] [{dataValue[1]}]";
                                    uint multiplier = uint.Parse(dataValue[0], ENUSCultureInfo);
                                    double voltage = Double.Parse(dataValue[1], ENUSCultureInfo);
                                    // Returning here leaves the whole lambda, so the curve
                                    // optimizer step below is skipped as well.
                                    var res = Instance.InitializeAMDSDK();
                                    if (!res)
                                    {
                                        this.LogInfo($"Init AMD error [{res}]");
                                        return;
                                    }
                                    Instance.SetOverclockingValues(multiplier, voltage);
                                }
                                this.LogInfo(msg);
                            }
                            catch (Exception ex)
                            {
                                this.LogError(ex.Message);
                            }

                            //AMD CurveOptimizer set value.
                            if (DeviceModel.DeviceJsonHasCurveOptimizer)
                            {
                                this.LogInfo($"AMD CurveOptimizer BG handle resume event. [{pwFlag}]");
                                SetPBOStatusByRegistry();
                            }
                        });
                        break;

                    // The handler returns at once; SetPBOStatusByRegistry queues its own task.
                    case 10:
                        if (DeviceModel.DeviceJsonHasCurveOptimizer)
                        {
                            this.LogInfo($"AMD CurveOptimizer BG handle power change event. [{pwFlag}]");
                            SetPBOStatusByRegistry();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Turns precision boost on and rewrites curve optimizer values from the registry. It does
        /// this only when they are stored as enabled, the hardware reports them off, and CoAlive is
        /// not 0.
        /// </summary>
        private void SetPBOStatusByRegistry()
        {
            Task.Run(() =>
            {
                // Short pause before the lock is taken and the registry is read.
                System.Threading.Thread.Sleep(100);
                lock (_setAMDSDKLock)
                {
                    using (RegistryKey keyCO = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\IXVEVO\VALVARA Ally\AMDCurveOptimizer", true))
                    {
                        //CO alive
                        object valueCO = keyCO.GetValue("CoAlive");
                        // A missing CoAlive counts as alive; only an explicit 0 stops the reapply.
                        if (valueCO != null)
                        {
                            int coAlive = Convert.ToInt32(valueCO);
                            if (0 == coAlive)
                            {
                                this.LogInfo($"CO alive is 0");
                                return;
                            }
                        }
                        int setRetryCount = 0;
                        bool isPBO = AMDSDKHelper.Instance.GetPBOStatus();
                        valueCO = keyCO.GetValue("PBOEnable");
                        // If precision boost is already active, or the stored enable is false or
                        // absent, nothing is written.
                        if ((null != valueCO) && Convert.ToBoolean(valueCO) && !isPBO)
                        {
                            var res = AMDSDKHelper.Instance.SetPBOStatus(true);
                            // A nonzero result means failure, and no curve optimizer values are
                            // written.
                            if (res != 0)//error.
                            {
                                return;
                            }
                            object maskCore = keyCO.GetValue("CoreMode");
                            if (null != maskCore)//need get all and per core settings
                            {
                                this.LogInfo($"Start BG set values. mode {maskCore}");
                                // Any CoreMode other than ALL_CORE takes the per core branch.
                                if ((int)AMD_CO_MODE.ALL_CORE == (int)maskCore)
                                {
                                    object allCoValue = keyCO.GetValue("AllCoreValue");
                                    if (null != allCoValue)
                                    {
                                        // The stored magnitude is negated before it is sent, so 15
                                        // becomes -15. Up to 5 attempts are made, each after a 200
                                        // ms pause.
                                        Int16 setValue = System.Convert.ToInt16(allCoValue);
                                        do
                                        {
                                            System.Threading.Thread.Sleep(200);
                                            res = AMDSDKHelper.Instance.SetCurveOptimizerForAllCores((Int16)(-setValue));
                                            setRetryCount++;
                                            if (0 == res)
                                            {
                                                break;
                                            }
                                        } while (setRetryCount < OverclockingAMDBgConstants.RETRY_TIMES);
                                    }
                                }
                                else
                                {
                                    object perCoValue = keyCO.GetValue("PerCoreValue");
                                    if (null != perCoValue)
                                    {
                                        // Every entry must parse as Int16. For "3,5,x", 3 entries
                                        // give 2 values, so the mismatch is logged and nothing is
                                        // written. An empty string also fails.
                                        string[] strPerCos = perCoValue.ToString().Split(',');

                                        var setPerCores = new System.Collections.Generic.List<Int16>();
                                        for (var i = 0; i < strPerCos.Length; i++)
                                        {
                                            if (Int16.TryParse(strPerCos[i], out Int16 value))
                                            {
                                                setPerCores.Add(value);
                                            }
                                        }
                                        if (strPerCos.Length != setPerCores.Count)
                                        {
                                            this.LogInfo($"Read Reg value error. Reg [{strPerCos.Length}] Set Values [{setPerCores.Count}]");
                                            return;
                                        }
                                        // Up to 5 attempts with a one second pause after each
                                        // failure. Here setRetryCount counts failures, while the
                                        // all core loop counts attempts.
                                        do
                                        {
                                            res = AMDSDKHelper.Instance.SetCurveOptimizerPerCore(setPerCores);
                                            if (0 == res)
                                            {
                                                break;
                                            }
                                            setRetryCount++;
                                            System.Threading.Thread.Sleep(OverclockingAMDBgConstants.THREAD_DELAY_LONG);
                                        } while (res != 0 && setRetryCount < OverclockingAMDBgConstants.RETRY_TIMES);
                                    }
                                }
                                // Logs the last SDK result and the counter from whichever branch
                                // ran.
                                this.LogInfo($"End BG set values. return [{res}] retry [{setRetryCount}]");
                            }
                        }
                    }
                }
            });
        }
        #endregion // Methods
    }

    enum HSAServiceType
    {
        OMEN = 0,
        SYSINFO = 1
    }
}

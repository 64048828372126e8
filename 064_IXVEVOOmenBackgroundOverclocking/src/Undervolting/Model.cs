/*
 * Applies a CPU core voltage offset on Intel machines from a profile stored in the current user's
 * registry. UndervoltingBackgroundProcess picks an Intel helper, reads the stored value and,
 * unless the value is the sentinel 1, scales it and hands it to SetCPUVoltageOffset. That method
 * works on a background task: it first resets the offset controls to 0 and then writes the target.
 * Each write goes through SetXTUChanges, which falls back to a second write path and logs the
 * value read back. The chosen helper is kept in a field shared by all these methods.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Task = System.Threading.Tasks.Task;

using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.IntelSDK;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.Background.Overclocking.Undervolting
{
    class Model
    {
        private const string REG_OC_PATH = @"SOFTWARE\IXVEVO\OMEN Ally\Auto Over Clock";
        private const string REG_PROFILE_PATH = "Profiles";
        private const string REG_KEY_PROFILE = "P";
        private const string REG_KEY_CATEGORY = "Category";
        private const string REG_KEY_VOLTAGEOFFSET = "CoreVoltageOffset";

        public const string LOG_PREFIX = "[Undervolting]";
        /// <summary>
        /// Appended to "P" to form the profile subkey name "P-1".
        /// </summary>
        private const string IntelligentIndex = "-1";
        private static Model _instance;

        //Geography Culture for Math function 
        private readonly CultureInfo MathCultureInfo = new CultureInfo("en-US");

        //XTU or Intel Service for Intel Interface
        private IIntelOCHelper _intelOCHelper;

        /// <summary>
        /// Created lazily on first access and then reused.
        /// </summary>
        public static Model Instance => _instance ?? (_instance = new Model());

        /// <summary>
        /// UndervoltingBackgroundProcess
        /// </summary>
        public void UndervoltingBackgroundProcess()
        {
            if (DeviceModel.Instance.IsOverclockingChipsetAvailable(ChipsetType.AMD) )  //if it's AMD platform, do nothing
            {
                return;
            }
            // The helper is chosen again on each run, based on whether the device is IXVEVO.
            if (DeviceModel.IsHP)
            {
                _intelOCHelper = HPIntelOCHelper.Instance;
            }
            else
            {
                _intelOCHelper = NoneHPIntelOCHelper.Instance;
            }
            if (!_intelOCHelper.InitializeIntelOC())
            {
                return;
            }
            // A return of 1 means "leave the CPU unchanged" and is produced by every early exit of
            // the reader.
            double voltage = GetUndervoltingIntelligentValues();

            if (1 != voltage)
            {
                this.LogInfo($"{LOG_PREFIX} User Setting [{voltage}]");
                // The stored value is scaled by 1000, e.g. a stored "-0.05" becomes -50. This call
                // returns before the offset is actually written.
                SetCPUVoltageOffset((decimal)(voltage * 1000));
            }
        }


        /// <summary>
        /// Reads the offset from the "P-1" profile. It returns 1 when Auto OC is running, the BIOS
        /// check flag is set, the Intel SDK service cannot start, Category or CoreVoltageOffset is
        /// missing, or a watchdog failure is reported. CreateSubKey opens the keys or creates them
        /// if absent.
        /// </summary>
        private double GetUndervoltingIntelligentValues()
        {
            using (var regKey = Registry.CurrentUser.CreateSubKey(REG_OC_PATH, true))
            {
                using (var regProfileKey = regKey.CreateSubKey(REG_PROFILE_PATH, true))
                {
                    object runAutoOC = regProfileKey.GetValue("RunAutoOC");
                    // The cast unboxes, so RunAutoOC must be stored as a DWORD; the same holds for
                    // BIOSCheck and Category.
                    if (null != runAutoOC && 1 == (int)runAutoOC)
                    {
                        this.LogInfo("[Undervolting] GetUndervoltingIntelligentValues(), Auto OC is running");
                        return 1;
                    }

                    object BIOSCheckFalie = regProfileKey.GetValue("BIOSCheck");
                    if (null != BIOSCheckFalie && 1 == (int)BIOSCheckFalie)
                    {
                        this.LogInfo("[Undervolting] GetUndervoltingIntelligentValues(), BIOS check failed");
                        return 1;
                    }

                    regProfileKey.Close();

                    if (!OmenHsaClient.InitializeIntelSDKService())
                    {
                        this.LogInfo("[Undervolting] GetUndervoltingIntelligentValues(), XTU init failed");
                        return 1;
                    }

                }
            }
            bool IsNeedWatchDog = false;
            using (var regKey = Registry.CurrentUser.CreateSubKey(REG_OC_PATH, true))
            {
                using (var regProfileKey = regKey.CreateSubKey(REG_PROFILE_PATH, true))
                {
                    using (var regProfile = regProfileKey.CreateSubKey($"{REG_KEY_PROFILE}{IntelligentIndex}", true))
                    {
                        var profileValueName = regProfile.GetValueNames();

                        if (!profileValueName.Contains(REG_KEY_CATEGORY))
                        {
                            this.LogInfo("[Undervolting] GetUndervoltingIntelligentValues(), NO [Category] key");
                            return 1;
                        }

                        int Category = (int)regProfile.GetValue(REG_KEY_CATEGORY);
                        // Only Category 2 skips the watchdog query; every other category must pass
                        // it before the offset is used.
                        if (Category != 2)
                        {
                            IsNeedWatchDog = true;
                            this.LogInfo($"{LOG_PREFIX} GetUndervoltingIntelligentValues(), CATEGORY {Category}");
                        }

                        if (IsNeedWatchDog)
                        {

                            // The async helper call is run on the thread pool, and this method
                            // blocks until its result is ready.
                            bool bTimerFailed = Task.Run(async () =>
                            {
                                return await _intelOCHelper.HasWatchdogTimerFailed();
                            }).Result;

                            if (bTimerFailed)
                            {
                                this.LogInfo("[Undervolting] GetUndervoltingIntelligentValues(), Watch Dog is On");
                                return 1;
                            }
                        }


                        if (!profileValueName.Contains(REG_KEY_VOLTAGEOFFSET))
                        {
                            this.LogInfo("[Undervolting] GetUndervoltingIntelligentValues(), NO [CoreVoltageOffset] key");
                            return 1;
                        }

                        string tmpValue = (string)regProfile.GetValue(REG_KEY_VOLTAGEOFFSET);
                        // Offsets saved with a comma separator are normalised, e.g. "-0,05"
                        // becomes "-0.05", so the en-US parse below reads them as -0.05.
                        if (tmpValue.Contains(','))
                        {
                            tmpValue = tmpValue.Replace(',', '.');
                            this.LogInfo($"[Undervolting] GetUndervoltingIntelligentValues(), replace new [{tmpValue}]");
                        }

                        double retValue = Double.Parse(tmpValue, MathCultureInfo);
                        regProfile.Close();
                        return retValue;
                    }
                }
            }
        }

        /// <summary>
        /// SetCPUVoltageOffset to XTU
        /// </summary>
        /// <param name="voltage"></param>
        private void SetCPUVoltageOffset(decimal voltage)
        {
            // Works on a background task and has two phases: the offset controls are first set to
            // 0, then to the target value. Each phase makes up to 5 attempts, 500 ms apart, and
            // stops at the first success.
            System.Threading.Tasks.Task.Run(() =>
            {
                bool bChange = false;
                int callIndx = 0;

                //do again and again until set success (maybe another user changed it)
                Dictionary<CONTROL_ID, decimal> indexList = new Dictionary<CONTROL_ID, decimal>
                {
                    { CONTROL_ID.IGC_CPU_CORE_V_OFFSET, 0 },
                    { CONTROL_ID.IGC_CPU_CORE_V_OFFSET_PREFIX, 0 }
                };

                // The 500 ms pause also follows a successful attempt, so each phase lasts between
                // 0.5 and 2.5 seconds.
                do
                {
                    bChange = SetXTUChanges(indexList, callIndx);
                    callIndx++;
                    System.Threading.Thread.Sleep(500);

                } while (!bChange && callIndx < 5);


                // The attempt counter restarts so the second phase gets its own 5 attempts and its
                // log lines count from 0 again.
                callIndx = 0;
                indexList.Clear();
                indexList = new Dictionary<CONTROL_ID, decimal>
                    {
                        { CONTROL_ID.IGC_CPU_CORE_V_OFFSET, voltage },
                        { CONTROL_ID.IGC_CPU_CORE_V_OFFSET_PREFIX, voltage }
                    };

                //do again and again until set success (maybe another user changed it)
                do
                {
                    bChange = SetXTUChanges(indexList, callIndx);
                    callIndx++;
                    System.Threading.Thread.Sleep(500);

                } while (!bChange && callIndx < 5);

            });
        }

        /// <summary>
        /// Tries the direct write first and uses the tune write only if that fails. The result
        /// returned is from whichever write ran last, and the read-back is logged in both cases.
        /// Both calls block on their tasks.
        /// </summary>
        private bool SetXTUChanges(Dictionary<CONTROL_ID, decimal> changeList, int callIndx = 0)
        {
            bool bRet = false;

            bRet = _intelOCHelper.SetOCControlValue(changeList).Result;

            if (bRet)
            {
                GetVoltageResult(changeList, callIndx);
                return bRet;
            }

            this.LogInfo($"[Undervolting] XTUChangePropose() Error try XTUTune");

            bRet = _intelOCHelper.SetOCControlValueByTune(changeList).Result;

            GetVoltageResult(changeList, callIndx);

            return bRet;

        }

        /// <summary>
        /// Reads back the core voltage offset control and logs the value requested in changeList
        /// next to the first returned control's active value and its id in hexadecimal; callIndx
        /// labels the attempt.
        /// </summary>
        private void GetVoltageResult(Dictionary<CONTROL_ID, decimal> changeList, int callIndx)
        {
            var OCControlTask = _intelOCHelper.GetOCControlValue(CONTROL_ID.IGC_CPU_CORE_V_OFFSET);
            if (OCControlTask.Result != null)
            {
                var OCControl = OCControlTask.Result.First();
                var tmpRe = OCControl.Id.ToString("X");
                this.LogInfo($"{LOG_PREFIX} SetCPUVoltageOffset() {callIndx}, set [{changeList[CONTROL_ID.IGC_CPU_CORE_V_OFFSET]}] get [{OCControl.ActiveValue}] id[{tmpRe}]");
            }
        }
    }
}

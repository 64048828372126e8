/*
 * Adjusts and restores CPU tuning controls through IntelXtuSdkWrapper and TuningLib, reading the
 * stored Auto-OC values from AutoOcSettings. AdjustCpuCacheRatio moves the cache ratio by an
 * offset, but only toward the stored Auto-OC cache ratio and never above it. RestoreDefault writes
 * default values back, prefers the saved XTU defaults over each control's DefaultValue, and picks
 * which core controls to reset from AlgoVer. LoadDefaultProfile returns the profile named
 * DefaultProfileName, creating and registering it when it is missing.
 */
using IXVEVO.Omen.CommonData;
using IXVEVO.Omen.Core.Common.Utilities;
using System;

namespace IXVEVO.Omen.OmenAutoOC
{
    public partial class IntelXTUHelper
    {
        public static void AdjustCpuCacheRatio(decimal offsetValue)
        {
            AutoOcSettings aos = new AutoOcSettings();
            OcObject oco = aos.ReadOcObject();
            uint cpuCacheId = 76u;

            OMENEventSource.Log.Info("enter AdjustCpuCacheRatio(), offsetValue = " + offsetValue); ;
            dynamic cpuCacheControlInfo = IntelXtuSdkWrapper.GetControl(cpuCacheId);
            // The offset is relative to the control's current ActiveValue, so repeated calls add
            // up.
            decimal adjustedValue = cpuCacheControlInfo.ActiveValue + offsetValue;

            OMENEventSource.Log.Info(string.Format("Active value = {0}", cpuCacheControlInfo.ActiveValue.ToString()));
            // Only results within 1 of the stored ratio are tuned. With a stored ratio of 41:
            // active 38 plus offset 2 gives 40 and is applied; active 40 plus 2 gives 42 and is
            // capped to 41; active 37 plus 2 gives 39 and is skipped.
            if (Math.Abs(adjustedValue - oco.CacheCoreRatio) <= 1)
            {
                OMENEventSource.Log.Info("TuningTest(), cpuCacheId = " + cpuCacheId + ", adjustedValue = " + adjustedValue);
                if (adjustedValue > oco.CacheCoreRatio)
                {
                    adjustedValue = oco.CacheCoreRatio;

                    OMENEventSource.Log.Info("change adjustedValue to " + adjustedValue);
                }
                // ApplyChanges runs only when TuningTest returns a positive result, and it is
                // called with the permanent flag set to false.
                if (TuningTest(cpuCacheId, adjustedValue) > 0)
                {
                    bool makeTuningLibPermanent = false;

                    OMENEventSource.Log.Info("enter ApplyChanges()");
                    TuningLib.ApplyChanges(makeTuningLibPermanent); // apply OC changes
                }
            }
            else
            {
                OMENEventSource.Log.Info(string.Format("No adjustment! active value = {0}, Auto-OC value = {1}",
                        cpuCacheControlInfo.ActiveValue.ToString(),
                        oco.CacheCoreRatio.ToString()));

            }
        }

        /// <summary>
        /// Restore the default OC configuration
        /// </summary>
        public static void RestoreDefault()
        {
            int i;
            uint t_cpu_core_id;
            uint t_cpu_cache_id;

            OMENEventSource.Log.Info(string.Format("enter {0}() [{1}]", nameof(RestoreDefault), AlgoVer));

            // UndervoltingV0 returns before any control is touched, so the cache ratio is not
            // restored either.
            if (AlgoVer == AlgorithmVersion.UndervoltingV0)
            {
                return; // Do NOT tune CPU ratio
            }
            uint cpu_core_cnt = IntelXtuSdkWrapper.GetPhysicalCpuCoreCount();
            XTUDefaultSetting xtuDefSettings = OcUtility.GetXTUDefaultSetting();
            if (AlgoVer == AlgorithmVersion.UndervoltingV1)
            {
                // The core id arrays and ActiveCores are indexed by i up to the physical core
                // count, so each needs at least that many entries or indexing throws.
                for (i = 0; i < cpu_core_cnt; i++)
                {
                    if (IsActiveCoreMode)
                    {
                        // IsActiveCoreMode selects which id table supplies the control id for core
                        // i.
                        t_cpu_core_id = (uint)OmenAutoOcConsts.Cpu_acrive_core_id[i];
                    }
                    else
                    {
                        t_cpu_core_id = (uint)OmenAutoOcConsts.Cpu_core_id[i];
                    }

                    if(xtuDefSettings != null && xtuDefSettings.ActiveCores != null)
                    {
                        Tune(t_cpu_core_id, (decimal)xtuDefSettings.ActiveCores[i]);
                    }
                    else
                    {
                        dynamic ctrlInfo = IntelXtuSdkWrapper.GetControl(t_cpu_core_id);
                        Tune(t_cpu_core_id, ctrlInfo.DefaultValue);
                    }
                }
            }
            else
            {
                // Any version other than V0 and V1 resets one core ratio control from CoreRatio
                // instead of per-core controls.
                if(xtuDefSettings != null)
                {
                    Tune(3489660933u, (decimal)xtuDefSettings.CoreRatio);
                }
                else
                {
                    dynamic ctrlInfo = IntelXtuSdkWrapper.GetControl(3489660933u);
                    Tune(3489660933u, ctrlInfo.DefaultValue);
                }
            }
            // The cache ratio is reset for every version that reaches this point.
            t_cpu_cache_id = 76u;
            if (xtuDefSettings != null)
            {
                Tune(t_cpu_cache_id, (decimal)xtuDefSettings.CacheRatio);
            }
            else
            {
                dynamic ctrlInfo = IntelXtuSdkWrapper.GetControl(t_cpu_cache_id);
                Tune(t_cpu_cache_id, ctrlInfo.DefaultValue);
            }
        }

        private static dynamic LoadDefaultProfile()
        {
            dynamic defaultProfile = ProfileLib.GetProfile(DefaultProfileName);

            // When no profile has that name, a new one gets a fresh GUID id and is added to
            // ProfileLib, so later lookups by name find it.
            if (defaultProfile == null)
            {
                defaultProfile = IntelXtuSdkWrapper.CreateXtuTuningProfile();
                defaultProfile.ProfileId = Guid.NewGuid().ToString();
                defaultProfile.ProfileName = DefaultProfileName;

                ProfileLib.AddProfile(defaultProfile, null);
            }

            return defaultProfile;
        }
    }
}

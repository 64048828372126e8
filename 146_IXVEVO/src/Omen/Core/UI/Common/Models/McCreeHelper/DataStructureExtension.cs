/*
 * Extension methods that copy and compare the user-adjustable settings of two device-data types.
 * For DeviceInfo these are three level fields; for DPILevelDetail they are the indicator flag, the
 * supported-level value and each entry of the DPI value table. The compare methods stop at the
 * first mismatch and return true only when every checked field matches. Copies are written into
 * the passed target through its properties and setters, so it is updated in place.
 */
using System;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;

namespace IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper
{
    public static class DeviceInfoExtension
    {
        public static void SettingCopyTo(this DeviceInfo source, DeviceInfo target)
        {
            if (target == null)
                target = new DeviceInfo();

            target.ReportRateLv = source.ReportRateLv;
            target.DPILv = source.DPILv;
            target.LiftCutOffLv = source.LiftCutOffLv;
        }

        /// <summary>
        /// Each later check runs only while Result is still true, in the order ReportRateLv, DPILv,
        /// LiftCutOffLv, so the first differing field decides the outcome.
        /// </summary>
        public static bool SettingCompareTo(this DeviceInfo source, DeviceInfo target)
        {
            bool Result = true;
            Result &= (source.ReportRateLv == target.ReportRateLv);
            if (Result)
                Result &= (source.DPILv == target.DPILv);
            if (Result)
                Result &= (source.LiftCutOffLv == target.LiftCutOffLv);
            return Result;
        }
    }

    public static class DPILevelDetailExtension
    {
        public static void SettingCopyTo(this DPILevelDetail source, DPILevelDetail target)
        {
            if (target == null)
                target = new DPILevelDetail();

            target.DpiIndicatorEnable = source.DpiIndicatorEnable;
            target.SetDpiSupportLevels(source.DpiSupportLevels);
            foreach (var pair in source.DpiValueTable)
            {
                target.SetDpiValue(pair.Key, pair.Value);
            }
        }

        public static bool SettingCompareTo(this DPILevelDetail source, DPILevelDetail target)
        {
            bool Result = true;
            Result &= (source.DpiIndicatorEnable == target.DpiIndicatorEnable);
            if (Result)
                Result &= (source.DpiSupportLevels == target.DpiSupportLevels);
            if (Result)
            {
                // Walks the levels by their byte values from LV_01 through LV_07 inclusive. A
                // level missing from either table counts as a mismatch, so two tables that both
                // lack the same level still compare unequal.
                for (Byte i = (Byte)DPILv.LV_01; i <= (Byte)DPILv.LV_07; i++)
                {
                    if (source.DpiValueTable.ContainsKey((DPILv)i) && target.DpiValueTable.ContainsKey((DPILv)i))
                        Result &= (source.DpiValueTable[(DPILv)i] == target.DpiValueTable[(DPILv)i]);
                    else
                    {
                        Result = false;
                        break;
                    }

                    if (!Result)
                        break;
                }
            }

            return Result;
        }
    }
}

/*
 * Holds one mouse model's settings in three snapshots, Current, Original and Default, and reports
 * whether Current differs from either of the others. LoadMouseSettingFromReg fills Original and
 * Current from SettingDataHelper. The Set methods record a value as Original before writing it
 * through the helper, and Default is read from the helper on each access. Each subclass supplies
 * only per-device constants: device type, analytics name, indicator color JSON path, lift-off
 * support and DPI slider template.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Converter;
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMouseModuleV3Helper;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Windows;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessorySettings.Mouse;
using System.Windows.Resources;


namespace IXVEVO.Omen.AccessoryMouseSettingModuleV3.Models
{
    public class AccessoryMouseSettingControlModelV3
    {
        /// <summary>
        /// Loads, writes, defaults, flash storage and the JSON color lookup all go through this
        /// helper, which is built for the device type in the constructor.
        /// </summary>
        public SettingDataHelper DataHelper { get; set; }
        public virtual string GaModuleName { get; }
        public virtual AccessoryType Type { get; }
        public virtual string DpiIndicatorJsonPath { get; }
        public virtual bool SupportLiftOff { get; }
        public virtual DataTemplate DpiLevelSliderDatatemplate { get; }
        public DeviceInfo CurrentDeviceInfo { get; set; }
        public DPIData CurrentDpiInfo { get; set; }
        public MouseMotionData CurrentMotionData { get; set; }
        public AngleSnappingLv CurrentAngleSnapping { get; set; }
        public DeviceInfo OriginalDeviceInfo { get; set; }
        public DPIData OriginalDpiInfo { get; set; }
        public MouseMotionData OriginalMotionData { get; set; }
        public AngleSnappingLv OriginalAngleSnapping { get; set; }
        /// <summary>
        /// Defaults are not cached: each access reads the helper's value at that moment.
        /// </summary>
        public DeviceInfo DefaultDeviceInfo =>
            DataHelper.DefaultDeviceInfo;
        public DPIData DefaultDpiInfo =>
            DataHelper.DefaultDpiInfo;
        public MouseMotionData DefaultMotionData =>
            DataHelper.DefaultMotionData;
        public AngleSnappingLv DefaultAngleSnapping =>
            DataHelper.DefaultAngleSnapping;
        /// <summary>
        /// Type is virtual, and C# dispatches to the subclass override even while the base
        /// constructor runs, so the helper gets the subclass's device type. Overrides must
        /// therefore not rely on fields set in a subclass constructor. A plain base instance would
        /// pass default(AccessoryType).
        /// </summary>
        public AccessoryMouseSettingControlModelV3() 
        {
            DataHelper = new SettingDataHelper(Type);
        }
        /// <summary>
        /// Calls each getter twice, once for the Original snapshot and once for Current, so later
        /// edits to Current can be checked against what was loaded. Always returns true.
        /// </summary>
        public bool LoadMouseSettingFromReg()
        {
            OriginalDeviceInfo = DataHelper.GetMouseInfoSettings();
            OriginalDpiInfo = DataHelper.GetMouseDpiLevelSettings();
            OriginalMotionData = DataHelper.GetMotionDataFromStorage();
            OriginalAngleSnapping = DataHelper.GetAngleSnappingFromStorage();
            CurrentDeviceInfo = DataHelper.GetMouseInfoSettings();
            CurrentDpiInfo = DataHelper.GetMouseDpiLevelSettings();
            CurrentMotionData = DataHelper.GetMotionDataFromStorage();
            CurrentAngleSnapping = DataHelper.GetAngleSnappingFromStorage();
            return true;
        }
        /// <summary>
        /// Returns true when any of the four setting groups differs from the factory defaults. The
        /// &amp;&amp; chain stops at the first group that differs.
        /// </summary>
        public bool CompareWithFactorySettings()
        {
            return !(DeviceSettingCompareTo(CurrentDeviceInfo, DefaultDeviceInfo) &&
                    DPISettingCompareTo(CurrentDpiInfo, DefaultDpiInfo) &&
                    MotionDataCompareTo(CurrentMotionData, DefaultMotionData) &&
                    CurrentAngleSnapping == DefaultAngleSnapping);
        }
        /// <summary>
        /// Runs the same test against the values from the last load or write, so true means Current
        /// has changed since then.
        /// </summary>
        public bool CompareWithOriginalSettings()
        {
            return !(DeviceSettingCompareTo(CurrentDeviceInfo, OriginalDeviceInfo) &&
                    DPISettingCompareTo(CurrentDpiInfo, OriginalDpiInfo) &&
                    MotionDataCompareTo(CurrentMotionData, OriginalMotionData) &&
                    CurrentAngleSnapping == OriginalAngleSnapping);
        }
        /// <summary>
        /// A negative Handle makes the call return false without touching Original. Otherwise
        /// Original is updated before the write, so it holds the new value even if the helper's
        /// write returns false.
        /// </summary>
        public bool SetDeviceInfoToDevice(DeviceInfo deviceInfo)
        {
            if (DataHelper.Handle < 0)
                return false;
            OriginalDeviceInfo = deviceInfo;
            return DataHelper.SetDeviceInfo(deviceInfo, true);
        }
        public bool SetDpiInfoToDevice(DPIData deviceInfo)
        {
            if (DataHelper.Handle < 0)
                return false;
            OriginalDpiInfo = deviceInfo;
            return DataHelper.SetDpiLevelInfo(deviceInfo, true);
        }
        /// <summary>
        /// Unlike the device setters, this one has no Handle check, and applyToSys goes straight to
        /// the helper.
        /// </summary>
        public bool SetMotionDataToSys(MouseMotionData data, bool applyToSys)
        {
            OriginalMotionData = data;
            return DataHelper.SetMotionData(data, applyToSys);
        }
        public bool SetAngleSnappingToDevice(AngleSnappingLv lv, bool applyToHw)
        {
            if (DataHelper.Handle < 0)
                return false;
            OriginalAngleSnapping = lv;
            return DataHelper.SetAngleSnapping(lv, true);
        }
        public bool StoreSettingsToFlash()
        {
            return DataHelper.StoreSettingsToFlash();
        }
        /// <summary>
        /// data is passed by ref to the helper together with this device's DpiIndicatorJsonPath,
        /// and the helper's result is returned unchanged.
        /// </summary>
        public bool LoadPresetDpiIndicatorColorFromJsonFile(ref List<string> data)
        {
            return DataHelper.GetPresetDpiIndicatorColor_FromJSON(ref data, DpiIndicatorJsonPath);
        }
        /// <summary>
        /// Applies an incoming event to the Original motion snapshot only, so Current keeps the
        /// user's edits. Codes other than the two handled are ignored. value must box exactly the
        /// cast type, or InvalidCastException is thrown. The method returns true whenever it does
        /// not throw.
        /// </summary>
        public bool SyncMotionDataFromEvent(uint type, object value)
        {
            switch (type)
            {
                case 0x00000071u:
                    OriginalMotionData.AccelerationValue = (uint)value;
                    break;
                case 0x00000004u:
                    OriginalMotionData.PrecisionPointer = (bool)value;
                    break;
            }
            return true;
        }
        /// <summary>
        /// Checks the indicator flag first, then the supported levels, then the values for LV_01
        /// through LV_08, and stops at the first difference.
        /// </summary>
        private bool DPISettingCompareTo(DPIData source, DPIData target)
        {
            bool result = true;
            result &= (source.DpiIndicatorEnable == target.DpiIndicatorEnable);
            if (result)
            {
                result &= source.DpiSupportLevels == target.DpiSupportLevels;
            }
            if (result)
            {
                for (byte i = (byte)DPILv.LV_01; i <= (byte)DPILv.LV_08; i++)
                {
                    if (source.DpiValueTable.ContainsKey((DPILv)i) && target.DpiValueTable.ContainsKey((DPILv)i))
                    {
                        result &= (source.DpiValueTable[(DPILv)i] ==
                                   target.DpiValueTable[(DPILv)i]);
                    }
                    else
                    {
                        // A level missing from either table counts as a difference, even when both
                        // tables lack it. For example, two tables that hold only LV_01 to LV_04
                        // with equal values still compare unequal once the loop reaches LV_05.
                        result = false;
                        break;
                    }
                    if (!result) break;
                }
            }
            return result;
        }
        /// <summary>
        /// Compares report rate, then resolution, then lift cut-off level, and stops at the first
        /// mismatch.
        /// </summary>
        private bool DeviceSettingCompareTo(DeviceInfo source, DeviceInfo target)
        {
            bool result = true;

            result &= (source._reportRateLevel == target._reportRateLevel);

            if (result)
            {
                result &= (source._resolutionLevel == target._resolutionLevel);
            }
            if (result)
            {
                result &= (source._liftCutOffLevel == target._liftCutOffLevel);
            }
            return result;
        }
        /// <summary>
        /// Both objects are serialized the same way, so equal strings mean every serialized member
        /// matches. Members that Json.NET skips are not compared, and two nulls both become "null"
        /// and count as equal.
        /// </summary>
        private bool MotionDataCompareTo(MouseMotionData source, MouseMotionData target)
        {
            string sourcejson = JsonConvert.SerializeObject(source);
            string targetjson = JsonConvert.SerializeObject(target);
            if (!sourcejson.Equals(targetjson))
            {
                return false;
            }
            return true;
        }
    }
    public class Daffy2SettingControlModel : AccessoryMouseSettingControlModelV3
    {
        public override string GaModuleName => GaConstants.AccessoryMouseDaffy2ModuleName;
        public override AccessoryType Type => AccessoryType.Daffy2;
        public override string DpiIndicatorJsonPath => "IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Daffy2.DpiIndicatorColor.json";
        public override bool SupportLiftOff => true;
        /// <summary>
        /// Looked up in the application resources on every read; the as cast yields null if the
        /// resource is not a DataTemplate.
        /// </summary>
        public override DataTemplate DpiLevelSliderDatatemplate => 
            Application.Current.Resources["DpiSliderMax16K50StepTemplate"] as DataTemplate;
    }
    public class Drake2SettingControlModel : AccessoryMouseSettingControlModelV3
    {
        public override string GaModuleName => GaConstants.Drake2ModuleName;
        public override AccessoryType Type => AccessoryType.Drake2;
        public override string DpiIndicatorJsonPath => "IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Drake2.DpiIndicatorColor.json";
        /// <summary>
        /// Drake2 reports no lift-off support, unlike the other two models here.
        /// </summary>
        public override bool SupportLiftOff => false;
        public override DataTemplate DpiLevelSliderDatatemplate =>
            Application.Current.Resources["DpiSliderMax7_2K100StepTemplate"] as DataTemplate;
    }
    public class JolteonSettingControlModel: AccessoryMouseSettingControlModelV3
    {
        public override string GaModuleName => GaConstants.AccessoryMouseJolteonModuleName;
        public override AccessoryType Type => AccessoryType.Jolteon;
        public override string DpiIndicatorJsonPath => "IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Jolteon.DpiIndicatorColor.json";
        public override bool SupportLiftOff => true;
        public override DataTemplate DpiLevelSliderDatatemplate =>
            Application.Current.Resources["DpiSliderMax16K100StepTemplate"] as DataTemplate;
    }
}

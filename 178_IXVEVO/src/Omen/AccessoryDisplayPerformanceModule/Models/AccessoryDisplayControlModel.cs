/*
 * Reads and writes the accessory display's performance settings through VCP codes on the display
 * that GetConnectedDisplay returns. GetCurrentData reads three codes into a PerformanceData, and
 * SetPerformanceData writes the same three back. ResetToDefault writes a single reset code.
 * GetDefaultData reads the module-mode code and uses it as the key into
 * PerformanceDefaultDataHelper's table. Both read helpers turn any non-uint result into null, and
 * the generic one then treats null as zero before mapping the number onto an enum.
 */
using System;
using IXVEVO.Omen.AccessoryDisplayPerformanceModule.Enums;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using FPSCounterLocation = IXVEVO.Omen.AccessoryDisplayPerformanceModule.Enums.FPSCounterLocation;
using ResponseTime = IXVEVO.Omen.AccessoryDisplayPerformanceModule.Enums.ResponseTime;

namespace IXVEVO.Omen.AccessoryDisplayPerformanceModule.Models
{
    /// <summary>
    /// 属性设置control （重点放在与display交互）
    /// 1.get display 数据（VCP取值）
    /// 2.set display 数据（VCP设值）
    /// </summary>
    public class AccessoryDisplayControlModel : AccessoryMonitorBaseModel, IAccessoryDisplayControlModel
    {
        /// <summary>
        /// VCP opcodes used by this model; each read or write targets one of them.
        /// </summary>
        private const uint VCP_AuxiliaryDisplayModuleMode = 0xDC;
        private const uint VCP_ResponseTime = 0xE3;
        private const uint VCP_FPSCounterEnable = 0xE4;
        private const uint VCP_ResetToDefault = 0xE7;
        private const uint VCP_FPSCounterLocation = 0xEE;

        public AccessoryDisplayControlModel(DisplayProductEnum displayProduct)
            : base(displayProduct)
        {

        }

        /// <summary>
        /// 取当前显示器 各项FPS，显示，响应时间
        /// </summary>
        public PerformanceData GetCurrentData()
        {
            // A failed read maps to value 0, so the location becomes None and the response time
            // becomes Lv01.
            PerformanceData result = new PerformanceData()
            {
                FPSCounterLocation = this.GetVCPValue<FPSCounterLocation>(VCP_FPSCounterLocation),
                ResponseTime = this.GetVCPValue<ResponseTime>(VCP_ResponseTime),
            };
            object fpsCounterEnable = this.GetVCPValue(VCP_FPSCounterEnable);
            // Only a raw value of exactly 1 counts as enabled; null, 0 or 2 all give false.
            result.FPSCounterEnable = fpsCounterEnable == null ? false : (uint)fpsCounterEnable == 0x01;
            return result;
        }

        /// <summary>
        /// 返回各个型号的默认值
        /// </summary>
        public PerformanceData GetDefaultData()
        {
            // The mode read here picks the model's defaults: 1 is the first JSON entry, 2 the
            // second. An unreadable mode takes the first entry's defaults.
            uint displayProductCode = GetVCPValue(VCP_AuxiliaryDisplayModuleMode) as uint? ?? 1;
            // Keys run from 1 to the number of JSON entries, so any other mode makes the
            // dictionary indexer throw KeyNotFoundException.
            return PerformanceDefaultDataHelper.DefaultDataTable[displayProductCode];
        }

        /// <summary>
        /// 设置回默认值
        /// </summary>
        public void ResetToDefault()
        {
            SetVCPValue(VCP_ResetToDefault, 0x01);
        }

        /// <summary>
        /// 将右侧按钮操作结果同步到显示器上
        /// </summary>
        /// <param name="data"></param>
        public void SetPerformanceData(PerformanceData data)
        {
            // Enums are written as their numeric values, e.g. BottomRight as 4 and Lv03 as 2, and
            // the three writes run in this order: enable, location, response time.
            uint temp = 0;
            temp = data.FPSCounterEnable ? (uint)0x01 : (uint)0x00;
            SetVCPValue(VCP_FPSCounterEnable, temp);
            SetVCPValue(VCP_FPSCounterLocation, (uint)data.FPSCounterLocation);
            SetVCPValue(VCP_ResponseTime, (uint)data.ResponseTime);
        }

        private object GetVCPValue(uint code)
        {
            // The as cast turns both null and any non-uint result into null.
            uint? realValue = MonitorVCPConfiguration.GetVCPValue(GetConnectedDisplay(), code) as uint?;
            return realValue;
        }

        private T GetVCPValue<T>(uint code)
        {
            uint realCode = 0;
            object realValue = GetVCPValue(code);
            if (realValue != null)
            {
                realCode = (uint)realValue;
            }
            // Enum.Parse accepts the decimal string, so a raw 3 gives
            // FPSCounterLocation.BottomLeft, and a number with no named member comes back as an
            // unnamed value. T must be an enum type or this throws.
            return (T)Enum.Parse(typeof(T), realCode.ToString());
        }
    }
}

/*
 * Reads and writes the connected display's FPS counter and response time settings through three
 * VCP feature codes. GetCurrentData and SetPerformanceData touch the codes one after another,
 * pausing DelayTime between calls, and convert between raw uint values and PerformanceData. A
 * failed read is logged and treated as zero, so with no display the result is None, false and Lv01
 * rather than an exception.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.TurbulencePerformanceModule.Enums;
using FPSCounterLocation = IXVEVO.Omen.TurbulencePerformanceModule.Enums.FPSCounterLocation;
using ResponseTime = IXVEVO.Omen.TurbulencePerformanceModule.Enums.ResponseTime;

namespace IXVEVO.Omen.TurbulencePerformanceModule.Models
{
    public class TurbulencePerformanceControlModel : AccessoryMonitorBaseModel, ITurbulencePerformanceControlModel
    {
        public TurbulencePerformanceControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }

        public async Task<PerformanceData> GetCurrentData()
        {
            PerformanceData data = new PerformanceData();
            data.FPSCounterLocation = GetVCPValue<FPSCounterLocation>(0xEE);
            await Task.Delay(TurbulencePerformanceConst.DelayTime);
            object fpsCounterEnable = GetVCPValue(0xE4);
            await Task.Delay(TurbulencePerformanceConst.DelayTime);
            // The enable flag is read untyped so that only a successful read of exactly 1 counts
            // as on; a failed read (null) or any other value means off.
            data.FPSCounterEnable = fpsCounterEnable is uint enable && enable == 1;
            data.ResponseTime = GetVCPValue<ResponseTime>(0xE3);
            return data;
        }

        public async void ResetToDefault()
        {
            // Returns before the writes finish, because the method is async void and the task from
            // SetPerformanceData is not handed back to the caller.
            await SetPerformanceData(TurbulencePerformanceHelper.DefaultPerformanceData);
        }

        public async Task SetPerformanceData(PerformanceData data)
        {
            // Writes the enable flag, then the location, then the response time, pausing DelayTime
            // between writes; enum members go out as their numeric values, so BottomRight is sent
            // as 6.
            uint value = 0;
            value = (uint)(data.FPSCounterEnable ? 1 : 0);
            SetVCPValue(0xE4, value);
            await Task.Delay(TurbulencePerformanceConst.DelayTime);

            SetVCPValue(0xEE, (uint)data.FPSCounterLocation);
            await Task.Delay(TurbulencePerformanceConst.DelayTime);

            SetVCPValue(0xE3, (uint)data.ResponseTime);            
        }

        private object GetVCPValue(uint code)
        {
            uint VCPCode = code;
            uint currentValue = 0, maxValue = 0;
            // Starts as a failure status, so a missing display or a thrown exception leaves it
            // non-success and the method returns null.
            NtStatus ntStatus = NtStatus.STATUS_OBJECT_NAME_NOT_FOUND;

            try
            {
                IntPtr? hMonitor = GetConnectedDisplay();
                if (hMonitor.HasValue)
                {
                    ntStatus = MonitorVCPConfiguration.GetVCPFeature(hMonitor.Value, VCPCode, out currentValue, out maxValue);
                }
            }
            catch (Exception ex)
            {
                this.LogError(TurbulencePerformanceConst.ExceptionMessage);
                this.LogError(ex.ToString());
            }

            if (ntStatus != NtStatus.STATUS_SUCCESS)
            {
                // Logs the code, the status and whatever current and maximum values were read
                // before returning null.
                this.LogError(string.Format(TurbulencePerformanceConst.VCPGetMessage, code, ntStatus.ToString(), currentValue, maxValue));
                return null;
            }
            else
            {
                return currentValue;
            }
        }

        private T GetVCPValue<T>(uint code)
        {
            uint result = 0;
            object value = GetVCPValue(code);
            if (value != null) 
                result = (uint)value;
            
            // T must be an enum; the decimal text is parsed, and since Enum.Parse accepts numbers
            // without a named member, a raw 2 read as FPSCounterLocation becomes
            // (FPSCounterLocation)2 while 3 becomes TopRight.
            return (T)Enum.Parse(typeof(T), result.ToString());
        }
    }
}

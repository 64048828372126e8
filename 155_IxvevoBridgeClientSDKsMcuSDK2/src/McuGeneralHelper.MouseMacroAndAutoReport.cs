/*
 * Sends mouse settings, macro data and auto-report registrations to the device chosen by handle
 * index, and reads back surface-calibration and DPI values. Each method looks up the hardware in
 * HardwareCollection, asks its dynamically typed Mgr to build an IoObject command, and runs it
 * through hardware.IO.ExecuteCommand. The getters then call ReadMCUData with a 2000 timeout and
 * pass the raw reply back to an overload of the same Mgr method, which parses it. An unknown
 * handle index skips all I/O and gives false.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using System;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2
{
    public static partial class McuGeneralHelper
    {
        /// <summary>
        /// Item1 is true only when the command was sent and a reply was read; otherwise Item2 is a
        /// freshly constructed SurfaceCalibrationData, not null.
        /// </summary>
        public static async Task<Tuple<bool, SurfaceCalibrationData>> GetMouseSurfaceCalibrationValue(int handleIndex)
        {
            bool ret = false;
            var result = new SurfaceCalibrationData();

            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // Mgr is held as dynamic, so each builder call is bound at runtime to the
                // manager's actual type, and a missing method fails only when it is called.
                dynamic defaultMgr = hardware.Mgr;

                dynamic io = defaultMgr.GetMouseSurfaceCalibrationValue();
                // Reading happens only after a successful send, so a failed send never waits on
                // ReadMCUData.
                if (await hardware.IO.ExecuteCommand((IoObject)io, false, 2000))
                {
                    var data = await hardware.IO.ReadMCUData(2000);
                    if (data != null)
                    {
                        // Passing the reply data binds to the parsing overload rather than the
                        // command builder called above.
                        result = defaultMgr.GetMouseSurfaceCalibrationValue(data);
                        ret = true;
                    }
                }
            }

            return Tuple.Create(ret, result);
        }

        public static async Task<bool> SetMouseDPIData(int handleIndex, DPIData dpiInfo)
        {
            bool ret = false;

            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                dynamic defaultMgr = hardware.Mgr;

                dynamic io = defaultMgr.SetMouseDPIData(dpiInfo);
                ret = await hardware.IO.ExecuteCommand((IoObject)io, true);
            }

            return ret;
        }

        /// <summary>
        /// Unlike the calibration getter, Item2 stays null on any failure, so callers must check
        /// Item1 before using it.
        /// </summary>
        public static async Task<Tuple<bool, DPIData>> GetMouseDPIData(int handleIndex)
        {
            bool ret = false;
            DPIData result = null;

            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                dynamic defaultMgr = hardware.Mgr;

                dynamic io = defaultMgr.GetMouseDPIData();
                if (await hardware.IO.ExecuteCommand((IoObject)io, false, 2000))
                {
                    var data = await hardware.IO.ReadMCUData(2000);
                    if (data != null)
                    {
                        result = defaultMgr.GetMouseDPIData(data);
                        ret = true;
                    }
                }
            }

            return Tuple.Create(ret, result);
        }

        /// <summary>
        /// The level value goes to the manager unchanged; this method only sends the resulting
        /// command and reports whether that succeeded.
        /// </summary>
        public static async Task<bool> SetMouseAngleSnappingLevel(int handleIndex, AngleSnappingLv level)
        {
            bool ret = false;

            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                dynamic defaultMgr = hardware.Mgr;

                dynamic io = defaultMgr.SetMouseAngleSnappingLevel(level);
                ret = await hardware.IO.ExecuteCommand((IoObject)io, true);
            }

            return ret;
        }

        public static async Task<bool> SetMarcoData(int handleIndex, MacrokeyData macroData)
        {
            bool ret = false;

            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                dynamic defaultMgr = hardware.Mgr;

                // Assigning to a static IoObject variable converts the dynamic result here, which
                // lets CommandDelay be set before execution.
                IoObject io = defaultMgr.SetMacroBatchData(macroData);
                io.CommandDelay = 100;//每個command需間隔100ms,否則會有error
                ret = await hardware.IO.ExecuteCommand(io, true);
            }

            return ret;
        }

        /// <summary>
        /// Both true and false build and send a command, so this call can switch the report on or
        /// off.
        /// </summary>
        public static async Task<bool> RegisterWirelessStatusAutoReport(int handleIndex, bool isEnable )
        {
            bool ret = false;

            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                dynamic defaultMgr = hardware.Mgr;

                dynamic io = defaultMgr.RegisterWirelessStatusAutoReport(isEnable);
                ret = await hardware.IO.ExecuteCommand((IoObject)io, true);
            }

            return ret;
        }

        /// <summary>
        /// intervalSecond is passed through without any range check here; any validation rests with
        /// the manager's builder.
        /// </summary>
        public static async Task<bool> RegisterBatteryInfoAutoReport(int handleIndex, int intervalSecond)
        {
            bool ret = false;

            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                dynamic defaultMgr = hardware.Mgr;

                dynamic io = defaultMgr.RegisterBatteryInfoAutoReport(intervalSecond);
                ret = await hardware.IO.ExecuteCommand((IoObject)io, true);
            }

            return ret;
        }
    }
}

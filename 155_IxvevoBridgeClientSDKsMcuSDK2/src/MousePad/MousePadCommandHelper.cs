/*
 * Builds the byte commands sent to the mouse pad's MCU and decodes the replies. Each request
 * builder fills one IoCommand taken from the shared static IOInfo and wraps it alone in an
 * IoObject. In each command, byte 1 holds the command, byte 2 a selector or zone, and byte 4 zero.
 * Byte 3 holds a count that in most builders matches the payload bytes written from byte 5. The
 * same-named overloads that take a byte array decode the device's answer to that request, reading
 * values from byte 4 on. AutoConvertReport instead recognises unsolicited reports by a two-byte
 * marker.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Const;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Data;
using DeviceInfo = Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Data.DeviceInfo;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Provider;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using Ixvevo.Bridge.Logging;
using System;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad
{
    public class MousePadCommandHelper : IMousePadSDKHelper
    {
        /// <summary>
        /// Logging
        /// </summary>
        static OmenEventSource logger = OmenEventSource.Log;

        /// <summary>
        /// Shared by every call on every instance. Each builder takes its IoCommand from it and
        /// writes from byte 1, leaving Raw[0] untouched.
        /// </summary>
        static IO IOInfo = new IO64();

        #region Set

        /// <summary>
        /// Sends SW_ENABLE under the RBM command with the fixed pair 0xa5, 0x5a in bytes 5 and 6.
        /// </summary>
        public IoObject SetSWEnable()
        {
            IoCommand io = IOInfo.GetIoCommand();

            io.Raw[1] = (byte)McuCommand.RBM;
            io.Raw[2] = (byte)McuCommand.SW_ENABLE;
            io.Raw[3] = 0;
            io.Raw[4] = 0;
            io.Raw[5] = 0xa5;
            io.Raw[6] = 0x5a;

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }
        #endregion
        #region Get

        #region DeviceInfo

        /// <summary>
        /// Get deviceID and firmware version and profile number
        /// </summary>
        /// <returns>IoObject</returns>
        public IoObject GetDeviceInfo()
        {
            // Unlike the other queries, this request carries no payload: bytes 3 and 4 are zero
            // and nothing is written from byte 5.
            IoCommand io = IOInfo.GetIoCommand();

            io.Raw[1] = (byte)McuCommand.RBM;
            io.Raw[2] = (byte)McuCommand.DEVICE_INFO;
            io.Raw[3] = 0;
            io.Raw[4] = 0;

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }

        /// <summary>
        /// Decodes the DEVICE_INFO reply: firmware version from bytes 4–7, device ID from 8–9,
        /// profile number from 10 and lighting effects from 11–25. Any exception, such as one from
        /// a null or short array, is swallowed, and the empty DeviceInfo created first is returned
        /// with its fields at their defaults.
        /// </summary>
        public DeviceInfo GetDeviceInfo(byte[] data)
        {
            DeviceInfo result = new DeviceInfo();

            try
            {
                DeviceInfo devInfo = new DeviceInfo
                {
                    _firmwareVer = new byte[] { data[4], data[5], data[6], data[7] },
                    _deviceID = new byte[] { data[8], data[9] },
                    _profileNo = data[10],
                    _lightingEffect = new IndexLightingEffect[15],
                };

                // ConvertAll casts every reply byte to IndexLightingEffect, then 15 entries
                // starting at index 11 are copied. A reply shorter than 26 bytes makes Array.Copy
                // throw, and the catch turns that into the empty result.
                Array.Copy(Array.ConvertAll(data, (byte x) => (IndexLightingEffect)x), 11,
                    devInfo._lightingEffect, 0, devInfo._lightingEffect.Length);

                // Assigned only after every field and the copy succeed, so a failure never returns
                // a half-filled object.
                result = devInfo;
            }
            catch (Exception)
            { }

            return result;
        }
        #endregion

        #region PowerSource
        //<summary>
        /// Get Power Soruce information
        /// </summary>
        /// <returns>IoObect</returns>
        public IoObject GetPowerSource()
        {
            IoCommand io = IOInfo.GetIoCommand();

            io.Raw[1] = (byte)McuCommand.RBM;
            io.Raw[2] = (byte)McuCommand.POWERCONTROL;
            // Byte 3 counts two payload bytes, the fixed 0xa5, 0x5a pair in bytes 5 and 6. The
            // other two-byte queries below use the same framing.
            io.Raw[3] = 0x02;
            io.Raw[4] = 0;
            io.Raw[5] = 0xa5;
            io.Raw[6] = 0x5a;

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }

        /// <summary>
        /// Casts reply byte 4 straight to PowerSource with no range check or try block, so a reply
        /// shorter than five bytes throws IndexOutOfRangeException to the caller.
        /// </summary>
        public PowerSource GetPowerSource(byte[] data)
        {
            return (PowerSource)data[4];
        }

        #endregion

        #region ChargingOff
        /// <summary>
        /// Get poweron/off information
        /// </summary>
        /// <returns>Ioobject</returns>
        public IoObject GetChargingOnOff()
        {
            IoCommand io = IOInfo.GetIoCommand();

            io.Raw[1] = (byte)McuCommand.RBM;
            io.Raw[2] = (byte)McuCommand.Chargingonoff;
            io.Raw[3] = 0x02;
            io.Raw[4] = 0;
            io.Raw[5] = 0xa5;
            io.Raw[6] = 0x5a;

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }

        public ChargingOnOff GetChargingOnOff(byte[] data)
        {
            // Same single-byte decode as GetPowerSource: byte 4 is cast unchecked to
            // ChargingOnOff, and a short reply throws.
            return (ChargingOnOff)data[4];
        }

        /// <summary>
        /// Writes the charging setting through WBM on the same Chargingonoff selector the query
        /// reads. Length 3 covers the 0xa5, 0x5a pair plus the value in byte 7.
        /// </summary>
        public IoObject SetChargingOnOff(ChargingOnOff chargingOnOff)
        {
            IoCommand io = IOInfo.GetIoCommand();

            io.Raw[1] = (byte)McuCommand.WBM;
            io.Raw[2] = (byte)McuCommand.Chargingonoff;
            io.Raw[3] = 0x03;
            io.Raw[4] = 0;
            io.Raw[5] = 0xa5;
            io.Raw[6] = 0x5a;
            io.Raw[7] = (byte)chargingOnOff;

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }
        #endregion

        #region IndicatorState
        /// <summary>
        ///  Get IndicatorState information
        /// </summary>
        /// <returns>Ioobject</returns>
        public IoObject GetIndicatorState()
        {
            IoCommand io = IOInfo.GetIoCommand();

            io.Raw[1] = (byte)McuCommand.RBM;
            io.Raw[2] = (byte)McuCommand.IndicatorState;
            io.Raw[3] = 0x02;
            io.Raw[4] = 0;
            io.Raw[5] = 0xa5;
            io.Raw[6] = 0x5a;

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }

        public IndicatorState GetIndicatorState(byte[] data)
        {
            // Returned with both flags false if the array is null or shorter than six bytes.
            IndicatorState result = new IndicatorState();

            try
            {
                result = new IndicatorState
                {
                    _amberLED = data[4] == 0,
                    _whiteLED = data[5] == 0,
                };
            }
            catch (Exception)
            {
            }
            return result;
        }
        #endregion

        #region ChargingStatus
        /// <summary>
        /// Get Charging Status information
        /// </summary>
        /// <returns> IoObject</returns>
        public IoObject GetChargingStatus()
        {
            IoCommand io = IOInfo.GetIoCommand();

            io.Raw[1] = (byte)McuCommand.RBM;
            io.Raw[2] = (byte)McuCommand.CHARGINGSTATUS;
            io.Raw[3] = 0x02;
            io.Raw[4] = 0;
            io.Raw[5] = 0xa5;
            io.Raw[6] = 0x5a;

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }

        public ChargingStatus GetChargingStatus(byte[] data)
        {
            // Kept when the reply cannot be read, so the result then reports the standby state set
            // by ChargingStatusBase.
            ChargingStatus result = new ChargingStatus();

            try
            {
                result = new ChargingStatus
                {
                    _state = (ChargingState)data[4],
                    _device = (ChargingDevice)data[5],
                };
            }
            catch (Exception)
            { }

            return result;
        }
        #endregion

        #region AutoReportStatus
        /// <summary>
        /// Get Auto Report status information.
        /// </summary>
        /// <returns>IoObject</returns>
        public IoObject GetAutoReportStatus()
        {
            IoCommand io = IOInfo.GetIoCommand();

            io.Raw[1] = (byte)McuCommand.RBM;
            io.Raw[2] = (byte)McuCommand.AUTOREPORT;
            io.Raw[3] = 0x02;
            io.Raw[4] = 0;
            io.Raw[5] = 0xa5;
            io.Raw[6] = 0x5a;

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }

        public AutoReportStatus GetAutoReportStatus(byte[] data)
        {
            // Zero mode and zero speed remain when the reply is null or shorter than six bytes.
            AutoReportStatus result = new AutoReportStatus();

            try
            {
                result = new AutoReportStatus
                {
                    _mode = (AutoReportMode)data[4],
                    _speed = data[5],
                };
            }
            catch (Exception)
            {
            }
            return result;
        }
        #endregion

        #endregion

        #region Commands

        /// <summary>
        /// Unlike the queries, bytes 5 and 6 carry the requested mode and speed instead of the
        /// fixed pair, still counted as a two-byte payload. The command is written through WBM to
        /// the AUTOREPORT selector that GetAutoReportStatus reads.
        /// </summary>
        public IoObject SetAutoReportState(AutoReportMode autoReportState, byte speed)
        {
            IoCommand io = IOInfo.GetIoCommand();

            io.Raw[1] = (byte)McuCommand.WBM;
            io.Raw[2] = (byte)McuCommand.AUTOREPORT;
            io.Raw[3] = 0x02;
            io.Raw[4] = 0;
            io.Raw[5] = (byte)autoReportState;
            io.Raw[6] = speed;

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }

        #endregion

        #region Lighting

        /// <summary>
        /// Reads back the lighting of one zone; same framing as the other queries.
        /// </summary>
        public IoObject GetLightingEffect(byte zone)
        {
            // Puts the ZoneCommand code in byte 1 and the zone in byte 2, where the MCU commands
            // place RBM or WBM and a selector; no payload follows.
            IoCommand io = IOInfo.GetIoCommand();

            io.Raw[1] = (byte)ZoneCommand.ZONE_GET_EFFECT;
            io.Raw[2] = zone;
            io.Raw[3] = 0;
            io.Raw[4] = 0;

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }

        /// <summary>
        /// Lays out 22 payload bytes (0x16) from byte 5 to 26. Effect, show mode, colour count,
        /// speed, brightness and direction fill 5–10 and byte 11 is zero. Five RGB triples fill
        /// 12–26, slot 0 first.
        /// </summary>
        public IoObject SetLightingEffect(LightingSetting data, byte zone)
        {
            IoCommand io = IOInfo.GetIoCommand();

            io.Raw[1] = (byte)ZoneCommand.ZONE_SET_EFFECT;
            io.Raw[2] = zone;
            io.Raw[3] = 0x16;
            io.Raw[4] = 0;
            io.Raw[5] = data.Effect;
            io.Raw[6] = data.ShowMode;
            io.Raw[7] = data.ColorNumber;
            io.Raw[8] = data.LedSpeed;
            io.Raw[9] = data.Brightness;
            io.Raw[10] = data.Direction;
            io.Raw[11] = 0x00;
            io.Raw[12] = data.R0;
            io.Raw[13] = data.G0;
            io.Raw[14] = data.B0;
            io.Raw[15] = data.R1;
            io.Raw[16] = data.G1;
            io.Raw[17] = data.B1;
            io.Raw[18] = data.R2;
            io.Raw[19] = data.G2;
            io.Raw[20] = data.B2;
            io.Raw[21] = data.R3;
            io.Raw[22] = data.G3;
            io.Raw[23] = data.B3;
            io.Raw[24] = data.R4;
            io.Raw[25] = data.G4;
            io.Raw[26] = data.B4;

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }

        public IoObject SetLightingEffect(byte[] data, byte zone)
        {
            // Refuses arrays shorter than the 22-byte payload, logs CommandWrongLength and returns
            // null, so callers must check the result before sending. A null array throws here.
            if (data.Length < 22)
            {
                logger.Write(McuMousePadErrors.ErrorMessages[McuMousePadErrors.CommandWrongLength]);
                return null;
            }

            IoCommand io = IOInfo.GetIoCommand();

            io.Raw[1] = (byte)ZoneCommand.ZONE_SET_EFFECT;
            io.Raw[2] = zone;
            io.Raw[3] = 0x16;
            io.Raw[4] = 0;
            // Copies the whole array, not just 22 bytes, starting at byte 5. A longer array writes
            // past byte 26, and Array.Copy throws if Raw cannot hold it.
            Array.Copy(data, 0, io.Raw, 5, data.Length);

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }

        /// <summary>
        /// Sends STORE_TO_FLASH for the zone in byte 2, framed like the queries but with 0xac, 0x53
        /// as its two payload bytes.
        /// </summary>
        public IoObject StoreLightingToFlash(byte zone)
        {
            IoCommand io = IOInfo.GetIoCommand();

            io.Raw[1] = (byte)McuCommand.STORE_TO_FLASH;
            io.Raw[2] = zone;
            io.Raw[3] = 0x02;
            io.Raw[4] = 0;
            io.Raw[5] = 0xac;
            io.Raw[6] = 0x53;

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }

        /// <summary>
        /// Byte 2 stays zero; instead the zone selects one flag among the 20 payload bytes (0x14)
        /// from byte 5. For example, zone 3 sets Raw[8] to 1, and the other flags stay as
        /// GetIoCommand left them. A zone past the end of Raw throws IndexOutOfRangeException.
        /// </summary>
        public IoObject SyncLighting(byte zone)
        {
            IoCommand io = IOInfo.GetIoCommand();
            io.Raw[1] = (byte)McuCommand.SYNC_LIGHT;
            io.Raw[2] = 0;
            io.Raw[3] = 0x14;
            io.Raw[4] = 0;
            io.Raw[zone + 5] = 1;

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }

        /// <summary>
        /// Both restore commands share the same four payload bytes in 5–8 and differ only in byte
        /// 2: 0x07 here, 0x05 in RestoreAllToDefault.
        /// </summary>
        public IoObject RestoreLightingToDefault()
        {
            IoCommand io = IOInfo.GetIoCommand();
            io.Raw[1] = (byte)McuCommand.RESTORE;
            io.Raw[2] = 0x07;
            io.Raw[3] = 0x04;
            io.Raw[4] = 0;
            io.Raw[5] = 0x94;
            io.Raw[6] = 0x10;
            io.Raw[7] = 0x98;
            io.Raw[8] = 0x27;

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }

        public IoObject RestoreAllToDefault()
        {
            IoCommand io = IOInfo.GetIoCommand();
            io.Raw[1] = (byte)McuCommand.RESTORE;
            io.Raw[2] = 0x05;
            io.Raw[3] = 0x04;
            io.Raw[4] = 0;
            io.Raw[5] = 0x94;
            io.Raw[6] = 0x10;
            io.Raw[7] = 0x98;
            io.Raw[8] = 0x27;

            return new IoObject() { CommandList = new List<IoCommand> { io } };
        }
        #endregion

        /// <summary>
        /// Recognises an unsolicited status report and decodes it into AutoReportData. Only the
        /// first command is inspected. Input that is not an IoObject, has no commands, or lacks the
        /// 0xEC, 0xBD marker in bytes 5 and 6 returns ReportType.None with outputResult null.
        /// </summary>
        public ReportType AutoConvertReport(object inputData, out object outputResult)
        {
            ReportType result = ReportType.None;

            /// Format Parsing
            outputResult = null;

            if (inputData is IoObject)
            {
                var inputObj = inputData as IoObject;

                if (inputObj.CommandList.Count > 0)
                {
                    /// AC adaptor state changed / battery status changed
                    var bytes = inputObj.CommandList[0].Raw;

                    if (bytes[5] == 0xEC && bytes[6] == 0xBD)
                    {
                        result = ReportType.MousePad_AutoReport;

                        AutoReportData autoReportData = new AutoReportData();

                        // Bytes 7–9 follow the marker: charging state, charging device, then power
                        // source, each cast without a range check.
                        autoReportData.ChargingState = (ChargingState)bytes[7];
                        autoReportData.ChargingDevice = (ChargingDevice)bytes[8];
                        autoReportData.PowerSource = (PowerSource)bytes[9];

                        outputResult = autoReportData;
                    }
                }
            }

            return result;
        }
    }
}

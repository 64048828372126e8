/*
 * Runs update-mode and audio operations on a device chosen by index in HardwareCollection. Each
 * operation has the device's Mgr build an IoObject command and sends it through the device's IO.
 * Setters pass true to ExecuteCommand and return only its result. Queries pass false, then read
 * the MCU reply themselves and give the bytes back to Mgr to parse. An unknown index returns
 * false, or a false tuple, without sending anything.
 */
using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2
{
    using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
    using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;
    using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Commands;
    using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStrucutre.Audio;
    using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
    using Ixvevo.Bridge.Logging;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// This SDK provides basic operations
    /// for general-Mcu applications.
    /// </summary>
    public static partial class McuGeneralHelper
    {
        #region Field and property

        /// <summary>
        /// Shared by every part of the partial class McuGeneralHelper, as are the two fields below.
        /// </summary>
        private static OmenEventSource logger = OmenEventSource.Log;

        private static GeneralCommandHelper GeneralCommand = new GeneralCommandHelper();

        /// <summary>
        /// Declared as the base IO type but holds an IO64 instance.
        /// </summary>
        private static Common.DataStructure.IO IOInfo = new Common.DataStructure.IO64();

        #endregion Field and property

        /// <summary>
        /// Enter update mode (DFU or STANDARD update)
        /// </summary>
        /// <returns> true or false</returns>
        /// <param name="handleIndex">hardware index</param>
        /// <param name="updateMode">update mode</param>
        public static async Task<bool> EnterUpdateMode(int handleIndex, UpdateMode updateMode = UpdateMode.STANDARD)
        {
            bool ret = false;

            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            // An unknown index returns false before any command is built.
            if (hardware == null) return ret;

            IoObject enterUpdateCmd = hardware.Mgr.EnterUpdateMode(updateMode);
            // The 2000 value bounds the command itself; the reply read below uses a separate wait.
            if (await hardware.IO.ExecuteCommand(enterUpdateCmd, false, 2000))
            {
                // Waits for the timeout carried by the update command, not the fixed 2000 used by
                // the other queries.
                var bytes = await hardware.IO.ReadMCUData((int)enterUpdateCmd.ReadTimeout);
                // Only a reply that Mgr accepts as confirmation makes the result true; a failed
                // send leaves it false.
                ret = hardware.Mgr.CheckEnterUpdateMode(bytes);
            }
            return ret;
        }


        /// <summary>
        /// Set the audio parameters
        /// </summary>
        /// <param name="handleIndex">hardware index</param>
        /// <param name="data">audio parameters</param>
        public static async Task<bool> SetAudioParameters(int handleIndex, AudioParameterData data)
        {
            // Stays false when the index is unknown, so no command is sent.
            bool success = false;

            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cmd = hardware.Mgr.SetAudioParameters(data);

                // No reply is read here; success is only whether the command executed within the
                // 2000 window.
                success = await hardware.IO.ExecuteCommand(cmd, true, 2000);
            }

            return success;
        }

        /// <summary>
        ///  Get the audio parameters
        /// </summary>
        /// <param name="handleIndex">hardware index</param>
        /// <returns></returns>
        public static async Task<Tuple<bool, AudioParameterData>> GetAudioParameters(int handleIndex)
        {
            bool ret = false;
            // Created up front so the caller always gets a non-null object, even when the flag is
            // false.
            AudioParameterData data = new AudioParameterData();

            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cmd = hardware.Mgr.GetAudioParameters();
                if (await hardware.IO.ExecuteCommand(cmd, false, 2000))
                {
                    var readByte = await hardware.IO.ReadMCUData(2000);
                    // A null read counts as failure, and the tuple pairs false with the
                    // default-constructed data.
                    if (readByte != null)
                    {
                        data = hardware.Mgr.GetAudioParameters(readByte);

                        ret = true;
                    }
                }
            }

            // Callers should check Item1 before trusting Item2, since Item2 is a default instance
            // on any failure.
            return Tuple.Create(ret, data);
        }

        /// <summary>
        /// Set the AudioEQ data
        /// </summary>
        /// <param name="handleIndex">hardware index</param>
        /// <param name="datas">AudioEQ data</param>
        public static async Task<bool> SetDisplayAudioEQ(int handleIndex, List<int> datas)
        {
            bool success = false;

            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // The list is handed to Mgr as given; its length and value ranges are not checked
                // here.
                IoObject cmd = hardware.Mgr.SetDisplayAudioEQ(datas);

                success = await hardware.IO.ExecuteCommand(cmd, true, 2000);
            }

            return success;
        }

        /// <summary>
        ///  Get the audio eq data
        /// </summary>
        /// <param name="handleIndex">hardware index</param>
        /// <param name="bandCount">the count of bands</param>
        /// <returns></returns>
        public static async Task<Tuple<bool, List<int>>> GetDisplayAudioEQ(int handleIndex, int bandCount)
        {
            bool ret = false;
            // An empty list is returned with false when the device is missing, the send fails or
            // nothing is read.
            List<int> datas = new List<int>();

            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cmd = hardware.Mgr.GetDisplayAudioEQ();
                if (await hardware.IO.ExecuteCommand(cmd, false, 2000))
                {
                    var readByte = await hardware.IO.ReadMCUData(2000);
                    if (readByte != null)
                    {
                        // bandCount tells the parser how many values to extract from the reply;
                        // GetAudioEQBandCount can supply it.
                        datas = hardware.Mgr.DisplayAudioEQData(readByte, bandCount);
                        ret = true;
                    }
                }
            }

            return Tuple.Create(ret, datas);
        }


        /// <summary>
        /// Get the AudioEQ band count
        /// </summary>
        /// <param name="handleIndex">hardware index</param>
        /// <returns>count </returns>
        public static async Task<Tuple<bool, int>> GetAudioEQBandCount(int handleIndex)
        {
            int count = 0;
            DeviceInfo deviceInfo = null;
            bool result = false;
            var hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            // Returns (false, 0) when no device has this index.
            if (hardware == null) return Tuple.Create(result, count);

            // Sends the general device-info query and reads the band count from its parsed result.
            IoObject cmd = hardware.Mgr.GetDeviceInfo();
            if (await hardware.IO.ExecuteCommand(cmd, false, 2000))
            {
                var readByte = await hardware.IO.ReadMCUData(2000);
                if (readByte != null)
                {
                    deviceInfo = hardware.Mgr.GetDeviceInfo(readByte);
                    // Only the band-count field of the parsed device info is kept, and the rest is
                    // dropped.
                    count = deviceInfo._eqBandCount;
                    result = true;
                }
            }

            return Tuple.Create(result, count);
        }
    }
}

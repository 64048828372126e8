/*
 * Sends settings and firmware-info requests to a headset microcontroller over HID. Each public
 * method turns a caller's index into a stored handle, puts the command and its parameters into
 * instance fields, then calls ToHIDCommandArray to build a 15-byte report from those fields and
 * WriteHIDAsync to send it. OpenHIDAsync appends devices to a list, and a device's position in
 * that list is the index callers pass back. Parameter fields are only overwritten by their own
 * commands, so values set by one call stay in the fields until another call of the same kind
 * replaces them.
 */
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Commands
{
    internal class MindframeCommandService
    {
        /// <summary>
        /// Becomes byte 0 of every packet and selects which case of ToHIDCommandArray fills the
        /// rest.
        /// </summary>
        protected MindframeCommands mindframeCommand;
        protected HeadSetCoolingModes coolingMode;
        protected MindframeLEDModes ledMode;

        /// <summary>
        /// Every report built here has this length, and it is also the length passed to
        /// WriteMCUData. A colour packet uses 3 header bytes plus four RGB triples: 3 + 12 = 15.
        /// </summary>
        private const uint HeadSetBufferSize = 15;
        /// <summary>
        /// Handle of the device being addressed. GetHIDHandle overwrites it at the start of each
        /// public call, and WriteHIDAsync and GetHIDInputReport read it.
        /// </summary>
        protected int hidHandle;
        
        /// <summary>
        /// Copied into the LEDConfigure packet in BitConverter's byte order, which puts the low
        /// byte first on little-endian machines.
        /// </summary>
        protected ushort colorArraySize;
        protected ushort colorInterval;

        /// <summary>
        /// A device's position in this list is the hidIndex callers use. Entries are replaced,
        /// never removed, so positions stay stable.
        /// </summary>
        protected List<HIDDeviceInfo> listHIDinfo;
        protected BoomMicHIDData boomMIcHIDData;
        private CmediaHWEQMode hwEQMode;

        protected static MindframeCommandService _instance;
        public static MindframeCommandService Instance
        {
            // Created on first access. The constructor is protected, so outside derived types this
            // property is the only way to get an instance.
            get { return _instance ?? (_instance = new MindframeCommandService()); }
        }

        protected MindframeCommandService()
        {
            listHIDinfo = new List<HIDDeviceInfo>();
        }

        /// <summary>
        /// Write HIDCommands
        /// </summary>
        /// <param name="hidIndex"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public async Task<HeadSetErrorCode> SetCommandMindFrameLEDStartStopAsync(int hidIndex, MindframeCommands cmd)
        {
            // A value of 0 or less means no usable device. This covers the -1 from GetHIDHandle
            // for a bad index and the -1 stored in a closed slot.
            hidHandle = GetHIDHandle(hidIndex);
            if (hidHandle <= 0)
              return HeadSetErrorCode.HID_OpenHandleError;

            // The caller's command is used as given. For a command with no case in
            // ToHIDCommandArray, only byte 0 is set and the other 14 bytes are zero.
            mindframeCommand = cmd;
            if (!await WriteHIDAsync(ToHIDCommandArray()))
                return HeadSetErrorCode.HID_WriteError;

            return HeadSetErrorCode.HID_WriteSuccess;
        }

        public async Task<HeadSetErrorCode> SetCommandMindFrameCoolingAsync(int hidIndex, HeadSetCoolingModes _coolingMode)
        {
            hidHandle = GetHIDHandle(hidIndex);
            if (hidHandle <= 0)
                return HeadSetErrorCode.HID_OpenHandleError;

            mindframeCommand = MindframeCommands.Cooling;
            coolingMode = _coolingMode;
            if (!await WriteHIDAsync(ToHIDCommandArray()))
                return HeadSetErrorCode.HID_WriteError;

            return HeadSetErrorCode.HID_WriteSuccess;
        }

        public async Task<HeadSetErrorCode> SetCommandMindframeLEDConfigureAsync(int hidIndex, MindframeLEDModes _ledMode, ushort arySize = 1, ushort interVal = 0)
        {
            hidHandle = GetHIDHandle(hidIndex);
            if (hidHandle <= 0)
                return HeadSetErrorCode.HID_OpenHandleError;

            mindframeCommand = MindframeCommands.LEDConfigure;
            ledMode = _ledMode;
            colorArraySize = arySize;
            // The interval is stored even for Off and LookupTable, but ToHIDCommandArray leaves it
            // out of the packet for those two modes.
            colorInterval = interVal;

            if (!await WriteHIDAsync(ToHIDCommandArray()))
                return HeadSetErrorCode.HID_WriteError;

            return HeadSetErrorCode.HID_WriteSuccess;
        }

        /// <summary>
        /// Control BoomMIc Settings
        /// </summary>
        /// <param name="hidIndex"></param>
        /// <param name="configData"></param>
        /// <returns></returns>
        public async Task<HeadSetErrorCode> SetHeadsetBoomMicAsync(int hidIndex, BoomMicHIDData configData)
        {
            hidHandle = GetHIDHandle(hidIndex);
            if (hidHandle <= 0)
                return HeadSetErrorCode.HID_OpenHandleError;

            mindframeCommand = MindframeCommands.BoomMicControl;
            // Each flag set to true becomes a 1 in bytes 1 to 3. A false flag leaves its byte at
            // 0.
            boomMIcHIDData = configData;

            if (!await WriteHIDAsync(ToHIDCommandArray()))
                return HeadSetErrorCode.HID_WriteError;

            return HeadSetErrorCode.HID_WriteSuccess;
        }

        /// <summary>
        /// Set Headset to PowerOn Default
        /// </summary>
        /// <param name="hidIndex"></param>
        /// <returns></returns>
        public async Task<HeadSetErrorCode> SetHeadsetToPowerOnDefaultAsync(int hidIndex)
        {
            hidHandle = GetHIDHandle(hidIndex);
            if (hidHandle <= 0)
                return HeadSetErrorCode.HID_OpenHandleError;

            mindframeCommand = MindframeCommands.ResetToPowerOn;
            if (!await WriteHIDAsync(ToHIDCommandArray()))
                return HeadSetErrorCode.HID_WriteError;

            return HeadSetErrorCode.HID_WriteSuccess;
        }

        /// <summary>
        /// Get Headset FWInfo
        /// </summary>
        /// <param name="hidIndex"></param>
        /// <param name="fwInfoCommand"></param>
        /// <returns></returns>
        public async Task<HIDReturnData> GetHeadsetFWInfo(int hidIndex, MindframeCommands fwInfoCommand)
        {
            // Starting with the open-handle error lets the early return below need no extra
            // assignment.
            HIDReturnData returnData = new HIDReturnData {ReturnCode = HeadSetErrorCode.HID_OpenHandleError};

            hidHandle = GetHIDHandle(hidIndex);
            if (hidHandle <= 0)
                return returnData;

            mindframeCommand = fwInfoCommand;
            if (!await WriteHIDAsync(ToHIDCommandArray()))
            {
                returnData.ReturnCode = HeadSetErrorCode.HID_WriteError;
                return returnData;
            }

            //Read input report (report number at buffer[0])
            byte[] inputBuffer = new byte[16];
            inputBuffer[0] = 1;//preserve the report number
            // GetHIDInputReport returns null instead of a task when HIDHelper throws while
            // starting the read. The task is checked before awaiting so null is never awaited.
            var fwDataTask = GetHIDInputReport(inputBuffer);
            var fwData = fwDataTask == null ? null : await fwDataTask;
            if (fwData == null)
            {
                returnData.ReturnCode = HeadSetErrorCode.HID_ReadNull;
                return returnData;
            }

            // A successful read is reported with the write-success code. ReturnValue holds the
            // bytes HIDHelper returned.
            returnData.ReturnCode = HeadSetErrorCode.HID_WriteSuccess;
            returnData.ReturnValue = fwData;
            return returnData;
        }

        /// <summary>
        /// Set HWEQMode
        /// </summary>
        /// <param name="hidIndex"></param>
        /// <param name="modeValue"></param>
        /// <returns></returns>
        public async Task<HeadSetErrorCode> SetHWEQModeAsync(int hidIndex, int modeValue)
        {
            hidHandle = GetHIDHandle(hidIndex);
            if (hidHandle <= 0)
                return HeadSetErrorCode.HID_OpenHandleError;

            mindframeCommand = MindframeCommands.SwitchEQMode;
            // The int is cast with no range check, and ToHIDCommandArray later narrows it to a
            // byte, so only its low 8 bits reach the device. For example, 257 is sent as 1.
            hwEQMode = (CmediaHWEQMode)modeValue;
            if (!await WriteHIDAsync(ToHIDCommandArray()))
                return HeadSetErrorCode.HID_WriteError;

            return HeadSetErrorCode.HID_WriteSuccess;
        }

        public async Task<HeadSetErrorCode> SetCommandMindframeLEDColorsAsync(int hidIndex, List<HeadSetRGBColor> listColors)
        {
            hidHandle = GetHIDHandle(hidIndex);
            if (hidHandle <= 0)
                return HeadSetErrorCode.HID_OpenHandleError;

            mindframeCommand = MindframeCommands.LEDColorArray;
            // SetColorArray sends the colours as several packets and returns false at the first
            // failed write.
            if (!await SetColorArray(listColors))
                return HeadSetErrorCode.HID_WriteError;

            return HeadSetErrorCode.HID_WriteSuccess;
        }

        /// <summary>
        /// Enter Update Mode
        /// </summary>
        /// <param name="hidIndex"></param>
        /// <returns></returns>
        public async Task<HeadSetErrorCode> EnterUpdateModeAsync(int hidIndex)
        {
            hidHandle = GetHIDHandle(hidIndex);
            if (hidHandle <= 0)
                return HeadSetErrorCode.HID_OpenHandleError;

            mindframeCommand = MindframeCommands.UpdateMode;
            if (!await WriteHIDAsync(ToHIDCommandArray()))
                return HeadSetErrorCode.HID_WriteError;

            return HeadSetErrorCode.HID_WriteSuccess;
        }

        /// <summary>
        /// Open HID Device with Specific VID/PID
        /// Return Value is hidIndex, and this index can be used for 
        /// Each API connection!
        /// </summary>
        /// <param name="mindframePID"></param>
        /// <param name="mindframeVID"></param>
        /// <param name="compareString"></param>
        /// <returns></returns>
        public async Task<int> OpenHIDAsync(int mindframePID, int mindframeVID, string compareString)
        {
            //Check for double conn
            var docIndex = listHIDinfo.FindIndex((x) => x.PID == mindframePID && x.VID == mindframeVID && x.CompareString == compareString);
            // A request for a device already in the list, matched by PID, VID and compare string,
            // returns the existing index without opening the device again.
            if (docIndex != -1)
            {
                return docIndex;
            }

            // Populate the HIDDeviceInfo with the handle returned by HIDHelper.OpenDeviceAsync
            var hidDevice = new HIDDeviceInfo{PID = mindframePID, VID = mindframeVID, CompareString = compareString};

            // Any exception from opening is turned into the -1 failure value, so callers only ever
            // see an index or -1.
            try
            {
                hidDevice.HIDHandle = await HIDHelper.OpenDeviceAsync(mindframePID, mindframeVID, compareString);
            }
            catch (Exception e)
            {
                string err = e.Message;
                hidDevice.HIDHandle = -1;
            }

            //Error happened, just error it
            if (hidDevice.HIDHandle == -1)
            {
                // Only -1 is rejected here. A stored handle of 0 or any other negative value is
                // still refused later by every method that checks the handle from GetHIDHandle.
                return -1;
            }

            //Save this data to mindframeDevice list
            listHIDinfo.Add(hidDevice);

            //Increase the count and return handle for process
            return listHIDinfo.Count - 1;
        }

        /// <summary>
        /// Close HID Connection
        /// </summary>
        /// <param name="hidIndex"></param>
        /// <returns></returns>
        public async Task CloseHIDAsync(int hidIndex)
        {
            // An invalid index, or a slot that is already closed, returns without calling
            // HIDHelper.
            hidHandle = GetHIDHandle(hidIndex);
            if (hidHandle <= 0)
                return;

            await HIDHelper.CloseDeviceAsync(hidHandle);

            //Empty its slot in the list, so the indices of other devices stay the same.
            //List will clear the previous set data when we want to reboot the device again.
            if (hidIndex < listHIDinfo.Count)
                listHIDinfo[hidIndex] = new HIDDeviceInfo { HIDHandle = -1 };
        }

        /// <summary>
        /// Sends to the device in the hidHandle field. Any exception becomes false, which the
        /// public methods report as HID_WriteError.
        /// </summary>
        protected async Task<bool> WriteHIDAsync(byte[] setData)
        {
            try
            {
                return await HIDHelper.WriteMCUData(hidHandle, setData, (int)HeadSetBufferSize);
            }
            catch (Exception e)
            {
                string err = e.Message;
                return false;
            }
        }

        /// <summary>
        /// This method is not async, so only exceptions thrown while the read is being started are
        /// caught here. A fault inside the returned task shows up at the caller's await.
        /// </summary>
        protected Task<byte[]> GetHIDInputReport(byte[] inputBuffer)
        {
            try
            {
                return HIDHelper.GetHIDInputReport(hidHandle, inputBuffer);
            }
            catch (Exception e)
            {
                string err = e.Message;
                return null;
            }
        }

        /// <summary>
        /// Convert HIDCommand to Byte Array
        /// </summary>
        /// <param name="arrayOffset"></param>
        /// <param name="listColors"></param>
        /// <returns></returns>
        protected virtual byte[] ToHIDCommandArray(ushort arrayOffset = 0, List<HeadSetRGBColor> listColors = null)
        {
            byte[] bytes = null;
            // A new zeroed buffer is built on each call, so any byte a case does not set goes out
            // as 0.
            byte[] data = new byte[HeadSetBufferSize];
            data[0] = (byte)mindframeCommand;
            switch (mindframeCommand)
            {
                case MindframeCommands.UpdateMode:
                    //Update Command
                    data[1] = 0xd7;
                    break;
                case MindframeCommands.LEDConfigure:
                    data[1] = (byte)ledMode;

                    //Byte size == 2
                    bytes = BitConverter.GetBytes(colorArraySize);
                    data[2] = bytes[0];
                    data[3] = bytes[1];

                    // For Off and LookupTable, bytes 4 and 5 stay zero.
                    if (ledMode != MindframeLEDModes.Off && ledMode != MindframeLEDModes.LookupTable)
                    {
                        bytes = BitConverter.GetBytes(colorInterval);
                        data[4] = bytes[0];
                        data[5] = bytes[1];
                    }
                    break;
                // listColors must not be null for this command, because the loop below enumerates
                // it.
                case MindframeCommands.LEDColorArray:
                    //Byte size == 2
                    bytes = BitConverter.GetBytes(arrayOffset);
                    //Offset
                    data[1] = bytes[0];
                    data[2] = bytes[1];
                    // Colours start at byte 3 and take three bytes each (R, G, B). After four
                    // colours interval reaches 3 + 12 = 15, the loop stops, and any further
                    // colours in the list are ignored.
                    var interval = 3;
                    //4 color = 12 bytes size

                    foreach (HeadSetRGBColor t in listColors)
                    {
                        data[interval] = t.R;
                        data[++interval] = t.G;
                        data[++interval] = t.B;
                        interval++;
                        if (interval >= HeadSetBufferSize)
                        {
                            break;
                        }
                    }
                    break;
                case MindframeCommands.Cooling:
                    data[1] = (byte)coolingMode;
                    break;
                case MindframeCommands.BoomMicControl:
                    {
                        // Any flag that is false leaves its byte at 0 from the fresh buffer.
                        if (boomMIcHIDData.MicLEDONOFF)
                            data[1] = 1;

                        if (boomMIcHIDData.MicBeepSoundONOFF)
                            data[2] = 1;

                        if (boomMIcHIDData.MicMuteONOFF)
                            data[3] = 1;
                        break;
                    }
                case MindframeCommands.ResetToPowerOn:
                    {
                        data[1] = 0xff;
                        break;
                    }
                case MindframeCommands.SwitchEQMode:
                    {
                        data[1] = (byte)hwEQMode;
                        break;
                    }
            }

            return data;
        }

        /// <summary>
        /// Works on a copy, so removing colours from the front does not change the caller's list.
        /// For example, with 10 colours, packetCount is 2 and the packets go at offsets 0 and 4,
        /// then the 2 left over go at offset 8. With an empty list nothing is sent and the result
        /// is true.
        /// </summary>
        private async Task<bool> SetColorArray(List<HeadSetRGBColor> listColors)
        {
            //Send colorSets!
            //These are processed in 4 colors per packet!

            List<HeadSetRGBColor> originalList = new List<HeadSetRGBColor>();
            originalList.AddRange(listColors);

            // Integer division counts only full four-colour packets. Any leftover colours are
            // handled after the loop.
            var packetCount = originalList.Count / 4;

            bool blnSend = false;

            List<HeadSetRGBColor> newList = new List<HeadSetRGBColor>();
            for (int i = 0; i < packetCount; i++)
            {
                newList.AddRange(originalList.GetRange(0, 4));
                // Removing the sent colours keeps GetRange(0, 4) pointing at the next unsent
                // group.
                originalList.RemoveRange(0, 4);

                // The offset is i * 4 because each earlier packet carried exactly four colours.
                blnSend = await WriteHIDAsync(ToHIDCommandArray((ushort)(i * 4), newList));
                if (!blnSend)
                {
                    return blnSend;
                }
                else
                {
                    //Clear after set
                    newList.Clear();
                }
            }

            //check remain colors
            if (originalList.Count % 4 != 0)
            {
                newList.AddRange(originalList);
                blnSend = await WriteHIDAsync(ToHIDCommandArray((ushort)(packetCount * 4), newList));
                if (!blnSend)
                {
                    return blnSend;
                }
                else
                {
                    //Clear after set
                    newList.Clear();
                }
            }

            // Reached only when every packet was written, including the case where there were no
            // packets.
            blnSend = true;
            return blnSend;
        }

        /// <summary>
        /// Returns -1 for an empty list or an out-of-range index. Otherwise it returns the stored
        /// handle and also writes it into the hidHandle field used by the write and read helpers.
        /// </summary>
        private int GetHIDHandle(int hidIndex)
        {
            var handle = -1;
            //hidIndex must exist in the list!
            if (listHIDinfo.Count == 0 || hidIndex < 0 || hidIndex >= listHIDinfo.Count)
                return handle;

            return hidHandle = listHIDinfo[hidIndex].HIDHandle;
        }
    }
}

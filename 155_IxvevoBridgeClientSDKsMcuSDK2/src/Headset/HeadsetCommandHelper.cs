/*
 * Builds raw 15-byte headset command packets and returns them wrapped in an IoObject. Each public
 * method fills a HeadsetCommandStruct with the command and only the fields that command uses, then
 * calls GetHeadsetCommandData. That method puts the command code in byte 0 and encodes the
 * command's parameters after it, leaving unused bytes 0. The LED color array command takes its own
 * path: the color list is split into groups of four, and each group gets its own packet.
 */
using System;
using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Structures;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset
{
    /// <summary>
    /// Generate Headset all I/O commands raw data list.
    /// </summary>
    internal class HeadsetCommandHelper : IHeadsetCommandHelper
    {
        private IO IOInfo = new IO16();


        #region

        /// <summary>
        /// Produces exactly one packet for every command except LEDColorArray, which may produce
        /// several. Commands with no case here, including LEDStart, LEDStop and any passed through
        /// GetHeadsetFWInfo, carry only the command byte.
        /// </summary>
        private IoObject GetHeadsetCommandData(HeadsetCommandStruct commandStruct)
        {
            IoObject headsetIoObject = new IoObject() { CommandList = new List<IoCommand>() };
            int commandOffset = 0x0000;
            byte[] bytes;

            var ioData = new IoCommand { Raw = new byte[15] };
            ioData.Raw[commandOffset] = (byte)commandStruct.HeadsetCommands;
            switch (commandStruct.HeadsetCommands)
            {
                case MindframeCommands.UpdateMode:
                    {
                        ioData.Raw[commandOffset + 1] = 0xD7; //[D7] Enter update mode
                        break;
                    }
                case MindframeCommands.LEDConfigure:
                    {
                        ioData.Raw[commandOffset + 1] = (byte)commandStruct.LEDMode;
                        // BitConverter uses host byte order. On a little-endian host, bytes[0] is
                        // the low byte of the array size.
                        bytes = BitConverter.GetBytes(commandStruct.ArraySize);
                        ioData.Raw[commandOffset + 2] = bytes[0];
                        ioData.Raw[commandOffset + 3] = bytes[1];
                        // Off and LookupTable leave bytes 4–5 at 0. Every other mode also sends
                        // the time interval.
                        if (commandStruct.LEDMode != MindframeLEDModes.Off && commandStruct.LEDMode != MindframeLEDModes.LookupTable)
                        {
                            bytes = BitConverter.GetBytes(commandStruct.TimeInterval);
                            ioData.Raw[commandOffset + 4] = bytes[0];
                            ioData.Raw[commandOffset + 5] = bytes[1];
                        }
                        break;
                    }
                case MindframeCommands.Cooling:
                    {
                        ioData.Raw[commandOffset + 1] = (byte)commandStruct.CoolingMode;
                        break;
                    }
                case MindframeCommands.BoomMicControl:
                    {
                        // Each true flag writes 0x01 into its own byte. False flags leave the 0
                        // from the new array.
                        if (commandStruct.BoomMicSettings.MicLEDONOFF)
                        {
                            ioData.Raw[commandOffset + 1] = 0x01;
                        }
                        if (commandStruct.BoomMicSettings.MicBeepSoundONOFF)
                        {
                            ioData.Raw[commandOffset + 2] = 0x01;
                        }
                        if (commandStruct.BoomMicSettings.MicMuteONOFF)
                        {
                            ioData.Raw[commandOffset + 3] = 0x01;
                        }
                        break;
                    }
                case MindframeCommands.ResetToPowerOn:
                    {
                        ioData.Raw[commandOffset + 1] = 0xFF;
                        break;
                    }
                case MindframeCommands.SwitchEQMode:
                    {
                        // The int mode is cast to byte, so only its low 8 bits are sent. For
                        // example, 258 becomes 2.
                        ioData.Raw[commandOffset + 1] = (byte)commandStruct.HWEQMode;
                        break;
                    }
                case MindframeCommands.LEDColorArray:
                    {
                        // Returns directly, so the single packet built above is discarded for this
                        // command.
                        return GetLEDColorArrayCommandList(commandStruct.RGBColorList);
                    }
                case MindframeCommands.LEDStart:
                    {
                        break;
                    }
                case MindframeCommands.LEDStop:
                    {
                        break;
                    }
            }

            headsetIoObject.CommandList.Add(ioData);

            return headsetIoObject;
        }
        #endregion

        /// <summary>
        /// Splits the colors into groups of four, one packet each, with a final packet for any
        /// leftover. The array offset counts colors, not bytes. For example, 10 colors give packets
        /// at offsets 0 and 4 with four colors each, then one at offset 8 with the remaining two.
        /// </summary>
        private IoObject GetLEDColorArrayCommandList(List<LightingSetting> rGBColorList)
        {
            IoObject headsetIoObject = new IoObject();
            List<LightingSetting> totalList = new List<LightingSetting>();
            totalList.AddRange(rGBColorList);
            int zone = totalList.Count / 4;
            List<LightingSetting> handleZoneList = new List<LightingSetting>();
            for (int i = 0; i < zone; i++)
            {
                handleZoneList.AddRange(totalList.GetRange(0, 4));
                totalList.RemoveRange(0, 4);
                headsetIoObject.CommandList.Add(GetLEDColorArrayCommand((ushort)(i * 4), handleZoneList));
                handleZoneList.Clear();
            }
            // Once every full group is removed, 0 to 3 colors remain, so this adds a packet only
            // when 1 to 3 are left.
            if (totalList.Count % 4 != 0)
            {
                handleZoneList.AddRange(totalList);
                headsetIoObject.CommandList.Add(GetLEDColorArrayCommand((ushort)(zone * 4), handleZoneList));
                handleZoneList.Clear();
            }
            return headsetIoObject;
        }

        private IoCommand GetLEDColorArrayCommand(ushort arrayOffset, List<LightingSetting> newList)
        {
            int commandOffset = 0;
            IoCommand ledCommand = new IoCommand { Raw = new byte[15] };
            // Byte 0 is fixed at 0x04 here rather than taken from the command enum.
            ledCommand.Raw[commandOffset] = 0x04; //[0xSC]: reportId

            byte[] offset = BitConverter.GetBytes(arrayOffset);
            ledCommand.Raw[commandOffset + 1] = offset[0]; //[0xNNLL]: array offset(low byte)
            ledCommand.Raw[commandOffset + 2] = offset[1];//[0xNNHH]: array offset(high byte)
            // Colors start at byte 3 and take three bytes each, R then G then B. Four colors fill
            // bytes 3 to 14.
            int index = commandOffset + 3;
            foreach (var item in newList)
            {
                ledCommand.Raw[index] = item.R0;
                ledCommand.Raw[++index] = item.G0;
                ledCommand.Raw[++index] = item.B0;
                index++;
                // After the fourth color, index reaches 15, the array length. The loop stops
                // there, so extra colors in the list are ignored.
                if (index >= 15)
                {
                    break;
                }
            }

            return ledCommand;
        }


        public IoObject SetHeadsetToPowerOnDefault()
        {
            return GetHeadsetCommandData(new HeadsetCommandStruct { HeadsetCommands = MindframeCommands.ResetToPowerOn });
        }

        public IoObject GetHeadsetFWInfo(MindframeCommands headsetCommand)
        {
            return GetHeadsetCommandData(new HeadsetCommandStruct { HeadsetCommands = headsetCommand });
        }

        public IoObject SetHWEQMode(int modeValue)
        {
            return GetHeadsetCommandData(new HeadsetCommandStruct { HeadsetCommands = MindframeCommands.SwitchEQMode, HWEQMode = modeValue });
        }

        public IoObject SetCommandMindFrameCooling(HeadSetCoolingModes coolingMode)
        {
            return GetHeadsetCommandData(new HeadsetCommandStruct { HeadsetCommands = MindframeCommands.Cooling, CoolingMode = coolingMode });
        }

        public IoObject SetHeadsetBoomMic(BoomMicHIDData configData)
        {
            return GetHeadsetCommandData(new HeadsetCommandStruct { HeadsetCommands = MindframeCommands.BoomMicControl, BoomMicSettings = configData });
        }

        public IoObject SetCommandMindFrameLEDStartStop(MindframeCommands headsetCommand)
        {
            return GetHeadsetCommandData(new HeadsetCommandStruct { HeadsetCommands = headsetCommand });
        }

        /// <summary>
        /// The defaults give an array size of 1 and an interval of 0. The interval is encoded only
        /// for modes other than Off and LookupTable.
        /// </summary>
        public IoObject SetCommandMindframeLEDConfigure(MindframeLEDModes _ledMode, ushort arySize = 1, ushort interVal = 0)
        {
            return GetHeadsetCommandData(new HeadsetCommandStruct() { HeadsetCommands = MindframeCommands.LEDConfigure, LEDMode = _ledMode, ArraySize = arySize, TimeInterval = interVal });
        }

        public IoObject SetCommandMindframeLEDColors(List<LightingSetting> rgbColorList)
        {
            return GetHeadsetCommandData(new HeadsetCommandStruct() { HeadsetCommands = MindframeCommands.LEDColorArray, RGBColorList = rgbColorList });

        }

        public IoObject EnterUpdateMode()
        {
            return GetHeadsetCommandData(new HeadsetCommandStruct { HeadsetCommands = MindframeCommands.UpdateMode });
        }
    }
}

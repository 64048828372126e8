/*
 * Turns a MacrokeyData into the ordered IoCMD list that writes a macro to the MCU, and builds the
 * commands that read one back. A write gets the length command from SetMacroLengthCMD, followed by
 * the serialized bytes split into 60-byte command 0x02 chunks. A read uses a 0x82 length request,
 * decodes the length from bytes 4 and 5 of the reply, then builds 0x82 chunk requests sized the
 * same way. Data chunks address the macro at type plus 0x40, and mouse types subtract 128.
 */
using System;
using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Enums;
using Ixvevo.Bridge.Logging;
using Constants = Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Const.Constants;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Macro
{
    public partial class MacroCommandHelper:BasicIO_64
    {
        #region Define.
        static OmenEventSource logger = OmenEventSource.Log;

        #endregion
        public MacroCommandHelper()
        {
            
        }

        /// <summary>
        /// Returns null when the serialized bytes exceed 2503. data must serialize to a non-null
        /// array. For mouse macros this call changes data.NumberOfLoop on the caller's object: it
        /// becomes 0 for an empty collection, and otherwise each call lowers it by one.
        /// </summary>
        public static List<IoCMD> GetMacroBatchCMD(MacrokeyData data)
        {
            var byteArray = data.ToByteArrayForMCU();
            int dataLength = byteArray.Length;
            if (dataLength> Constants.MAX_DATA_LIMIT)
            {
                logger.Info("MelrodexMacroHelper:: macro data length is more than maximum length : 2503");
                return null;

            }
            if (data.Type.IsMouseMarco())
            {
                if (data.KeyCollection.Count == 0)
                {
                    // dataLength stays 3 here, because an empty collection already serialized to
                    // the 3-byte header.
                    byteArray = new byte[3];
                    data.NumberOfLoop = 0;
                }
                else
                {
                    data.NumberOfLoop--;
                }
                
            }

            List<IoCMD> result = new List<IoCMD>();
            SetMacroLengthCMD(data, ref result, dataLength);
            SetMacroCMD(data, ref result, byteArray);
           
            return result;
        }

        /// <summary>
        /// Writes one command per 60-byte chunk, plus a final command with no data and zero length
        /// bytes when the length is an exact multiple of 60. The length bytes form (chunk index
        /// &lt;&lt; 6) | chunk size. Example: 130 bytes give BLength_low values 0x3C, 0x7C and
        /// 0x8A. At index 4 the byte cast leaves 0 in the top bits of BLength_low, and BLength_high
        /// carries 1.
        /// </summary>
        private static void SetMacroCMD(MacrokeyData data, ref List<IoCMD> result, byte[] actionDataBytes)
        {
            var dataLength = actionDataBytes.Length;
            // Convert.ToByte throws OverflowException if the index falls outside 0 to 255.
            byte indexVal = Convert.ToByte(((byte)data.Type + Constants.MACRO_DATA_OFFSET));
            if (data.Type.IsMouseMarco())
            {
                indexVal = Convert.ToByte(((byte)(data.Type + Constants.MACRO_DATA_OFFSET)) - 128);   // mouse macros.
            }
            var loopCount = dataLength / Constants.MAX_DATA_LEN_FOR_WRITE;
            var remainder = dataLength % Constants.MAX_DATA_LEN_FOR_WRITE;
            byte BLength_low = 0;
            byte BLength_high = 0;
            for (int i = 0; i <= loopCount; i++)
            {
                IoCMD cmd = new IoCMD();
                cmd.IoCommand.Command = Constants.MACROKEY_SET_DATA_COMMAND;
                cmd.IoCommand.Index = indexVal;
                if (i == loopCount)                                                                                                   
                {
                    if (remainder == 0)
                    {
                        BLength_low = 0;
                        BLength_high = 0;
                    }
                    else
                    {
                        BLength_low = (byte)remainder;
                        BLength_low |= (byte)(i << 6);
                        BLength_high = Convert.ToByte(i >> 2);
                    }
                            
                }
                else
                {
                    BLength_low = Convert.ToByte(Constants.MAX_DATA_LEN_FOR_WRITE);
                    BLength_low |= (byte)(i << 6);
                    BLength_high = Convert.ToByte(i >> 2);
                }

                cmd.IoCommand.BLength_low = BLength_low;
                cmd.IoCommand.BLength_high = BLength_high;

                unsafe
                {
                    // Copies at most 60 bytes starting at 60 * i. The empty final chunk copies
                    // nothing, because its offset equals the array length.
                    fixed (byte* infoBytes = cmd.IoCommand.InfoBytes)
                    {
                        int offset = Constants.MAX_DATA_LEN_FOR_WRITE*i;
                        for(int k = offset; k < actionDataBytes.Length; k++)
                        {
                            int index = k - offset;
                            if (index >= Constants.MAX_DATA_LEN_FOR_WRITE)
                            {
                                break;
                            }
                            infoBytes[index] = actionDataBytes[k];
                        }
                    }
                }
                result.Add(cmd);
            }
        }

        /// <summary>
        /// Uses the raw type byte with no 0x40 offset, with mouse types shifted down by 128.
        /// </summary>
        public static IoCMD GetMacroLengthCMD(MacroKeyType type)
        {
            byte indexVal = Convert.ToByte(type);
            if (type.IsMouseMarco())
            {
                indexVal = Convert.ToByte(((byte)(type - 128)));   // mouse macros.
            }

            IoCMD cmd = new IoCMD();
            cmd.IoCommand.Command = Constants.MACROKEY_GET_DATA_COMMAND;
            cmd.IoCommand.Index = indexVal;
            cmd.IoCommand.BLength_low = Convert.ToByte(Constants.MACROKEY_COMMAND_HEADER_LENGTH);
            return cmd;
        }

        /// <summary>
        /// Reads the length little-endian from bytes 4 and 5, the positions
        /// CreateSetDataLengthArray fills, so data needs at least six bytes. Example: 0xC4 and 0x09
        /// give 2500.
        /// </summary>
        public static int GetMacroLengthResult(byte[] data)
        {
            byte PacktLenHB = data[5];//PacktHB
            byte PacktLenLB = data[4];//PacktLB
            int PacktLenVAL = (int)(PacktLenHB << 8) + (int)PacktLenLB;
            return PacktLenVAL;
        }

        /// <summary>
        /// Builds read commands that mirror the write chunk layout. A new cmd instance is added
        /// on every pass, so each entry keeps its own field values.
        /// </summary>
        public static void GetMacroCMD(MacroKeyType type, int toalLength, ref List<IoCMD> result)
        {
            byte indexVal = Convert.ToByte(((byte)type + Constants.MACRO_DATA_OFFSET));
            if (type.IsMouseMarco())
            {
                indexVal = Convert.ToByte(((byte)(type + Constants.MACRO_DATA_OFFSET)) - 128);    // mouse macros.
            }

            // toalLength / 60 full chunks plus one final chunk, which has zero length bytes when
            // toalLength is a multiple of 60.
            int loopCount = toalLength / Constants.MAX_DATA_LEN_FOR_WRITE;
            int remainder = toalLength % Constants.MAX_DATA_LEN_FOR_WRITE;
            byte BLength_low = 0;
            byte BLength_high = 0;
            // An exception in the loop, such as a null result list, is logged and swallowed;
            // result keeps the commands added before it.
            try
            {
                for (int i = 0; i <= loopCount; i++)
                {
                    IoCMD cmd = new IoCMD();
                    cmd.IoCommand.Command = Constants.MACROKEY_GET_DATA_COMMAND;
                    cmd.IoCommand.Index = indexVal;
                    if (i == loopCount)
                    {                                                                                                              
                        if (remainder == 0)
                        {
                            cmd.IoCommand.BLength_low = 0;
                            cmd.IoCommand.BLength_high = 0;
                        }
                        else
                        {
                            cmd.IoCommand.BLength_low = Convert.ToByte(((int)remainder | (int)(i << 6))% 256);
                            cmd.IoCommand.BLength_high = Convert.ToByte(BLength_high | i >> 2);
                        }
                            
                    }
                    else
                    {
                        BLength_low = Convert.ToByte(Constants.MAX_DATA_LEN_FOR_WRITE);
                        BLength_low |= (byte)(i << 6);
                        BLength_high = Convert.ToByte(i >> 2);
                        cmd.IoCommand.BLength_low = BLength_low;
                        cmd.IoCommand.BLength_high = BLength_high;
                    }

                    result.Add(cmd);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }
        }
       
    }
}

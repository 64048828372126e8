/*
 * Serializes a MacrokeyData into the byte stream the MCU stores for one macro, and builds the
 * 64-byte packet carrying its length and loop count. ToByteArrayForMCU writes a 3-byte header,
 * then calls KeyCollectionToBytesForMCU. That method walks the KeyInfo list once, keeps a running
 * frame of held modifiers, held key codes and a 16-bit delay, and appends a copy of the frame
 * after every KeyDown or KeyUp. Delays never form frames of their own; they join the preceding
 * event's frame, or the next one when no key event directly precedes them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Enums;
using Constants = Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Const.Constants;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Data
{
    public static class MacrokeyDataExtension
    {

        #region dll import
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern uint MapVirtualKey(uint uCode, uint uMapType);
        private const UInt32 MAPVK_VSC_TO_VK_EX = 0x03;//Translates a scan code to a virtual-key code.
     
        #endregion

        #region Other Extension
        /// <summary>
        /// True for the eight mouse types. The serializers and command builders then shift the type
        /// down by 128 to form the index byte instead of using the keyboard rule.
        /// </summary>
        public static bool IsMouseMarco(this MacroKeyType type)
        {
            if (type == MacroKeyType.MDPI || type == MacroKeyType.MLeft || type == MacroKeyType.MRight
               || type == MacroKeyType.MS1 || type == MacroKeyType.MS2 || type == MacroKeyType.MWheel
               || type == MacroKeyType.MWheelDown || type == MacroKeyType.MWheelUP)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// P1 to P5 give 0x10 to 0x14 and Fn_P1 to Fn_P5 give 0x15 to 0x19. Every other type gives
        /// null, so callers must check for a value.
        /// </summary>
        public static byte? ToLauchKeyCode(this MacroKeyType type)
        {
            switch (type)
            {
                case MacroKeyType.P1:
                    return 0x10;
                case MacroKeyType.P2:
                    return 0x11;
                case MacroKeyType.P3:
                    return 0x12;
                case MacroKeyType.P4:
                    return 0x13;
                case MacroKeyType.P5:
                    return 0x14;
                case MacroKeyType.Fn_P1:
                    return 0x15;
                case MacroKeyType.Fn_P2:
                    return 0x16;
                case MacroKeyType.Fn_P3:
                    return 0x17;
                case MacroKeyType.Fn_P4:
                    return 0x18;
                case MacroKeyType.Fn_P5:
                    return 0x19;
                default:
                    break;
            }

            return null;
        }

        #endregion

        #region function
        /// <summary>
        /// Returns null when data is null, Type is None or KeyCollection is null. Otherwise it
        /// returns [type byte, 2, count] followed by the event frames. Example: [Down A, Delay 50,
        /// Up A] yields count 2 and two frames, because the delay joins the first frame.
        /// </summary>
        public static byte[] ToByteArrayForMCU(this MacrokeyData data)
        {
            byte[] result = null;
             

            if (data == null || data.Type == MacroKeyType.None || data.KeyCollection == null)
            {
                return result;
            }


            // Keyboard types are stored one below their enum value. Convert.ToByte throws
            // OverflowException if the result falls outside 0 to 255.
            byte keyType = Convert.ToByte(data.Type - 1);//-1: minus 1 for KEY_TYPE.

            if (data.Type.IsMouseMarco())
            {
                keyType = Convert.ToByte(data.Type - 128);   // mouse macros.
            }

            // Byte 2 starts as the raw entry count, so Convert.ToByte throws for more than 255
            // entries, even when many of them are delays.
            List<byte> resultBytesList = new List<byte>() {
                keyType,
                2,
                Convert.ToByte(data.KeyCollection.Count)
            };

            if (data.KeyCollection.Count > 0)
            {
                List<byte> actionBytes = null;
                uint EventCount = KeyCollectionToBytesForMCU(data.KeyCollection, out actionBytes);
                // If no frame is produced, for example with a list holding only delays, nothing is
                // appended and byte 2 keeps the raw entry count rather than 0.
                if (EventCount > 0)
                {
                    resultBytesList.AddRange(actionBytes);
                    resultBytesList[2] = Convert.ToByte(EventCount);
                }
            }

            result = resultBytesList.ToArray();

            return result;
        }


        /// <summary>
        /// Writes one frame per KeyDown or KeyUp, laid out as [0x70 plus frame length, modifier
        /// bits, key codes..., delay LSB, delay MSB], and returns the number of frames. One frame
        /// list is edited in place from event to event, so each frame is a snapshot of every key
        /// still held. Example: with A held, a KeyDown of B inserts B at index 2, giving six bytes
        /// and header 0x76.
        /// </summary>
        public static uint KeyCollectionToBytesForMCU(List<KeyInfo> keyCollection, out List<byte> outputByteData)
        {
            uint eventCount = 0x00;
            outputByteData = new List<byte>();

            // The running frame starts at four bytes and gains key slots at index 2, so the newest
            // key comes first and the two delay bytes stay last.
            List<byte> eachEventByteData = new List<byte>();
            uint modifykeyByte = 0x00;
            uint MCUCode = 0x00;
            uint modifyBitMask = 0x00;
            // Delays that no key event directly precedes also build up here and are added to the
            // next frame.
            uint delayTime = 0x00;


            eachEventByteData.Clear();
            //phase 1, default value
            eachEventByteData.Add(Convert.ToByte(0x70));                //set header
            eachEventByteData.Add(Convert.ToByte(0x00));                //modify byte, initial value 0 
            eachEventByteData.Add(Convert.ToByte(0x00));                //delayTime LSB
            eachEventByteData.Add(Convert.ToByte(0x00));                //delayTime MSB
            for (int i = 0; i < keyCollection.Count; i++)
            {
                var info = keyCollection[i];
                switch (info.Type)
                {
                    case KeyInfoType.KeyDown:
                        {
                            MCUCode = KeyToUSBHelper.ExchangeScanCodeToUSBKeyboard(info.ScanCode);
                            modifykeyByte = KeyToUSBHelper.ToMakeModifykeyBytes(info);
                            if (modifykeyByte != 0x00)
                            {
                                modifyBitMask |= modifykeyByte;

                                eachEventByteData[1] |= (byte)modifyBitMask;//set bit masks,shift count is required byte only have 8 bits.

                                // The first modifier inserts a 0 placeholder slot, so a frame
                                // holding only modifiers still has five bytes.
                                if (eachEventByteData.Count == 4)//4 byte is default format
                                {
                                    eachEventByteData.Insert(2, Convert.ToByte(0x00));
                                }
                            }
                            else
                            {
                                bool hasTheSamekey = false;
                                // Key slots are indices 2 to Count-3. A code already present is
                                // not added twice, yet a repeated KeyDown still writes a frame.
                                for (int keyCodeIndex = 2; keyCodeIndex < eachEventByteData.Count - 2; keyCodeIndex++)
                                {
                                    if (eachEventByteData[keyCodeIndex] == MCUCode)
                                    {
                                        hasTheSamekey = true;
                                    }
                                }
                                if (!hasTheSamekey)
                                {
                                    // Fills the 0 placeholder left by a modifier press or a
                                    // released last key instead of adding a second slot.
                                    if (eachEventByteData.Count == 5 && eachEventByteData[2] == 0x00)
                                    {
                                        eachEventByteData[2] = Convert.ToByte(MCUCode);
                                    }
                                    else
                                    {
                                        eachEventByteData.Insert(2, Convert.ToByte(MCUCode));
                                    }
                                }
                            }


                            // Consumes every DelayTime entry right after this event and advances i
                            // past them, so the outer loop skips them. Example: delays of 100 and
                            // 200 sum to 300, written as 0x2C then 0x01.
                            for (int plusDelayTimeIndex = i + 1; plusDelayTimeIndex < keyCollection.Count; plusDelayTimeIndex++)
                            {
                                if (keyCollection[plusDelayTimeIndex].Type!= KeyInfoType.DelayTime)
                                {
                                    break;
                                }
                                else
                                {
                                    delayTime += (uint)keyCollection[plusDelayTimeIndex].DelayTime;
                                    i += 1;
                                }
                            }

                            // Only the low 16 bits of the delay fit in the frame; a sum of 65536
                            // or more keeps only those bits.
                            eachEventByteData[eachEventByteData.Count - 2] = (byte)(delayTime & 0x000000FF);
                            eachEventByteData[eachEventByteData.Count - 1] = (byte)((delayTime & 0x0000FF00) >> 8);



                            //update byte lenth
                            uint afterSetLengthBits = 0x70;
                            // The low nibble holds the frame length, so a five-byte frame gets
                            // header 0x75. A length of 16 or more, which means 12 or more key
                            // slots, keeps only its low 4 bits.
                            afterSetLengthBits += (uint)(eachEventByteData.Count & 0x0F);//add the length in the low 4 bits

                            eachEventByteData[0] = (byte)afterSetLengthBits;
                            eachEventByteData[1] = (byte)modifyBitMask;

                            // AddRange copies the byte values, so later edits to the frame leave
                            // frames already written unchanged.
                            outputByteData.AddRange(eachEventByteData);
                            eventCount++;
                            delayTime = 0;
                        }
                        break;
                    case KeyInfoType.KeyUp:
                        {
                            MCUCode = KeyToUSBHelper.ExchangeScanCodeToUSBKeyboard(info.ScanCode);
                            modifykeyByte = KeyToUSBHelper.ToMakeModifykeyBytes(info);
                            if (modifykeyByte != 0x00)
                            {
                                // XOR clears the bit set by the matching KeyDown; a KeyUp with no
                                // earlier KeyDown for that modifier sets the bit instead. The
                                // placeholder slot stays, so the frame never returns to four
                                // bytes.
                                modifyBitMask ^= modifykeyByte;

                                eachEventByteData[1] = (byte)modifyBitMask;

                            }
                            else
                            {
                                bool hasTheSamekey = false;
                                int theIndex = 0;
                                // A code that is not in the frame leaves the frame unchanged.
                                for (int keyCodeIndex = 2; keyCodeIndex < eachEventByteData.Count - 2; keyCodeIndex++)
                                {
                                    if (eachEventByteData[keyCodeIndex] == MCUCode)
                                    {
                                        hasTheSamekey = true;

                                        theIndex = keyCodeIndex;
                                    }
                                }
                                if (hasTheSamekey)
                                {
                                    
                                    // The last held key is zeroed rather than removed, which keeps
                                    // the five-byte shape. With more keys held, the slot is
                                    // removed and the frame shrinks by one byte.
                                    if (eachEventByteData.Count == 5)
                                    {
                                        eachEventByteData[2] = Convert.ToByte(0x00);
                                    }
                                    else if(eachEventByteData.Count > 5)
                                    {
                                        eachEventByteData.RemoveAt(theIndex);
                                    }
                                }
                            }


                            for (int plusDelayTimeIndex = i + 1; plusDelayTimeIndex < keyCollection.Count; plusDelayTimeIndex++)
                            {
                                if (keyCollection[plusDelayTimeIndex].Type != KeyInfoType.DelayTime)
                                {
                                    break;
                                }
                                else
                                {
                                    delayTime += (uint)keyCollection[plusDelayTimeIndex].DelayTime;
                                    i += 1;
                                }
                            }

                            eachEventByteData[eachEventByteData.Count - 2] = (byte)(delayTime & 0x000000FF);
                            eachEventByteData[eachEventByteData.Count - 1] = (byte)((delayTime & 0x0000FF00) >> 8);
                            eachEventByteData[0] = Convert.ToByte(0x70);



                            //update byte lenth
                            uint afterSetLengthBits = 0x70;
                            afterSetLengthBits += (uint)(eachEventByteData.Count & 0x0F);//add the length in the low 4 bits

                            eachEventByteData[0] = (byte)afterSetLengthBits;
                            eachEventByteData[1] = (byte)modifyBitMask;
                            outputByteData.AddRange(eachEventByteData);
                            eventCount++;
                            delayTime = 0;
                        }
                        break;
                    // Reached only for delays that no key event directly precedes, such as leading
                    // delays. They carry into the next frame and are lost if no key event follows.
                    case KeyInfoType.DelayTime:
                        {
                            delayTime += (uint)info.DelayTime;
                        }
                        break;
                    default:
                        break;
                }

              

            }

            return eventCount;
        }
        #endregion


        #region internal method
        /// <summary>
        /// Fills a 64-byte packet in this order: 0x02, the type byte, 0x04, 0x00, dataLength
        /// little-endian in bytes 4 and 5, loop count little-endian in bytes 6 and 7, then zeros.
        /// It returns false with a null array only for None, and data must not be null. Example:
        /// dataLength 300 with NumberOfLoop 1500 gives 0x2C, 0x01, 0xE7, 0x03.
        /// </summary>
        internal static bool CreateSetDataLengthArray(this MacrokeyData data, int dataLength, out byte[] dataLengthByteArray)
        {
            bool result = false;
            dataLengthByteArray = null;


            if (data.Type == MacroKeyType.None)
            {
                return result;
            }

            dataLengthByteArray = new byte[Constants.MCU_DATA_SIZE];
            dataLengthByteArray[0] = Convert.ToByte(Constants.MACROKEY_SET_DATA_COMMAND);
            // Keyboard types go in unchanged here, unlike the minus-one byte from
            // ToByteArrayForMCU.
            dataLengthByteArray[1] = Convert.ToByte(data.Type);
            if (data.Type.IsMouseMarco())
            {
                dataLengthByteArray[1] = Convert.ToByte(data.Type - 128);   // mouse macros.
            }

            dataLengthByteArray[2] = 0x04;
            dataLengthByteArray[3] = 0x00;

            int packetLowVAL = dataLength % 256;
            int packetHighVAL = dataLength / 256;
            dataLengthByteArray[4] = (byte)packetLowVAL;
            dataLengthByteArray[5] = (byte)packetHighVAL;

            // The loop count is clamped to 0 to 999, the values of MIN_LOOP_TIMES and
            // MAX_LOOP_TIMES, and is forced to 0 when the data is empty.
            int loopVAL = data.NumberOfLoop;
            if (loopVAL < 0)
                loopVAL = 0;
            if (loopVAL > 999)
                loopVAL = 999;
            if (dataLength == 0)
                loopVAL = 0;

            dataLengthByteArray[6] = (byte)(loopVAL % 256); // Loop time LSB
            dataLengthByteArray[7] = (byte)(loopVAL / 256); // Loop time MSB

            result = true;
            return result;
        }
        #endregion
    }
}

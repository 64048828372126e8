/*
 * Converts a recorded macro, a list of key, mouse and delay entries, into the byte stream the MCU
 * stores. ToByteArrayForMCU writes a three-byte header (type byte, the constant 2, action count)
 * and appends the records built by KeyCollectionToBytesForMCU. That method walks the entries once,
 * keeping one keyboard record and one mouse record as running state. Each key or mouse event
 * updates that state, absorbs the delay entries that follow it, and appends a copy of the whole
 * record, so each record describes everything held at that moment.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Const;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data
{
    public static class MacrokeyDataExtension
    {
        #region private variable

        /// <summary>
        /// Map type for the Win32 MapVirtualKey call that translates a scan code to a virtual-key
        /// code, telling left and right keys apart.
        /// </summary>
        private const uint MAPVK_VSC_TO_VK_EX = 0x3;

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall, ThrowOnUnmappableChar = false)]
        private static extern uint MapVirtualKey(uint uCode, uint uMapType);
        #endregion private variable

        #region public method

        /// <summary>
        /// True for the thirteen mouse macro types listed. The byte builders subtract
        /// MOUSETYPE_ENUM_OFFSET from exactly these types.
        /// </summary>
        public static bool IsMouseMarco(this MacroKeyType type)
        {
            if (type == MacroKeyType.MDPI
                || type == MacroKeyType.MLeft
                || type == MacroKeyType.MRight
                || type == MacroKeyType.MS1
                || type == MacroKeyType.MS2
                || type == MacroKeyType.MWheel
                || type == MacroKeyType.MWheelDown
                || type == MacroKeyType.MWheelUP
                || type == MacroKeyType.MS3
                || type == MacroKeyType.MS4
                || type == MacroKeyType.MTiltL
                || type == MacroKeyType.MTiltR
                || type == MacroKeyType.MDPIDN)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps P1–P5 to 0x10–0x14 and Fn_P1–Fn_P5 to 0x15–0x19. Any other type returns null,
        /// meaning it has no launch code.
        /// </summary>
        public static byte? ToLauchKeyCode(this MacroKeyType type)
        {
            byte? ret = null;
            switch (type)
            {
                case MacroKeyType.P1:
                    ret = 0x10;
                    break;
                case MacroKeyType.P2:
                    ret = 0x11;
                    break;
                case MacroKeyType.P3:
                    ret = 0x12;
                    break;
                case MacroKeyType.P4:
                    ret = 0x13;
                    break;
                case MacroKeyType.P5:
                    ret = 0x14;
                    break;
                case MacroKeyType.Fn_P1:
                    ret = 0x15;
                    break;
                case MacroKeyType.Fn_P2:
                    ret = 0x16;
                    break;
                case MacroKeyType.Fn_P3:
                    ret = 0x17;
                    break;
                case MacroKeyType.Fn_P4:
                    ret = 0x18;
                    break;
                case MacroKeyType.Fn_P5:
                    ret = 0x19;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 將客戶端錄製的Macrokey data 轉換給MCU烙入
        /// \MOT have launch 超過 4 事件 → (0xXX)+(MacroType)(action 数量)+[Action x n]
        /// \MOT without launch 超過 8 事件 → (MacroType)+(action 数量)+[Action x n]
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static Byte[] ToByteArrayForMCU(this MacrokeyData data)
        {
            List<Byte> ret = new List<byte>();
            // Returns null rather than an empty array when there is nothing to write. An empty but
            // non-null KeyCollection still yields the three-byte header.
            if (data == null || data.Type == MacroKeyType.None || data.KeyCollection == null)
            {
                return null;
            }
           
            // The first byte is the macro type, with mouse types dropping the 0x80 offset, so a
            // type value of 0x85 would be written as 0x05. Convert.ToByte throws OverflowException
            // for a value above 255.
            ret.Add(data.Type.IsMouseMarco() ? Convert.ToByte((byte)((byte)data.Type - Constants.MOUSETYPE_ENUM_OFFSET)) : Convert.ToByte(data.Type));
            // action numbers
            ret.Add(2);
            // Placeholder count: the raw number of entries, delays included. Convert.ToByte throws
            // if it exceeds 255.
            ret.Add(Convert.ToByte(data.KeyCollection.Count));
            if (data.KeyCollection.Count > 0)
            {
                List<Byte> outputByte;
                // Cnt is the number of records produced. Delay entries are folded into those
                // records and are not counted.
                uint Cnt = KeyCollectionToBytesForMCU(data.KeyCollection, out outputByte);
                if (Cnt > 0)
                {
                    ret.AddRange(outputByte);
                    // The placeholder is replaced by the record count only when at least one
                    // record was produced.
                    ret[2] = Convert.ToByte(Cnt);
                }
            }
            return ret.ToArray();
        }

        /// <summary>
        /// 分析 keyboard collection 小工具
        /// </summary>
        /// <param name="keyCollection"></param>
        /// <param name="outputByteData"></param>
        /// <returns></returns>
        public static UInt32 KeyCollectionToBytesForMCU(List<KeyInfo> keyCollection, out List<Byte> outputByteData)
        {
            // Cnt counts the records appended to outputByteData and is returned. It equals the
            // number of key and mouse events converted.
            UInt32 Cnt = 0;
            outputByteData = new List<byte>();
            //d21b011d4e c0|2b <- 分別是兩組資料  Modefier key 3rd byte
            //000000000000 c0|3c <- 分別是兩組資料   4th byte
            List<Byte> keyBoard = new List<Byte> { 0x70, 0x00, 0x00, 0x00 };
            //0020000006 <- keyboard type
            //000600 <- 6 bytes data for modify key 2nd byte
            List<Byte> mouse = new List<Byte> { 0x20, 0x00, 0x00, 0x00, 0x00 };
            // Delay waiting to go into the next record. For [Delay 10, KeyDown A, Delay 20], A's
            // record gets 10 + 20 = 30.
            UInt32 CurrentDelayTime = 0;

            UInt32 modifyKeyBytes = 0;
            // modifyKeyInt32 and mouseDataInt32 hold the modifier and button bits currently
            // pressed and persist across events. modifyKeyBytes and mouseData hold only the
            // current event's bits.
            UInt32 modifyKeyInt32 = 0;
            UInt32 KeyCode = 0;
            UInt32 mouseData = 0;
            UInt32 mouseDataInt32 = 0;
            //init data
            keyBoard.Clear();
            // After the first key event the keyboard record is: type, modifier byte, one or more
            // key codes, then delay low and high byte. It starts at four bytes and becomes five on
            // the first KeyDown.
            keyBoard.Add(0x70); //type
            keyBoard.Add(0x00); //modify key and flag
            keyBoard.Add(0x00); //keycode 0
            keyBoard.Add(0x00); //RemainSize for macro key action (b7 ~ 6) and action byte counts (b5 ~ b0) + delay time low byte
            mouse.Clear();
            // The mouse record keeps five bytes. Bytes 1 and 2 receive the low and high byte of
            // the held button bits, and the delay always goes into bytes 3 and 4.
            mouse.Add(0x20); //type
            mouse.Add(0x00); //mouse data low byte
            mouse.Add(0x00); //wheel
            mouse.Add(0x00); //RemainSize for macro key action (b7 ~ 6) and action byte counts (b5 ~ b0) + delay time low byte
            mouse.Add(0x00); //delay time high byte
            // The cases also advance i when they absorb trailing delay entries, so the loop never
            // visits those entries again.
            for (int i = 0; i < keyCollection.Count; i++)
            {
                KeyInfo k = keyCollection[i];
                // Entry types without a case are skipped and produce no record.
                switch (k.Type)
                {
                    case KeyInfoType.KeyDown:
                        KeyCode = KeyToUSBHelper.ExchangeVirtualKeyCodeToUSBKeyboard(k);
                        modifyKeyBytes = KeyToUSBHelper.ToMakeModifykeyBytes(k);
                        // A nonzero modifier result marks a modifier key, whose bits go into the
                        // modifier byte instead of a key slot.
                        if (modifyKeyBytes != 0)
                        {
                            modifyKeyInt32 |= modifyKeyBytes;
                            keyBoard[1] |= (byte)modifyKeyInt32;

                            // On the first key event the record has only four bytes. Inserting an
                            // empty key slot gives the five-byte shape [type, mod, 0, delayLo,
                            // delayHi].
                            if (keyBoard.Count == 4)
                            {
                                keyBoard.Insert(2, 0x00);
                            }
                        }
                        else
                        {
                            bool exist = false;
                            // Searches the key slots, indices 2 up to Count-3, so a key that is
                            // already held is not added twice.
                            for (int index = 2; index < keyBoard.Count - 2; index++)
                            {
                                if (keyBoard[index] == KeyCode)
                                {
                                    exist = true;
                                }
                            }
                            if (exist == false)
                            {
                                // Reuses the single empty slot left by a modifier or a released
                                // key. Otherwise the new code is inserted at index 2, so the
                                // newest key comes first and the record grows by one byte.
                                if (keyBoard.Count == 5 && keyBoard[2] == 0)
                                {
                                    keyBoard[2] = (byte)KeyCode;
                                }
                                else
                                {
                                    keyBoard.Insert(2, (byte)KeyCode);
                                }
                            }
                        }

                        //assume the remain collection keys are all the Delay key type
                        for (int j = i + 1; j < keyCollection.Count; j++)
                        {
                            // Stops at the first entry that is not a delay. Each absorbed delay
                            // adds to CurrentDelayTime and advances i past itself.
                            if (keyCollection[j].Type != KeyInfoType.DelayTime)
                            {
                                break;
                            }
                            {
                                CurrentDelayTime += (UInt32)keyCollection[j].DelayTime;
                                //jump the delay key of CURRENT action collection key;
                                i++;
                            }
                        }
                        // The delay is stored little-endian in the last two bytes, keeping only
                        // its low 16 bits. For example, 300 becomes 0x2C, 0x01, and 70000 becomes
                        // 0x70, 0x11.
                        keyBoard[keyBoard.Count - 2] = (byte)((CurrentDelayTime) & 0xff);
                        keyBoard[keyBoard.Count - 1] = (byte)((CurrentDelayTime & 0xff00) >> 8);
                        UInt32 tmpWord = 0;
                        tmpWord = 0x70;
                        // The low nibble of the type byte carries the record length: five bytes
                        // give 0x75 and six give 0x76. A length of 16 or more wraps because of the
                        // mask.
                        tmpWord += (UInt32)(keyBoard.Count & 0x0f); // if b6 = 1 mean this is last can be accept data iin this block data (will be in next block)
                        keyBoard[0] = (Byte)tmpWord;
                        // Rewrites the modifier byte from the whole held set.
                        keyBoard[1] = (Byte)modifyKeyInt32;
                        // Appends a copy of the current record. The list keeps its contents, so
                        // later events build on what is still held.
                        outputByteData.AddRange(keyBoard);
                        Cnt++;
                        // Reset so the next record starts with no delay of its own.
                        CurrentDelayTime = 0;
                        break;
                    case KeyInfoType.KeyUp:
                        KeyCode = KeyToUSBHelper.ExchangeVirtualKeyCodeToUSBKeyboard(k);
                        modifyKeyBytes = KeyToUSBHelper.ToMakeModifykeyBytes(k);
                        if (modifyKeyBytes != 0)
                        {
                            // XOR clears the released modifier's bits when an earlier KeyDown set
                            // them.
                            modifyKeyInt32 ^= modifyKeyBytes;
                            keyBoard[1] = (byte)modifyKeyInt32;
                        }
                        else
                        {
                            bool exist = false;
                            int existIndex = 0;
                            // Finds the slot of the released key among indices 2 to Count-3. A
                            // code that is not found leaves the key slots unchanged.
                            for (int index = 2; index < keyBoard.Count - 2; index++)
                            {
                                if (keyBoard[index] == KeyCode)
                                {
                                    exist = true;
                                    existIndex = index;
                                }
                            }
                            if (exist == true)
                            {
                                // With one key slot, the record keeps its five-byte shape and the
                                // slot becomes 0, ready for the next KeyDown. With more slots, the
                                // byte is removed and the record shrinks by one.
                                if (keyBoard.Count == 5)
                                {
                                    keyBoard[2] = 0x00;
                                }
                                else if (keyBoard.Count > 5)
                                {
                                    keyBoard.RemoveAt(existIndex);
                                }
                            }
                        }
                        //assume the remain collection keys are all the Delay key type
                        for (int j = i + 1; j < keyCollection.Count; j++)
                        {
                            if (keyCollection[j].Type != KeyInfoType.DelayTime)
                            {
                                break;
                            }
                            {
                                CurrentDelayTime += (UInt32)keyCollection[j].DelayTime;
                                //jump the delay key of CURRENT action collection key;
                                i++;
                            }
                        }
                        keyBoard[keyBoard.Count - 2] = (byte)((CurrentDelayTime) & 0xff);
                        keyBoard[keyBoard.Count - 1] = (byte)((CurrentDelayTime & 0xff00) >> 8);

                        //update 1st data for action Type and length
                        keyBoard[0] = 0x70;
                        // Same length encoding as for KeyDown, using the length after any removal.
                        tmpWord = 0x70;
                        tmpWord += (UInt32)(keyBoard.Count & 0x0f); // if b6 = 1 mean this is last can be accept data iin this block data (will be in next block)
                        keyBoard[0] = (Byte)tmpWord;
                        keyBoard[1] = (Byte)modifyKeyInt32;
                        outputByteData.AddRange(keyBoard);
                        Cnt++;
                        CurrentDelayTime = 0;
                        break;
                    // Only delays that no earlier event absorbed reach this case, such as those at
                    // the start of the list. Their sum carries into the next record.
                    case KeyInfoType.DelayTime:
                        CurrentDelayTime += (UInt32)k.DelayTime;
                        break;
                    case KeyInfoType.MouseDown:
                        mouseData = KeyToUSBHelper.ToMakeMouseDataBytes(k);
                        // Button bits are kept across events, so holding two buttons gives a
                        // record with both bits set.
                        mouseDataInt32 |= mouseData;
                        mouse[1] |= (byte)(mouseDataInt32 & 0xFF);
                        // The second mouse byte is ORed here. MouseUp rewrites bytes 1 and 2
                        // from the held state.
                        mouse[2] |= (byte)((mouseDataInt32 >> 8) & 0xFF);
                        //assume the remain collection keys are all the Delay key type
                        for (int j = i + 1; j < keyCollection.Count; j++)
                        {
                            if (keyCollection[j].Type != KeyInfoType.DelayTime)
                            {
                                break;
                            }
                            {
                                CurrentDelayTime += (UInt32)keyCollection[j].DelayTime;
                                //jump the delay key of CURRENT action collection key;
                                i++;
                            }
                        }
                        mouse[mouse.Count - 2] = (byte)((CurrentDelayTime) & 0xff);
                        mouse[mouse.Count - 1] = (byte)((CurrentDelayTime & 0xff00) >> 8);
                        // The mouse record never changes size, so its type byte is always 0x20 | 5
                        // = 0x25.
                        tmpWord = 0x20;
                        tmpWord |= (UInt32)(mouse.Count & 0x0f);
                        mouse[0] = (Byte)tmpWord;
                        outputByteData.AddRange(mouse);
                        Cnt++;
                        CurrentDelayTime = 0;
                        break;
                    case KeyInfoType.MouseUp:
                        mouseData = KeyToUSBHelper.ToMakeMouseDataBytes(k);
                        // XOR removes the released button's bits set by the matching MouseDown,
                        // and bytes 1 and 2 are rewritten from what is still held.
                        mouseDataInt32 ^= mouseData;
                        mouse[1] = (byte)(mouseDataInt32 & 0xFF);
                        mouse[2] = (byte)((mouseDataInt32 >> 8) & 0xFF);
                        //assume the remain collection keys are all the Delay key type
                        for (int j = i + 1; j < keyCollection.Count; j++)
                        {
                            if (keyCollection[j].Type != KeyInfoType.DelayTime)
                            {
                                break;
                            }
                            {
                                CurrentDelayTime += (UInt32)keyCollection[j].DelayTime;
                                //jump the delay key of CURRENT action collection key;
                                i++;
                            }
                        }
                        mouse[mouse.Count - 2] = (byte)((CurrentDelayTime) & 0xff);
                        mouse[mouse.Count - 1] = (byte)((CurrentDelayTime & 0xff00) >> 8);
                        tmpWord = 0x20;
                        tmpWord |= (UInt32)(mouse.Count & 0x0f);
                        mouse[0] = (Byte)tmpWord;
                        outputByteData.AddRange(mouse);
                        Cnt++;
                        CurrentDelayTime = 0;
                        break;
                }
            }
            // The caller writes this count into byte 2 of the header.
            return Cnt;
        }

        /// <summary>
        /// Counts only KeyDown and KeyUp entries, so mouse and delay entries are excluded and the
        /// result can differ from the record count. A null KeyCollection makes the foreach throw.
        /// </summary>
        public static int CountActNumber(this MacrokeyData data)
        {
            int ret = 0;
            foreach(KeyInfo temp in data.KeyCollection)
            {
                if(temp.Type == KeyInfoType.KeyUp || temp.Type == KeyInfoType.KeyDown)
                {
                    ret++;
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds only a three-byte header: the same type byte as ToByteArrayForMCU, then 0xFF
        /// where that method writes 2, then the raw entry count. No records follow, and with no
        /// null check a null data or KeyCollection throws.
        /// </summary>
        public static Byte[] ToDefaultByteArrayForMCU(this MacrokeyData data)
        {
            List<Byte> ret = new List<byte>
            {
                data.Type.IsMouseMarco() ? Convert.ToByte((byte)((byte)data.Type - Constants.MOUSETYPE_ENUM_OFFSET)) : Convert.ToByte(data.Type),
                0xFF,
                Convert.ToByte(data.KeyCollection.Count)
            };
            return ret.ToArray();
        }
        #endregion public method

    }
}

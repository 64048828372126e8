/*
 * Defines the command frame sent to the MCU, with a command byte, an index byte, two length bytes
 * and 60 payload bytes at fixed offsets. Keyboard helpers fill it inside the IoCMD wrapper, and
 * BasicIO serializes it with GetBytes.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Common
{
    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct IoCommand
    {
        //[0]: Command Type
        [FieldOffset(0)]
        public byte Command;
        //[1]: Command Index
        [FieldOffset(1)]
        public byte Index;
        //[2~3]: Payload Length
        [FieldOffset(2)]
        public byte BLength_low;
        [FieldOffset(3)]
        public byte BLength_high;
        //[4~end]: Payload Data
        [FieldOffset(4)]
        public fixed byte InfoBytes[60];

        /// <summary>
        /// Gets the bytes.
        /// </summary>
        /// <param name="dataLength">Length of the data.</param>
        /// <returns></returns>
        public unsafe byte[] GetBytes(int dataLength)
        {
            byte[] data = new byte[dataLength];
            // On a little-endian machine each short writes its value and then a zero, and the next
            // call overwrites that zero. This leaves data[0..3] holding the header, and the zero
            // that lands in data[4] is replaced by the payload loop.
            BitConverter.GetBytes((short)Command).CopyTo(data, 0);
            BitConverter.GetBytes((short)Index).CopyTo(data, 1);
            BitConverter.GetBytes((short)BLength_low).CopyTo(data, 2);
            BitConverter.GetBytes((short)BLength_high).CopyTo(data, 3);
            var tempLength = dataLength - 4;

            fixed (byte* ptr = InfoBytes)
            {
                // Copies dataLength - 4 payload bytes: all 60 for a 64-byte frame, or only the
                // first 12 for a 16-byte frame.
                for (int i = 0; i < tempLength; i++)
                {
                    data[4 + i] = ptr[i];
                }
            }
            return data;
        }
    }

    public class IoCMD
    {
        /// <summary>
        /// The io command
        /// </summary>
        public IoCommand IoCommand;
    }
}

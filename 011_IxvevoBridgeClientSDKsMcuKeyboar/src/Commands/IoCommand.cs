/*
 * Lays out a command frame as four header bytes (command, index, low and high length) followed by
 * 60 payload bytes, and flattens it into an array with GetBytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Commands
{
    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct IoCommand
    {
        /// <summary>
        /// Size: 64  byte
        /// </summary>
        [FieldOffset(0)]
        public byte Command;
        [FieldOffset(1)]
        public byte Index;
        [FieldOffset(2)]
        public byte BLength_low;
        [FieldOffset(3)]
        public byte BLength_high;

        [FieldOffset(4)]
        public fixed byte InfoBytes[60];

        public byte[] GetBytes()
        {
            byte[] buffer = new byte[sizeof(IoCommand)];
            // Each header byte is widened to a two-byte short, so on little-endian each write also
            // puts a zero into the next slot. The following write overwrites that zero, and the
            // zero written at offset 4 is overwritten by InfoBytes[0], so this order must be kept.
            BitConverter.GetBytes((short)this.Command).CopyTo(buffer, 0);
            BitConverter.GetBytes((short)this.Index).CopyTo(buffer, 1);
            BitConverter.GetBytes((short)this.BLength_low).CopyTo(buffer, 2);
            BitConverter.GetBytes(((short)this.BLength_high)).CopyTo(buffer, 3);
            // The fixed buffer must be pinned before it can be read through a pointer; all 60
            // payload bytes are copied to offsets 4 through 63.
            fixed (byte* pointer = this.InfoBytes)
            {
                for (int i = 0; i < 60; i++)
                {
                    buffer[4 + i] = pointer[i];
                }
            }
            return buffer;
        }
    }
}

/*
 * Lays out a 64-byte device command packet: a command byte, an index byte, a length split into low
 * and high bytes, then 60 payload bytes. GetBytes copies the struct into a new array, and IoCMD
 * wraps one packet so helpers can return it.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common
{
    [StructLayout(LayoutKind.Explicit)]
    public struct IoCommand
    {
        [FieldOffset(0)] public byte Command;
        [FieldOffset(1)] public byte Index;
        [FieldOffset(2)] public byte BLength_low;
        [FieldOffset(3)] public byte BLength_high;
        [FieldOffset(4)] public unsafe fixed byte InfoBytes[60];

        public byte[] GetBytes()
        {
            byte[] cmd = new byte[64];
            // Each cast to short yields two bytes, so each copy also writes one byte past its
            // offset. The next copy overwrites that byte, or the payload loop does for offset 3.
            // On little-endian hosts the low byte comes first, so only each field's value
            // survives.
            BitConverter.GetBytes((short)Command).CopyTo(cmd, 0);
            BitConverter.GetBytes((short)Index).CopyTo(cmd, 1);
            BitConverter.GetBytes((short)BLength_low).CopyTo(cmd, 2);
            BitConverter.GetBytes((short)BLength_high).CopyTo(cmd, 3);

            unsafe
            {
                fixed (byte* pByte = InfoBytes)
                {
                    for (int i = 0; i < 60; i++)
                    {
                        cmd[i + 4] = *(pByte + i);
                    }
                }
            }
            return cmd;
        }
    }




    public class IoCMD
    {      
        public IoCommand IoCommand;
    }


}

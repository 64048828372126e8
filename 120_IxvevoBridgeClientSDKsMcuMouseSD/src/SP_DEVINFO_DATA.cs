/*
 * Mirrors the SetupAPI device information record; Size must be set before passing it in.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK
{
    public struct SP_DEVINFO_DATA
    {
        public int Size;
        public Guid ClassGuid;
        public uint DevInst;
        private IntPtr Reserved;
    }


}

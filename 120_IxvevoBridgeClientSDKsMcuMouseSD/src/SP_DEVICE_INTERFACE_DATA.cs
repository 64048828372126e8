/*
 * Mirrors the SetupAPI device interface record; Size must be set before passing it in.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK
{
    public struct SP_DEVICE_INTERFACE_DATA
    {
        public int Size;
        public Guid InterfaceClassGuid;
        public SPINT Flags;
        private IntPtr Reserved;
    }


}

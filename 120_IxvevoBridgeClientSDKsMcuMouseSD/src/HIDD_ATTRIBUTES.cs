/*
 * Mirrors the Windows HIDD_ATTRIBUTES structure: size, vendor ID, product ID and version number.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK
{
    public struct HIDD_ATTRIBUTES
    {
        public Int32 Size;
        public Int16 VendorID;
        public Int16 ProductID;
        public Int16 VersionNumber;
    }
}

/*
 * Five unsigned platform PCD values: one PPT value and EDC and TDC pairs for VDD and SOC, kept as
 * plain public fields.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    public struct AMDBOARDPCDPARAM
    {
        public UInt32 PptPlatformPCD;
        public UInt32 EdcPlatformPCDVDD;
        public UInt32 TdcPlatformPCDVDD;
        public UInt32 EdcPlatformPCDSOC;
        public UInt32 TdcPlatformPCDSOC;
    }
}

/*
 * Serializable command holding a Raw byte array and a Pattern dictionary that maps int keys to
 * bytes.
 */
using System;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs
{
    [Serializable]
    public struct IoCommand
    {
        public byte[] Raw;
        public Dictionary<int, byte> Pattern;
    }
}

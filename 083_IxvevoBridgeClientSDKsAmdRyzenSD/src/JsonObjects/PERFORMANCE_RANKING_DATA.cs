/*
 * A 64-bit core index paired with a list of unsigned values.
 */
using System;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    public struct PERFORMANCE_RANKING_DATA
    {
        public UInt64 CoreIndex;
        public List<uint> CoreValues;
    }
}

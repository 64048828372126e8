/*
 * A serializable payload holding a list of color frames as byte arrays, plus a duration.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    [Serializable]
    public struct LoopColorData
    {
        public List<byte[]> colorDataList;
        public int duration;
    }
}

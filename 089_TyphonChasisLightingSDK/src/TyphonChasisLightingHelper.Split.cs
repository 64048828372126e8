using System.Collections.Generic;
using System.Linq;

namespace TyphonChasisLightingSDK
{
    public static partial class TyphonChasisLightingHelper
    {
        /// <summary>
        /// The colours as R, G, B bytes, row by row.
        /// </summary>
        private static byte[] Split(LedZoneColorInfo[] zone)
        {
            return ToBytes(zone).ToArray();
        }

        /// <summary>
        /// The R, G, B bytes of the colours, row by row, from byte startIndex on, at most length
        /// bytes; the part outside the array is left out.
        /// </summary>
        private static byte[] Split(LedZoneColorInfo[,] zone, int startIndex, int length)
        {
            return ToBytes(zone.Cast<LedZoneColorInfo>()).Skip(startIndex).Take(length).ToArray();
        }

        /// <summary>
        /// Value, Preset, Group of each entry.
        /// </summary>
        private static byte[] Split(LedPerformanceZoneColorInfo[] zone)
        {
            return zone.SelectMany(z => new[] { z.Value, z.Preset, z.Group }).ToArray();
        }

        private static IEnumerable<byte> ToBytes(IEnumerable<LedZoneColorInfo> zone)
        {
            return zone.SelectMany(z => new[] { z.Red, z.Green, z.Blue });
        }
    }
}

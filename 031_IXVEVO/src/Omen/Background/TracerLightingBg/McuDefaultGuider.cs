/*
 * Bundles a lighting mode, a wake/sleep mode and a zone. Clone returns a new instance with those
 * three fields assigned from this one.
 */
using System;

namespace IXVEVO.Omen.Background.TracerLightingBg
{
    internal class McuDefaultGuider : ICloneable
    {
        public TracerLightIngMode lightingMode;
        public WakeSleepMode wsMode;
        public Zone zone;
        public object Clone() => new McuDefaultGuider
        {
            lightingMode = lightingMode,
            wsMode = wsMode,
            zone = zone
        };
    }
}

/*
 * Stores one colour as an ARGB string, which DeviceLightingHelper parses with ColorConverter.
 */
using System;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Models
{
    [Serializable]
    public class StaticLightingSettings : ICloneable
    {
        public string ARGB;

        public object Clone()
        {
            return Utilities.CloneJson(this);
        }
    }
}

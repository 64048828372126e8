/*
 * Holds a system vitals preset and mode. Two instances are equal when both values match, and Clone
 * returns a new instance with the same two values.
 */
using IXVEVO.Omen.Background.DraxLightingBg.Enums;
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Background.DraxLightingBg
{
    public class SystemVitalsData : ICloneable
    {
	    public SystemVitalsPreset Preset { get; set; }

	    public SystemVitals Mode { get; set; }

	    public bool ContentEquals(SystemVitalsData target)
	    {
		    return Preset == target.Preset && Mode == target.Mode;
	    }

	    public object Clone()
	    {
		    return new SystemVitalsData
		    {
			    Preset = Preset,
			    Mode = Mode
		    };
	    }
    }
}

namespace GameBoosterLib.CoreAffinity;

/// <summary>
/// Sits at offset 12 inside CPU_SET, after CPU_STATUS at offset 11.
/// </summary>
public struct CPU_CLASS
{
	public uint Reserved;

	public byte SchedulingClass;
}

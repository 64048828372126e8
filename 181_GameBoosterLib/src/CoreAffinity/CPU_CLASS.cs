namespace GameBoosterLib.CoreAffinity;

/// <summary>
/// Shares its offset with CPU_STATUS inside CPU_SET, so both read the same byte at offset 11.
/// </summary>
public struct CPU_CLASS
{
	public uint Reserved;

	public byte SchedulingClass;
}

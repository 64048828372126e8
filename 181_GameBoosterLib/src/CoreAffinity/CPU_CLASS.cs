using System.Runtime.InteropServices;

namespace GameBoosterLib.CoreAffinity;

/// <summary>
/// Sits at offset 12 inside CPU_SET, after CPU_STATUS at offset 11.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public struct CPU_CLASS
{
	[FieldOffset(0)]
	public uint Reserved;

	[FieldOffset(0)]
	public byte SchedulingClass;
}

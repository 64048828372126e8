using System.Runtime.InteropServices;

namespace GameBoosterLib.CoreAffinity;

/// <summary>
/// AllFlags is the raw byte; CpuStatus decodes the same byte's bits.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public struct CPU_STATUS
{
	[FieldOffset(0)]
	public byte AllFlags;

	[FieldOffset(0)]
	public CPU_INNER_STATUS CpuStatus;
}

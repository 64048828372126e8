using System.Runtime.InteropServices;

namespace GameBoosterLib.CoreAffinity;

/// <summary>
/// Explicit offsets match the native CPU set layout; AllocationTag sits at 16, leaving padding
/// after offset 12.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public struct CPU_SET
{
	[FieldOffset(0)]
	public uint Id;

	[FieldOffset(4)]
	public short Group;

	[FieldOffset(6)]
	public byte LogicalProcessorIndex;

	[FieldOffset(7)]
	public byte CoreIndex;

	[FieldOffset(8)]
	public byte LastLevelCacheIndex;

	[FieldOffset(9)]
	public byte NumaNodeIndex;

	[FieldOffset(10)]
	public byte EfficiencyClass;

	/// <summary>
	/// FlagsAndStatus sits at offset 11 and Scheduling at offset 12, each in its own native
	/// byte.
	/// </summary>
	[FieldOffset(11)]
	public CPU_STATUS FlagsAndStatus;

	[FieldOffset(12)]
	public CPU_CLASS Scheduling;

	[FieldOffset(16)]
	public ulong AllocationTag;
}

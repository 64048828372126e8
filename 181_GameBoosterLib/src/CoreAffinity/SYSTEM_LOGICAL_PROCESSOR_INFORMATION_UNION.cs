/*
 * Overlaps the core, NUMA and cache views at offset 0, so writing one view changes the bytes seen
 * through the others.
 */
using System.Runtime.InteropServices;

namespace GameBoosterLib.CoreAffinity;

[StructLayout(LayoutKind.Explicit, CharSet = CharSet.Ansi)]
public struct SYSTEM_LOGICAL_PROCESSOR_INFORMATION_UNION
{
	[FieldOffset(0)]
	public PROCESSORCORE ProcessorCore;

	[FieldOffset(0)]
	public NUMANODE NumaNode;

	[FieldOffset(0)]
	public CACHE_DESCRIPTOR Cache;

	/// <summary>
	/// The reserved fields fix the union at 16 bytes, while CACHE_DESCRIPTOR, the largest view,
	/// takes 12.
	/// </summary>
	[FieldOffset(0)]
	private ulong Reserved1;

	[FieldOffset(8)]
	private ulong Reserved2;
}

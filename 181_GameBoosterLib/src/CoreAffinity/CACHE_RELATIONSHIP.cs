/*
 * Sequential-layout cache record. It carries the level, associativity, line size and size,
 * followed by an inline reserved block, a group count and one group affinity mask.
 */
using System.Runtime.InteropServices;

namespace GameBoosterLib.CoreAffinity;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct CACHE_RELATIONSHIP
{
	public byte Level;

	public byte Associativity;

	public ushort LineSize;

	public uint CacheSize;

	public PROCESSOR_CACHE_TYPE Type;

	/// <summary>
	/// Marshaled inline as 18 bytes, so GroupCount and GroupMask come after a fixed-size block.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 18, ArraySubType = UnmanagedType.U1)]
	public byte[] Reserved;

	public ushort GroupCount;

	public GROUP_AFFINITY GroupMask;
}

/*
 * Sequential-layout description of one processor cache: its level, associativity, line size, byte
 * size and type.
 */
using System.Runtime.InteropServices;

namespace GameBoosterLib.CoreAffinity;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct CACHE_DESCRIPTOR
{
	public byte Level;

	public byte Associativity;

	public ushort LineSize;

	public uint Size;

	public PROCESSOR_CACHE_TYPE Type;
}

/*
 * Single NUMA node number, sequential layout, used as one union view.
 */
using System.Runtime.InteropServices;

namespace GameBoosterLib.CoreAffinity;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct NUMANODE
{
	public uint NodeNumber;
}

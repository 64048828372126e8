/*
 * Single flags byte for a processor core, used as one union view.
 */
using System.Runtime.InteropServices;

namespace GameBoosterLib.CoreAffinity;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct PROCESSORCORE
{
	public byte Flags;
}

/*
 * Pairs a logical processor record with a settable Is3DVCache flag in sequential layout.
 */
using System.Runtime.InteropServices;

namespace GameBoosterLib.CoreAffinity;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX
{
	public SYSTEM_LOGICAL_PROCESSOR_INFORMATION LogicalProcessorInformation;

	public bool Is3DVCache;
}

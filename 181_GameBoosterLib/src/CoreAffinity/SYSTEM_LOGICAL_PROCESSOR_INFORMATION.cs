/*
 * Sequential record pairing a processor mask with a relationship kind. Relationship decides which
 * view of the following union is meaningful.
 */
using System.Runtime.InteropServices;

namespace GameBoosterLib.CoreAffinity;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct SYSTEM_LOGICAL_PROCESSOR_INFORMATION
{
	public nuint ProcessorMask;

	public LOGICAL_PROCESSOR_RELATIONSHIP Relationship;

	public SYSTEM_LOGICAL_PROCESSOR_INFORMATION_UNION ProcessorInformation;
}

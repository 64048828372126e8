/*
 * Tags the kind of CPU set record; CpuSetInformation has value 0.
 */
namespace GameBoosterLib.CoreAffinity;

public enum CPU_SET_INFORMATION_TYPE
{
	CpuSetInformation
}

/*
 * Groups an odd-named relationship field, a size and a cache relationship record.
 */
namespace GameBoosterLib.CoreAffinity;

public struct SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX_CACHE
{
	public LOGICAL_PROCESSOR_RELATIONSHIP RealationShip;

	public int Size;

	public CACHE_RELATIONSHIP Cache;
}

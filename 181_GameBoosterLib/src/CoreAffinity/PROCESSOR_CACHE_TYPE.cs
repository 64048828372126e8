/*
 * Cache kinds valued 0 to 3: unified, instruction, data, trace.
 */
namespace GameBoosterLib.CoreAffinity;

public enum PROCESSOR_CACHE_TYPE
{
	CacheUnified,
	CacheInstruction,
	CacheData,
	CacheTrace
}

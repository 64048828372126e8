/*
 * Cache kinds, numbered implicitly: unified 0, instruction 1, data 2, trace 3.
 */
namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity {
    public enum PROCESSOR_CACHE_TYPE {
        CacheUnified,
        CacheInstruction,
        CacheData,
        CacheTrace
    }
}

namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities
{
    // Enumeration GPU_LOAD
    // Definition: Defines usable GPU Load values
    public enum GPU_LOAD
    {
        // GPU Core
        GPU_LOAD_CORE = 0,

        // GPU Framebuffer
        GPU_LOAD_FRAMEBUFFER = 1,

        // GPU Video Engine
        GPU_LOAD_VIDEOENG = 2,

        // GPU PCIe Bus
        GPU_LOAD_BUS = 3,
    };
}

using System;

namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities
{
    // Usage strings
    public static class Const
    {
        public const string HpReadHWDataDriverVersion = "1.0.0.30";
        /// <summary>
        /// Each value equals its own name. Changing a value changes the key that every lookup using
        /// it must match.
        /// </summary>
        public const string RAM_USED = "RAM_USED";

        // RAM
        // Unit: MB
        // Definition: The RAM values
        // Total RAM
        public const string RAM_TOTAL = "RAM_TOTAL";

        // RAM
        // Unit: %
        // Definition: The RAM value
        // RAM usage
        public const string RAM_USAGE = "RAM_USAGE";

        // RAM
        // Unit: MB
        // Definition: The RAM values
        // Free RAM
        public const string RAM_FREE = "RAM_FREE";

        // Network
        // Unit: MB/s
        // Definition: The I/O traffic via network
        // download value
        public const string NETWORK_DOWNLOAD = "NETWORK_DOWNLOAD";

        // Network
        // Unit: MB/s
        // Definition: The I/O traffic via network
        // upload value
        public const string NETWORK_UPLOAD = "NETWORK_UPLOAD";

        // GPU
        // Unit: -
        // Definition: the GPU identification strings
        public const string GPU_NAME = "GPU_NAME";


        // GPU Clock Frequency
        // Unit: Mhz
        // Definition: Various GPU frequencies observed
        public const string GPU_CLOCK_CORE = "GPU_CLOCK_CORE";
        /// <summary>
        /// Memory, shader and SoC clocks share the Mhz unit of the heading above.
        /// </summary>
        public const string GPU_CLOCK_MEMORY = "GPU_CLOCK_MEMORY";
        public const string GPU_CLOCK_SHADER = "GPU_CLOCK_SHADER";
        public const string GPU_CLOCK_SOC = "GPU_CLOCK_SOC";


        // GPU Temperature
        // Unit: °C
        // Definition: Various GPU temperatures observed
        public const string GPU_TEMP_GPU = "GPU_TEMP_GPU";
        /// <summary>
        /// All GPU temperature keys are in °C.
        /// </summary>
        public const string GPU_TEMP_CORE = "GPU_TEMP_CORE";
        public const string GPU_TEMP_BOARD = "GPU_TEMP_BOARD";
        public const string GPU_TEMP_MEMORY = "GPU_TEMP_MEMORY";
        public const string GPU_TEMP_POWERSUPPLY = "GPU_TEMP_POWERSUPPLY";

        // GPU Load 
        // Unit: %
        // Definition: The current load of GPU subsystems
        public const string GPU_LOAD_CORE = "GPU_LOAD_CORE"; // GPU Core
        /// <summary>
        /// These keys carry the same names as the GPU_LOAD enum members. Their string values do not
        /// encode the enum numbers.
        /// </summary>
        public const string GPU_LOAD_FRAMEBUFFER = "GPU_LOAD_FRAMEBUFFER"; // Framebuffer
        public const string GPU_LOAD_VIDEOENG = "GPU_LOAD_VIDEOENG"; // Video Engine (decode via UVD)
        public const string GPU_LOAD_BUS = "GPU_LOAD_BUS"; // PCIe bus load
        /// <summary>
        /// Unlike the four load keys above, this one has no GPU_LOAD enum member.
        /// </summary>
        public const string GPU_LOAD_MEMORY = "GPU_LOAD_MEMORY";



        // GPU Power
        // Unit: W
        // Definition: The current power of the GPU
        public const string GPU_POWER = "GPU_POWER"; // GPU Power


        // GPU Memory
        // Unit: MB
        // Definition: The current load of GPU memory
        // GPU Memory used
        public const string GPU_MEMORY_USED = "GPU_MEMORY_USED";
        /// <summary>
        /// Free and total share the MB unit. No unit is stated for GPU_MEMORY_USAGE.
        /// </summary>
        public const string GPU_MEMORY_FREE = "GPU_MEMORY_FREE";
        public const string GPU_MEMORY_TOTAL = "GPU_MEMORY_TOTAL";
        public const string GPU_MEMORY_USAGE = "GPU_MEMORY_USAGE";

        // GPU PCIE RX and TX
        // Definition: The PCIe traffic of the GPU
        public const string GPU_PCIE_RX = "GPU_PCIE_RX";
        /// <summary>
        /// No unit is given for the PCIe traffic keys.
        /// </summary>
        public const string GPU_PCIE_TX = "GPU_PCIE_TX";



        // GPU Voltage
        // Unit: V
        // Definition: Observed GPU voltage
        public const string GPU_VOLTAGE = "GPU_VOLTAGE";


        // CPU
        // Unit: -
        // Definition: The CPU identification strings
        public const string CPU_VENDOR = "CPU_VENDOR";
        public const string CPU_NAME = "CPU_NAME";
        public const string CPU_CORES = "CPU_CORES";
        public const string CPU_THREADSPERCORE = "CPU_THREADSPERCORE";


        // CPU
        // Unit: %
        // Definition: The CPU usage values
        public const string CPU_LOAD_CORE = "CPU_LOAD_CORE";
        /// <summary>
        /// CPU_LOAD_CORE is a per-core reading and CPU_LOAD_ALL the whole-CPU figure, both in %.
        /// </summary>
        public const string CPU_LOAD_ALL = "CPU_LOAD_ALL";


        // CPU Clock Frequency
        // Unit: Mhz
        // Definition: Various CPU frequencies observed
        public const string CPU_CLOCK_CORE = "CPU_CLOCK_CORE";
        public const string CPU_CLOCK_BUS = "CPU_CLOCK_BUS";



        // CPU Temperature
        // Unit: °C
        // Definition: Various CPU temperatures observed
        public const string CPU_TEMP_CORE = "CPU_TEMP_CORE";
        /// <summary>
        /// Package, Tctl and CCD temperatures are all in °C, like CPU_TEMP_CORE.
        /// </summary>
        public const string CPU_TEMP_PACKAGE = "CPU_TEMP_PACKAGE";
        public const string CPU_TEMP_TCTL = "CPU_TEMP_TCTL";
        public const string CPU_TEMP_CCD = "CPU_TEMP_CCD";
        public const string CPU_TEMP_CCD_MAX = "CPU_TEMP_CCD_MAX";
        public const string CPU_TEMP_CCD_AVERAGE = "CPU_TEMP_CCD_AVERAGE";


        // CPU Power
        // Unit: W
        // Definition: Various CPU Power Consumption values
        public const string CPU_POWER_PACKAGE = "CPU_POWER_PACKAGE";
        /// <summary>
        /// Core, graphics, DRAM and all-core power share the W unit of the heading.
        /// </summary>
        public const string CPU_POWER_CORE = "CPU_POWER_CORE";
        public const string CPU_POWER_GRAPHICS = "CPU_POWER_GRAPHICS";
        public const string CPU_POWER_DRAM = "CPU_POWER_DRAM";
        public const string CPU_POWER_CORE_ALL = "CPU_POWER_CORE_ALL";



        // CPU Voltage
        // Unit: V
        // Definition: Observed CPU voltage
        public const string CPU_VOLTAGE_CORE = "CPU_VOLTAGE_CORE";


        /// <summary>
        /// No unit or definition is given for this key or the ones below it.
        /// </summary>
        public const string CPU_ARCH_CAPABILITY = "CPU_ARCH_CAPABILITY";

        public const string CPU_RE_INITIALIZATION = "CPU_RE_INITIALIZATION";

        public const string CPU_PL1_BOOST_PERIOD = "CPU_PL1_BOOST_PERIOD";

        public const string CPU_PL2_BOOST_PERIOD = "CPU_PL2_BOOST_PERIOD";
    };
}

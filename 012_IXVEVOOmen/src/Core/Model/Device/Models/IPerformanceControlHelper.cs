using IXVEVO.Omen.Core.Common.PowerControl.Enum;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    /// <summary>
    /// Helper for PerformanceControlPlugin.dll present in OMEN folder and has a dependency on Performance Settings model initialization
    /// </summary>
    public interface IPerformanceControlHelper
    {
        /// <summary>
        /// Gets the system-id supplied by PerformanceControlPlugin.dll helper.
        /// </summary>
        string SystemId { get; }

        /// <summary>
        /// Gets the power control thermal policy version supplied by PerformanceControlPlugin.dll helper.
        /// </summary>
        ThermalPolicyVersion Policy { get; }
    }
}

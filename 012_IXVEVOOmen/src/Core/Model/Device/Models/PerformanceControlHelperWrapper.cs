/*
 * Exposes the device model's system ID and the thermal policy version through
 * IPerformanceControlHelper. The policy is read through a new client on first access and then
 * cached for the lifetime of the instance.
 */
namespace IXVEVO.Omen.Core.Model.Device.Models
{
    using IXVEVO.Omen.Core.Common.PowerControl.Enum;
    /// <summary>
    /// This class is used for IPerformanceControlHelper because Extension Class cannot inherit.
    /// </summary>
    public class PerformanceControlHelperWrapper : IPerformanceControlHelper
    {
        private ThermalPolicyVersion? _policy;

        /// <inheritdoc/>
        public string SystemId => DeviceModel.ThisSystemID;

        /// <inheritdoc/>
        public ThermalPolicyVersion Policy
        {
            get
            {
                if (!_policy.HasValue)
                {
                    var client = new Common.OmenHsaClient();
                    _policy = client.GetThermalPolicyVersion();
                }

                return _policy.Value;
            }
        }
    }
}

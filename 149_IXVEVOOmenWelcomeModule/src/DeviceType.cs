/*
 * Answers IDeviceType by passing each query straight through to the static DeviceModel flags,
 * keeping no state.
 */
namespace IXVEVO.Omen.WelcomeModule
{
    using IXVEVO.Omen.Core.Model.Device.Models;

    public sealed class DeviceType : IDeviceType
    {
        /// <inheritdoc />
        public bool IsOmen => DeviceModel.IsOmen;

        /// <inheritdoc />
        public bool IsPavilionGaming => DeviceModel.IsPavilionGaming;
    }
}

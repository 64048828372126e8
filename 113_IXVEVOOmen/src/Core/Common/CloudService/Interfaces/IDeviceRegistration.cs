using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.CloudService.Interfaces
{
    public interface IDeviceRegistration
    {
        Task<IDeviceRegistrationResult> RegisterDevice();

        Task<IDeviceRegistrationResult> UpdateDeviceType(bool isHost);

        bool IsRegistered();

        string GetChassisTypeForRegistration();
    }
}

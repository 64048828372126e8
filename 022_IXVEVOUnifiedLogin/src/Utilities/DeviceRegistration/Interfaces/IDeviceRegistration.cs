/*
 * Contract for registering this device or updating its type; both calls take the isOmen flag and
 * return a result asynchronously.
 */
using System.Threading.Tasks;

namespace IXVEVO.UnifiedLogin.Utilities.DeviceRegistration.Interfaces
{
    public interface IDeviceRegistration
    {
        Task<IDeviceRegistrationResult> RegisterDevice(bool isOmen);

        Task<IDeviceRegistrationResult> UpdateDeviceType(bool isOmen);

        string GetChassisTypeForRegistration();
    }
}

/*
 * Runs one registration through a new DeviceRegistration with a new AuthProvider, logs the
 * outcome, and returns the result unchanged.
 */
using System.Threading.Tasks;
using IXVEVO.UnifiedLogin.Utilities.DeviceRegistration.Interfaces;

namespace IXVEVO.UnifiedLogin.Utilities.DeviceRegistration
{
    internal class DeviceRegistrationHelper
    {
        private static CommonStore store = new CommonStore();

        public static async Task<IDeviceRegistrationResult> CompleteDeviceRegistration(bool isHost)
        {
            // Passing null makes the constructor take the event aggregator from the service
            // locator. Each call builds its own instance, and with it its own lock.
            var deviceRegistration = new DeviceRegistration(new AuthProvider(), null);
            var result = await deviceRegistration.RegisterDevice(isHost);
            // Fail has no case here, so it is returned without a log line.
            switch (result.DeviceRegistrationStatus)
            {
                case DeviceRegistrationStatus.AlreadyRegistered:
                    Log.Info($"{"Device is already registered!"}");
                    break;
                case DeviceRegistrationStatus.Success:
                    Log.Info($"{"Device registration successful!"}");
                    break;
                case DeviceRegistrationStatus.TooManyDevices:
                    Log.Info($"{"Too many devices on the account!"}");
                    break;
            }
            return result;
        }
    }
}

/*
 * Reads the active Steam user ID from the current user's registry, returning it as a decimal
 * string, or null when the key or ActiveUser value is absent.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using Microsoft.Win32;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    public class SteamPlatformUserProvider : IPlatformUserProvider
    {
        private readonly IRegistryService _registryService;

        public SteamPlatformUserProvider(IRegistryService registryService)
        {
            _registryService = registryService;
        }
        public Task<string?> GetActiveUserIdAsync()
        {
            using var key = _registryService.GetRegistryKey(@"Software\Valve\Steam\ActiveProcess", RegistryHive.CurrentUser, registryView: RegistryView.Default);
            // The read is synchronous and wrapped in a completed task.
            return Task.FromResult(key?.GetValue<int?>("ActiveUser")?.ToString());
        }

    }
}

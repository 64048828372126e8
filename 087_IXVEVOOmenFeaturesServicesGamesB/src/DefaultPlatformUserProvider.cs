using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    public class DefaultPlatformUserProvider : IPlatformUserProvider
    {
        /// <summary>
        /// As of now, this is not needed as OGH does not need to store profiles based on platform users. This could change in the future and therefore this files exists as a reference.
        /// </summary>
        public Task<string?> GetActiveUserIdAsync()
        {
            // Always null: no platform user is tracked, so profiles are not split per user.
            return Task.FromResult((string?)null);
        }
    }
}

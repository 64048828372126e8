using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    /// <summary>
    /// Resolves the logged-in user for a platform client, as a string ID.
    /// </summary>
    public interface IPlatformUserProvider
    {
        /// <summary>
        /// Gets the active user ID of the platform
        /// </summary>
        /// <returns>The active user ID</returns>
        Task<string> GetActiveUserIdAsync();
    }
}

using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// No remote check: IsEnabledTask is always an already-completed task holding true.
    /// </summary>
    public sealed class AppRatingFeatureToggle
    {
        /// <summary>
        /// Used to get a value indicating whether the feature it is enabled.
        /// </summary>
        public Task<bool> IsEnabledTask => Task.FromResult(true);
    }
}

/*
 * Reports the privacy feature as enabled through a single task built in the constructor from the
 * fixed default of true, so every read returns that same task.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
	public sealed class PrivacyFeatureToggle
		: IIsFeatureEnabled
	{
		const bool IS_ENABLED_DEFAULT = true;

		public PrivacyFeatureToggle()
		{
			this.IsEnabledTask = RunInitializeIsEnabledAsync();
		}

		public Task<bool> IsEnabledTask { get; }
		Task<bool> RunInitializeIsEnabledAsync()
			=> Task.FromResult(IS_ENABLED_DEFAULT);
	}
}

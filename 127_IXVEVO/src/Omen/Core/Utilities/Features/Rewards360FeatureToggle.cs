/*
 * Reports this feature as disabled by returning the shared TaskConstants.FalseTaskResult task on
 * every read.
 */
using IXVEVO.Omen.Core.Utilities.Threading.Tasks;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class Rewards360FeatureToggle
		: IIsFeatureEnabled
	{
		public Task<bool> IsEnabledTask
			=> TaskConstants.FalseTaskResult;
	}
}

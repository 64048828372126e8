/*
 * Answers both the rewards-enabled check and the country-code-supported check with the shared
 * TaskConstants.FalseTaskResult task, so neither result depends on any input.
 */
using IXVEVO.Omen.Core.Utilities.Threading.Tasks;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
	public sealed class RewardsFeatureToggle
		: IIsRewardsEnabled
	{
		#region Constants
		internal const string COUNTRY_CODE_CHINA = "CN";
		#endregion


		#region Features
		public Task<bool> IsCountryCodeSupportedTask
			=> TaskConstants.FalseTaskResult;

		public Task<bool> IsEnabledTask
			=> TaskConstants.FalseTaskResult;
		#endregion
	}
}

/*
 * Extends the feature-enabled contract with an asynchronous check of whether the country code is
 * supported.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public interface IIsRewardsEnabled
		: IIsFeatureEnabled
	{
		Task<bool> IsCountryCodeSupportedTask { get; }
	}
}

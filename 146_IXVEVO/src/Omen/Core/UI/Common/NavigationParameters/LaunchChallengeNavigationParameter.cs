/*
 * Turns a raw string array into a challenge-launch navigation parameter whose string Id comes from
 * the array's only element. Because the constructor is private, the static Create method is the
 * only way to build one, and it returns the result typed as the reward-parameter interface.
 */
namespace IXVEVO.Omen.Core.UI.Common.NavigationParameters
{
    using System;

    internal sealed class LaunchChallengeNavigationParameter : IdNavigationParameterBase<string>, ILaunchChallengeNavigationParameter
    {
        private LaunchChallengeNavigationParameter(string id) : base(id)
        {
        }

        internal static IRewardNavigationParameter Create(string[] navigationParameterData)
        {
            // The array must hold exactly one element: a null, empty or two-item array such as
            // ["a","b"] throws ArgumentException, while ["abc"] is accepted.
            if (navigationParameterData == null || navigationParameterData.Length != 1)
            {
                throw new ArgumentException(
                    "Invalid Rewards Challenge Navigation Parameter data.",
                    nameof(navigationParameterData));
            }

            return new LaunchChallengeNavigationParameter(navigationParameterData[0]);
        }
    }

    public interface ILaunchChallengeNavigationParameter : IRewardNavigationParameter
    {
        string Id { get; }
    }
}

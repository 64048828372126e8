/*
 * Turns a raw string array into a reward-launch navigation parameter whose string Id comes from
 * the array's single element. Create is the only way in, since the constructor is private, and it
 * returns the general reward-parameter interface.
 */
namespace IXVEVO.Omen.Core.UI.Common.NavigationParameters
{
    using System;

    internal sealed class LaunchRewardNavigationParameter : IdNavigationParameterBase<string>, ILaunchRewardNavigationParameter
    {
        private LaunchRewardNavigationParameter(string id) : base(id)
        {
        }

        internal static IRewardNavigationParameter Create(string[] navigationParameterData)
        {
            // Only a one-element array passes: null, [] or ["x","y"] throw ArgumentException, and
            // ["x"] yields an Id of "x".
            if (navigationParameterData == null || navigationParameterData.Length != 1)
            {
                throw new ArgumentException(
                    "Invalid Reward Navigation Parameter data.",
                    nameof(navigationParameterData));
            }

            return new LaunchRewardNavigationParameter(navigationParameterData[0]);
        }
    }

    public interface ILaunchRewardNavigationParameter : IRewardNavigationParameter
    {
        string Id { get; }
    }
}

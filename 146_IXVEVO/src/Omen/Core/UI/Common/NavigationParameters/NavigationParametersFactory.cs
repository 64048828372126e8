namespace IXVEVO.Omen.Core.UI.Common.NavigationParameters
{
    using System.Linq;

    public static class NavigationParametersFactory
    {
        public const string RewardParameterType = "Reward";
        public const string ChallengeParameterType = "Challenge";

        public static Prism.Regions.NavigationParameters CreateEmptyNavigationParameters()
        {
            return new Prism.Regions.NavigationParameters();
        }

        /// <summary>
        /// The first item names the launch parameter type ("Reward" or "Challenge"), the rest is its
        /// data; it is added under CommonUIConsts.LaunchControlNavigationParameters. Other data gives
        /// empty parameters.
        /// </summary>
        public static Prism.Regions.NavigationParameters CreateNavigationParameters(string[] navigationParameterData)
        {
            var navigationParameters = CreateEmptyNavigationParameters();
            if (navigationParameterData == null || navigationParameterData.Length == 0)
            {
                return navigationParameters;
            }

            var data = navigationParameterData.Skip(1).ToArray();
            IRewardNavigationParameter launchParameter = navigationParameterData[0] switch
            {
                RewardParameterType => LaunchRewardNavigationParameter.Create(data),
                ChallengeParameterType => LaunchChallengeNavigationParameter.Create(data),
                _ => null
            };
            if (launchParameter != null)
            {
                navigationParameters.Add(CommonUIConsts.LaunchControlNavigationParameters, launchParameter);
            }

            return navigationParameters;
        }
    }
}

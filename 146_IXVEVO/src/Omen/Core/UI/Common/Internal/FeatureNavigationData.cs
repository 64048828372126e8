using System;
using System.Linq;
using IXVEVO.Omen.Core.UI.Common.NavigationParameters;
using Prism.Regions;

namespace IXVEVO.Omen.Core.UI.Common.Internal
{
    /// <summary>
    /// Navigation command data: the module name, then optional parameter items, joined by
    /// CommonUIConsts.MarketplaceSeparator, e.g. "RewardsControl___Reward___{id}".
    /// </summary>
    internal sealed class FeatureNavigationData
    {
        public FeatureNavigationData(string data)
        {
            var items = (data ?? string.Empty).Split(new[] { CommonUIConsts.MarketplaceSeparator }, StringSplitOptions.None);
            ModuleName = items[0];
            NavigationParameterData = items.Skip(1).ToArray();
        }

        public string ModuleName { get; }

        public string[] NavigationParameterData { get; }

        public Prism.Regions.NavigationParameters GetNavigationParameters()
        {
            return NavigationParametersFactory.CreateNavigationParameters(NavigationParameterData);
        }
    }
}

/*
 * Works with marketplace menu data strings of the form "MarketPlaceView" + separator + name. It
 * extracts the part after the last separator, builds the navigation command and parameters from
 * it, and upper-cases a name taken from a button parameter.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using Prism.Regions;
using System;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public class MarketPlaceNavigationHelper
    {
        private readonly string _marketPlaceURL = "MarketPlaceURL";
        private readonly int _marketplaceSeparatorLenth = CommonUIConsts.MarketplaceSeparator.Length;
        private readonly char _marketPlaceNameFromButtonParameterSeparator = '-';

        /// <summary>
        /// Checks the current module is a marketplace module or not
        /// </summary>
        public bool IsCurrentMarketPlace(string moduleName, string menuDataToCompare, string selectedMarketPlaceMenuData)
        {
            return string.Equals(moduleName, "MarketPlaceView")
                   && string.Equals(menuDataToCompare, selectedMarketPlaceMenuData);
        }

        public string GetExecuteCommand(string menuData, string moduleName, string marketPlaceUrl)
        {
            // The index points just past the last separator. For "MarketPlaceView" + separator +
            // "ABC", Substring(index) yields "ABC".
            int index = menuData.LastIndexOf(CommonUIConsts.MarketplaceSeparator) + _marketplaceSeparatorLenth;
            if (!string.Equals(menuData.Substring(index), moduleName))
            {
                // An empty string means the menu data belongs to a different module.
                return string.Empty;
            }

            return "MarketPlaceView" + CommonUIConsts.MarketplaceSeparator + marketPlaceUrl;
        }

        /// <summary>
        /// Gets the name of the current marketplace from after the last marketplace separator in the menu data
        /// </summary>
        public string GetCurrentMarketPlace(string menuData)
        {
            return menuData.Substring(menuData.LastIndexOf(CommonUIConsts.MarketplaceSeparator) + _marketplaceSeparatorLenth);
        }

        public Prism.Regions.NavigationParameters SetNavigationParameters(Prism.Regions.NavigationParameters navigationParameters, string data)
        {
            // The text after the last separator is stored under the "MarketPlaceURL" key. The same
            // collection is returned, so calls can be chained.
            navigationParameters.Add(_marketPlaceURL, data.Substring(data.LastIndexOf(CommonUIConsts.MarketplaceSeparator) + _marketplaceSeparatorLenth));
            return navigationParameters;
        }

        public string GetMarketPlaceNameFromButtonParameter(string buttonParameter)
        {
            // Takes the text before the first '-' and upper-cases it: "store-main" becomes
            // "STORE". A null parameter yields an empty string.
            return buttonParameter?.Split(_marketPlaceNameFromButtonParameterSeparator)[0].ToUpper() ?? string.Empty;
        }
    }
}

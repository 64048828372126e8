using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    /// <summary>
    /// Client-side state of the deals page: per item (by code name) whether it was seen, when the
    /// page was last visited, and which items the widget showed last, most recent first.
    /// </summary>
    public class DealsResponseDataConfig
    {
        private const int MAX_WIDGET_DISPLAYED_ITEMS = 10;

        public Dictionary<string, DealsContentItemConfig> DealsContentItemsConfig { get; set; } = new Dictionary<string, DealsContentItemConfig>();

        public DateTime LastCheckTime { get; set; }

        public List<string> LastWidgetDisplayedItemsCodes { get; set; } = new List<string>();

        public void UpdateLastWidgetDisplayedItemsCodes(string codeName)
        {
            if (LastWidgetDisplayedItemsCodes == null)
            {
                LastWidgetDisplayedItemsCodes = new List<string>();
            }
            LastWidgetDisplayedItemsCodes.Remove(codeName);
            LastWidgetDisplayedItemsCodes.Insert(0, codeName);
            if (LastWidgetDisplayedItemsCodes.Count > MAX_WIDGET_DISPLAYED_ITEMS)
            {
                LastWidgetDisplayedItemsCodes.RemoveRange(MAX_WIDGET_DISPLAYED_ITEMS, LastWidgetDisplayedItemsCodes.Count - MAX_WIDGET_DISPLAYED_ITEMS);
            }
        }
    }
}

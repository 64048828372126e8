/*
 * Holds the list of settings tabs in display order.
 */
using System.Collections.Generic;
using IXVEVO.Omen.SharedSettings.Properties;

namespace IXVEVO.Omen.SharedSettings.Models
{
    internal class PropertyPageTabList
    {
        /// <summary>
        /// Each instance builds eight new tabs, all starting inactive, with titles read from
        /// localized resources at construction, so the titles follow the resource culture in effect
        /// at that moment.
        /// </summary>
        public List<PropertyPageTab> _propertyPageTabs = new List<PropertyPageTab>
        {
            new PropertyPageTab(Resources.Title_Account_Details),
            new PropertyPageTab(Resources.Title_App_Privacy),
            new PropertyPageTab(Resources.Title_Social_Privacy),
            new PropertyPageTab(Resources.Title_Connectivity),
            new PropertyPageTab(Resources.Title_Direct_Calls),
            new PropertyPageTab(Resources.Title_Widget_Dashboard),
            new PropertyPageTab(Resources.Title_Platform_Linking),
            new PropertyPageTab(Resources.Title_App_Version),
        };
    }
}

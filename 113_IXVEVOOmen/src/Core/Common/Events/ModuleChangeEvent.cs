/*
 * Defines the payload and the Prism event used to announce a module change. The payload holds the
 * module's control name, its localized title and whether it needs login and shows a sub menu or
 * tab menu.
 */
using Prism.Events;
using System.Windows;

namespace IXVEVO.Omen.Core.Common.Events
{
    public struct ModuleInfo
    {
        /// <summary>
        /// The three flags are false when omitted. Being a struct, the info is copied to each
        /// subscriber, so one subscriber's changes are not seen by the others.
        /// </summary>
        public ModuleInfo(string name,
            string localizedTitle,
            bool loginRequired = false,
            bool showSubMenu = false,
            bool showTabMenu = false)
        {
            ControlName = name;
            LocalizedTitle = localizedTitle;
            LoginRequired = loginRequired;
            ShowSubMenu = showSubMenu;
            ShowTabMenu = showTabMenu;
        }

        public string ControlName { get; set; }

        public string LocalizedTitle { get; set; }

        public bool LoginRequired { get; set; }

        public bool ShowSubMenu { get; set; }

        public bool ShowTabMenu { get; set; }
    }

    public class ModuleChangeEvent : PubSubEvent<ModuleInfo>
    {
    }
}

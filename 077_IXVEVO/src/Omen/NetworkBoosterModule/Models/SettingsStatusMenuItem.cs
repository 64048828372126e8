/*
 * Status row implemented as a plain IMenuItem that does not derive from BindableBase. None of its
 * values raise change notifications, so later edits are not announced to a bound view. Besides the
 * usual members it carries extra data and description slots and its own ImageStyle.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using System.Windows;

namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    public class SettingsStatusMenuItem : IMenuItem
    {
        #region [Properties]
        public string MenuName { get; set; }
        public string MenuImage { get; set; }
        public string ChevronImage { get; set; }
        public Visibility IsChevronEnabled { get; set; }
        public Visibility IsSubMenuEnabled { get; set; }
        public string MenuImagePressed { get; set; }
        public string MenuData { get; set; }
        public DelegateCommand<string> MenuCommand { get; set; }
        public Style MenuStyle { get; set; }
        /// <summary>
        /// ImageStyle is a WPF Style separate from MenuStyle, so the image and the row can be
        /// styled independently.
        /// </summary>
        public Style ImageStyle { get; set; }
        public bool MenuEnabled { get; set; }
        public bool MenuChecked { get; set; }

        public bool MenuVisibility { get; set; }
        /// <summary>
        /// Extra data and description slots numbered 2 and 3 extend the unnumbered MenuData and
        /// MenuDescription.
        /// </summary>
        public string MenuData2 { get; set; }
        public string MenuData3 { get; set; }
        public string MenuDescription { get; set; }
        public string MenuDescription2 { get; set; }
        public string MenuDescription3 { get; set; }
        #endregion
        #region automation
        public string MenuAutomationId { get; set; }
        #endregion

        #region scalability
        public string BadgeImage { get; set; }
        public bool NewVisibility { get; set; }
        public string CriticalImage { get; set; }
        public bool CriticalVisibility { get; set; }
        public bool IsPrime { get; set; }
        public string HomeImage { get; set; }
        public bool LoginRequired { get; set; }
        public double MenuWidth { get; set; }
        #endregion
    }
}

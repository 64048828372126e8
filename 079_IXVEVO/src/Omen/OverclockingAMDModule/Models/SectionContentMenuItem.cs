/*
 * Groups one section's header, notify items, content items and container styles. It has no change
 * notification, so replacing a property after binding does not refresh the view. Only changes
 * inside ContentItemCollection are observed.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public class SectionContentMenuItem
    {
        public Style SectionContainerStyle { get; set; }

        public IMenuItem SectionHeader { get; set; }

        public IMenuItem SectionHeaderNotifyItem { get; set; }

        public ObservableCollection<IMenuItem> ContentItemCollection { get; set; }

        public Style SectionContentContainerStyle { get; set; }

        public IMenuItem ContentNotifyItem { get; set; }
    }
}

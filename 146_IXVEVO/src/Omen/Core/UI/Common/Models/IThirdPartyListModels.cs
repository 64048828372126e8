/*
 * Contracts for the list and menu UI. A data row is made of a name item, indicator and hover item
 * collections, and an attached object. A menu item carries text, images, WPF visibility and style,
 * a string command and state flags. A drag-state enumeration is also declared here.
 */
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public interface IOMENDataControlModel
    {
        IMenuItem DataName { get; set; }
        ObservableCollection<IMenuItem> DataIndicatorCollection { get; set; }
        ObservableCollection<IMenuItem> DataHoverCollection { get; set; }
        object DataObject { get; set; }

    }

    public interface IMenuItem
    {
        double MenuWidth { get; set; }
        string ChevronImage { get; set; }
        /// <summary>
        /// IsChevronEnabled and IsSubMenuEnabled are WPF Visibility values, while MenuVisibility,
        /// NewVisibility and CriticalVisibility are plain bools.
        /// </summary>
        Visibility IsChevronEnabled { get; set; }
        Visibility IsSubMenuEnabled { get; set; }
        string BadgeImage { get; set; }
        string CriticalImage { get; set; }
        string MenuAutomationId { get; set; }
        string MenuName { get; set; }
        string MenuImage { get; set; }
        string HomeImage { get; set; }
        string MenuImagePressed { get; set; }
        string MenuData { get; set; }
        DelegateCommand<string> MenuCommand { get; set; }

        Style MenuStyle { get; set; }

        bool MenuEnabled { get; set; }

        bool MenuChecked { get; set; }

        bool MenuVisibility { get; set; }

        bool NewVisibility{ get; set; }

        bool CriticalVisibility { get; set; }

        bool IsPrime { get; set; }

        bool LoginRequired { get; set; }

        string MenuDescription { get; set; }
    }



    public enum DragState
    {
        None,
        Begin,
        End,
        Process
    }
}

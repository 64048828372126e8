using Prism.Commands;
using System.Windows.Media;

namespace OMENOverlayLib.Models
{
    /// <summary>
    /// Interface for context menu item/
    /// </summary>
    public interface IMenuItem
    {
        /// <summary>
        /// To specify the automation id for the context menu item.
        /// </summary>
        string MenuAutomationId { get; set; }

        /// <summary>
        /// To specify the display name for the context menu item.
        /// </summary>
        string MenuName { get; set; }

        /// <summary>
        /// To specify the data object of the context menu item.
        /// </summary>
        string MenuData { get; set; }

        /// <summary>
        /// COMMUNITY PLUGINS: To specify the secondary data object of the context menu item.
        /// </summary>
        string MenuData2 { get; set; }

        /// <summary>
        /// To specfy the command of the context menu item.
        /// </summary>
        DelegateCommand<MenuItem> MenuCommand { get; set; }

        /// <summary>
        /// To specify the WPF style of the context menu item.
        /// </summary>
        System.Windows.Style MenuStyle { get; set; }

        /// <summary>
        /// To specify the enability of the context menu item.
        /// </summary>
        bool MenuEnabled { get; set; }

        /// <summary>
        /// To specify the check-state of the context menu item.
        /// Which is bounded by CHeckBox IsChecked property.
        /// </summary>
        bool MenuChecked { get; set; }

        /// <summary>
        /// To specify the description of the context menu item.
        /// </summary>
        string MenuDescription { get; set; }

        /// <summary>
        /// COMMUNITY PLUGINS: To specify text transparency of the context menu item.
        /// 
        /// NOTE: 0 (opaque) ~ 100 (transparent)
        /// </summary>
        double MenuTextTransparency { get; set; }

        /// <summary>
        /// COMMUNITY PLUGINS: To specify background transparency of the context menu item.
        /// 
        /// NOTE: 0 (opaque) ~ 100 (transparent)
        /// </summary>
        double MenuBGTransparency { get; set; }

        /// <summary>
        /// COMMUNITY PLUGINS: To specify the ImageSource of the context menu item.
        /// </summary>
        string MenuImageSource { get; set; }

        /// <summary>
        /// COMMUNITY PLUGINS: To specfy the tex color
        /// </summary>
        Brush MenuColor { get; set; }

        /// <summary>
        /// COMMUNITY PLUGINS: To specfy the tex color
        /// </summary>
        Brush MenuColorEx { get; set; }
    }
}

using System.Windows.Controls.Primitives;

namespace IXVEVO.Omen.Core.UI.Common.Extension
{
    /// <summary>
    /// Popup placed inside a view's tree (the game library's filter, group and cloud search menus).
    /// It adds nothing to Popup; views hand it to CommonUIHelpers.PopupMove so it follows the window.
    /// </summary>
    public class ChildPopup : Popup
    {
    }
}

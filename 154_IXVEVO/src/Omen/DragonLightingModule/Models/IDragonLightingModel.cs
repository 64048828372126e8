using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    /// <summary>
    /// Top-level model for the lighting module. It supplies the header, the top navigation menu and
    /// the root controls for the keyboard page and the chassis page. Both pages share one
    /// background image.
    /// </summary>
    public interface IDragonLightingModel
    {
        /// <summary>
        /// background image url
        /// </summary>
        string BackgroundImage { get; }

        /// <summary>
        /// get module header
        /// </summary>
        /// <returns></returns>
        IMenuItem GetModuleHeader();

        /// <summary>
        /// get Top navigation submenu;
        /// </summary>
        /// <returns></returns>
        ObservableCollection<IMenuItem> GetTopNavMenuCollection();

        /// <summary>
        /// get keyboard lighting control;
        /// </summary>
        /// <returns></returns>
        UIElement GetKeyboardLightingControl();

        /// <summary>
        /// get chassis lighting control;
        /// </summary>
        /// <returns></returns>
        UIElement GetChassisLightingControl();
    }
}

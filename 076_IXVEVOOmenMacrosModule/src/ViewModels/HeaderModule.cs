/*
 * Plain data for a module header: background image string, title item, top navigation items and a
 * mode menu. No property raises change notification, so the view sees only the values set before
 * it binds.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.MacrosModule.ViewModels
{
    public class HeaderModule : Core.UI.Common.ViewModels.IViewModelBase
    {
        // Background Image
        public string BackgroundImage { get; set; }

        public IMenuItem ModuleHeader { get; set; }

        // Top nav menu items
        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }

        public string ModeMenuLabel { get; set; }

        // Mode menu combo box items
        public ObservableCollection<IMenuItem> ModeMenuCollection { get; set; }
    }
}

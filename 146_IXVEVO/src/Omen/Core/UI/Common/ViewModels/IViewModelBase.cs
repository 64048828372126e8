/*
 * Base view model contract: a read-only background image, a module header, a top navigation menu
 * collection, and a labeled collection of mode menu items.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public interface IViewModelBase
    {
        string BackgroundImage { get; }
        IMenuItem ModuleHeader { get; set; }

        ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }

        string ModeMenuLabel { get; set; }

        ObservableCollection<IMenuItem> ModeMenuCollection { get; set; }
    }
}

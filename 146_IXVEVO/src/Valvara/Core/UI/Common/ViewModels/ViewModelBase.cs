/*
 * A plain implementation of IViewModelBase that holds the module header, the navigation and mode
 * menu collections and the mode label. BackgroundImage has only a getter and no initializer, so it
 * stays null.
 */
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class ViewModelBase : IViewModelBase
    {
        public string BackgroundImage { get; }
        public IMenuItem ModuleHeader { get; set; }
        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }
        public string ModeMenuLabel { get; set; }
        public ObservableCollection<IMenuItem> ModeMenuCollection { get; set; }
    }
}

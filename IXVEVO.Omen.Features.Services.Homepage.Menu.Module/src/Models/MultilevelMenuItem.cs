using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models
{
    /// <summary>
    /// A menu entry of the left navigation (gear or service) as the launch page receives it: the
    /// top-level item whose MenuName names the entry, and the second-level entries (the pages) under it.
    /// </summary>
    public class MultilevelMenuItem : BindableBase
    {
        private IMenuItem _topLevelMenuItem;

        public IMenuItem TopLevelMenuItem
        {
            get => _topLevelMenuItem;
            set => SetProperty(ref _topLevelMenuItem, value);
        }

        public ObservableCollection<IMenuItem> SecondLevelMenuCollection { get; } = new ObservableCollection<IMenuItem>();

        /// <summary>
        /// The promotions of a service entry; null or empty when the service has none.
        /// </summary>
        public ObservableCollection<IMenuItem> PromotionalCollection { get; set; }
    }
}

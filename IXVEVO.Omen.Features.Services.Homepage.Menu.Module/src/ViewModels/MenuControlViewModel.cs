using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Properties;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module.ViewModels
{
    /// <summary>
    /// View model of the left navigation (MenuControl) and of the tab menu (SubMenuControl): the
    /// gear buttons, each with its pages (SecondLevelMenuCollection). Clicking a page shows its
    /// view (the entry's MenuData) in the feature region and marks that entry as checked.
    /// </summary>
    public class MenuControlViewModel : BindableBase
    {
        private readonly IRegionManager _regionManager;
        private readonly MenuControlModel _menuControlModel;

        public MenuControlViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;
            MenuCommand = new DelegateCommand<string>(OnMenuCommand);
            _menuControlModel = new MenuControlModel(MenuCommand);

            // The device gear starts with the home page; the other pages are added as features are found.
            var deviceGear = new MultilevelMenuItem
            {
                TopLevelMenuItem = _menuControlModel.CreateMenuItem(Resources.Text_Home, CommonUIConsts.HomeControl),
            };
            deviceGear.SecondLevelMenuCollection.Add(_menuControlModel.CreateMenuItem(Resources.Text_Home, CommonUIConsts.HomeControl));
            GearButtonCollection.Add(deviceGear);
        }

        /// <summary>
        /// The gear buttons; the first one is this machine.
        /// </summary>
        public ObservableCollection<MultilevelMenuItem> GearButtonCollection { get; } = new ObservableCollection<MultilevelMenuItem>();

        /// <summary>
        /// Receives the MenuData (view name) of the clicked entry.
        /// </summary>
        public DelegateCommand<string> MenuCommand { get; }

        public MenuControlModel GetMenuControlModelInstaance()
        {
            return _menuControlModel;
        }

        private void OnMenuCommand(string viewName)
        {
            if (string.IsNullOrEmpty(viewName))
            {
                return;
            }

            foreach (var gear in GearButtonCollection)
            {
                foreach (var item in gear.SecondLevelMenuCollection)
                {
                    item.MenuChecked = item.MenuData == viewName;
                }
            }

            _regionManager.RequestNavigate(CommonRegionConsts.FeatureRegion, viewName);
        }
    }
}

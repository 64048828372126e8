/*
 * Drives a settings page with two top tabs, System and Wallpaper, that swap views inside
 * DraxSettingRegion. The constructor sets the header and subscribes to shell appearance changes,
 * which flip the main and mini visibility flags. The tab list is built on first read and then
 * cached. Each tab's command navigates the region to the view name held in that tab's MenuData.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.DraxSettingModule.Models;
using IXVEVO.Omen.DraxSettingModule.Properties;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.DraxSettingModule.ViewModels
{
    public class DraxSettingControlViewModel : BindableBase
    {
        private IRegionManager _regionManager;
        private ObservableCollection<IMenuItem> _topNavMenuCollection;
        private IMenuItem _moduleHeader;
        private bool _miniViewVisible;
        private bool _mainViewVisible;

        public DraxSettingControlViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;
            // ModuleHeaderItem builds a new item on every read, so the header is taken once here
            // and then kept.
            ModuleHeader = this.ModuleHeaderItem;
            // Until the first appearance event arrives, both visibility flags keep their default
            // value of false.
            OmenPubSubEventBase<ShellAppearanceChangedEvent, Core.UI.Common.Enums.ShellAppearanceEnum>.Instance.Subscribe(this.UpdateAppearance);
        }
        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/valvara-control-bgd-dark.png";
        public ObservableCollection<IMenuItem> TopNavMenuCollection
        {
            get
            {
                // Built once and cached, so later reads return the same item objects.
                if (_topNavMenuCollection == null)
                {
                    _topNavMenuCollection = this.GetTopNavMenuCollection();
                }
                return _topNavMenuCollection;
            }
        }

        public IMenuItem ModuleHeader 
        {
            get { return _moduleHeader; }
            set { this.SetProperty(ref _moduleHeader, value); }
        }
        public IMenuItem ModuleHeaderItem => new MenuItem()
        {
            MenuName = Resources.Text_Settings
        };


        public bool MiniViewVisible
        {
            get { return _miniViewVisible; }
            set { this.SetProperty(ref _miniViewVisible, value); }
        }

        public bool MainViewVisible
        {
            get { return _mainViewVisible; }
            set { this.SetProperty(ref _mainViewVisible, value); }
        }

        private DelegateCommand<string> _topNavMenuClickCommand;
        public DelegateCommand<string> TopNamMenuClickCommand =>
            _topNavMenuClickCommand ?? (_topNavMenuClickCommand = new DelegateCommand<string>(TopNavMenuClick));

        /// <summary>
        /// Both items share the group name DrxSetting, and the System item starts checked. MenuData
        /// holds the view name that is passed to TopNavMenuClick. It must match a view registered
        /// with DraxSettingRegion, such as the SettingControl and WallpaperControl views that the
        /// module registers. The style lookup with as gives null if the resource is not a Style.
        /// </summary>
        public ObservableCollection<IMenuItem> GetTopNavMenuCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = Resources.Text_SystemCapital,
                    MenuCommand = TopNamMenuClickCommand,
                    MenuChecked = true,
                    MenuGroupName = "DrxSetting",
                    MenuData = "SettingControl",
                    MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style
                },
                new MenuItem
                {
                    MenuName = Resources.Text_WallpaperCapital,
                    MenuCommand = TopNamMenuClickCommand,
                    MenuGroupName = "DrxSetting",
                    MenuData = "WallpaperControl",
                    MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style
                }
            };
        }
        /// <summary>
        /// Asks Prism to navigate DraxSettingRegion to the view named by the clicked tab's
        /// MenuData. For example, the Wallpaper tab passes WallpaperControl.
        /// </summary>
        private void TopNavMenuClick(string obj)
        {
            _regionManager.RequestNavigate("DraxSettingRegion", obj);
        }
        /// <summary>
        /// Values other than Regular and Drx leave both flags unchanged.
        /// </summary>
        private void UpdateAppearance(Core.UI.Common.Enums.ShellAppearanceEnum appearance)
        {
            switch (appearance)
            {
                case Core.UI.Common.Enums.ShellAppearanceEnum.Regular:
                    MainViewVisible = true;
                    MiniViewVisible = false;
                    break;
                case Core.UI.Common.Enums.ShellAppearanceEnum.Drx:
                    MainViewVisible = false;
                    MiniViewVisible = true;
                    break;
            }
        }
    }
}

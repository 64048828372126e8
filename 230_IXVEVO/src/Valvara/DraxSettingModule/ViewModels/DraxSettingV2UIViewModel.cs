/*
 * Backs the V2 settings page, offering System and Wallpaper tabs that navigate DraxSettingRegion,
 * and it follows shell appearance changes. It also takes part in Prism navigation. On arrival it
 * publishes its cached tab list through ThirdMenuChange and records a page view in analytics, and
 * on departure it publishes null in place of that list. A third flag, V2RegularViewVisibility, is
 * visible only in the compact Drx look.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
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
    public class DraxSettingV2UIViewModel : BindableBase, INavigationAware
    {
        private IRegionManager _regionManager;
        private ObservableCollection<IMenuItem> _topNavMenuCollection;
        private IMenuItem _moduleHeader;
        private bool _miniViewVisible;
        private bool _mainViewVisible;
        /// <summary>
        /// Starts Collapsed, so this view stays hidden until an appearance event selects Drx.
        /// </summary>
        private Visibility _v2RegularViewVisibility = Visibility.Collapsed;

        public DraxSettingV2UIViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;
            ModuleHeader = this.ModuleHeaderItem;
            // Appearance changes arrive through this shared event. Until the first one, the two
            // bool flags keep their default value of false.
            OmenPubSubEventBase<ShellAppearanceChangedEvent, Core.UI.Common.Enums.ShellAppearanceEnum>.Instance.Subscribe(this.UpdateAppearance);
        }
        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/valvara-control-bgd-dark.png"; 
        public ObservableCollection<IMenuItem> TopNavMenuCollection
        {
            get
            {
                // Cached after the first read, so OnNavigatedTo publishes the same item objects
                // each time the page is entered.
                if (_topNavMenuCollection == null)
                {
                    _topNavMenuCollection = GetTopNavMenuCollection();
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

        public Visibility V2RegularViewVisibility
        {
            get { return _v2RegularViewVisibility; }
            set { this.SetProperty(ref _v2RegularViewVisibility, value); }
        }

        private DelegateCommand<string> _topNavMenuClickCommand;
        public DelegateCommand<string> TopNamMenuClickCommand =>
            _topNavMenuClickCommand ?? (_topNavMenuClickCommand = new DelegateCommand<string>(TopNavMenuClick));

        /// <summary>
        /// The System icons come from application resources. FindResource throws if either key is
        /// missing, and ToString turns the resource it finds into the image path. The Wallpaper
        /// icons are fixed pack URIs. Both tabs share the group DrxSetting, and MenuData names the
        /// view that TopNavMenuClick navigates to.
        /// </summary>
        public ObservableCollection<IMenuItem> GetTopNavMenuCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = Resources.Text_SystemCapital,
                    MenuCommand = TopNamMenuClickCommand,
                    MenuImage =  Application.Current.FindResource("NetworkBooster_Setting_Inactive").ToString(),
                    MenuImagePressed =  Application.Current.FindResource("NetworkBooster_Setting_Active").ToString(),
                    MenuChecked = true,
                    MenuGroupName = "DrxSetting",
                    MenuData = "SettingControl",
                    MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style
                },
                new MenuItem
                {
                    MenuName = Resources.Text_WallpaperCapital,
                    MenuCommand = TopNamMenuClickCommand,
                    MenuImage =  "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Dragon/exterior_mode@3x.png",
                    MenuImagePressed =  "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Dragon/exterior_mode_active@3x.png",
                    MenuGroupName = "DrxSetting",
                    MenuData = "WallpaperControl",
                    MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style
                }
            };
        }
        /// <summary>
        /// Navigates DraxSettingRegion to the view named by the tab's MenuData. For example, the
        /// System tab passes SettingControl.
        /// </summary>
        private void TopNavMenuClick(string obj)
        {
            _regionManager.RequestNavigate("DraxSettingRegion", obj);
        }
        /// <summary>
        /// Regular shows only the main view. Drx shows the mini view and makes the V2 regular view
        /// visible. Other values change nothing.
        /// </summary>
        private void UpdateAppearance(Core.UI.Common.Enums.ShellAppearanceEnum appearance)
        {
            switch (appearance)
            {
                case Core.UI.Common.Enums.ShellAppearanceEnum.Regular:
                    MainViewVisible = true;
                    MiniViewVisible = false;
                    V2RegularViewVisibility = Visibility.Collapsed;
                    break;
                case Core.UI.Common.Enums.ShellAppearanceEnum.Drx:
                    MainViewVisible = false;
                    MiniViewVisible = true;
                    V2RegularViewVisibility = Visibility.Visible;
                    break;
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // This call sits outside the try block, so a failure here propagates to the navigation
            // call rather than being logged.
            Core.Common.Events.Mediator.EventAggregator.GetEvent<ThirdMenuChange>().Publish(TopNavMenuCollection);
            try
            {
                // A new GUID is made on every navigation and used as the client id for both
                // analytics calls, so the custom dimension and the view hit share one id.
                var clientId = System.Guid.NewGuid().ToString();
                var moduleName = "Setting";
                AnalyticsLocator.AnalyticsService.SetCustomDimension(clientId, 19, moduleName, false);
                AnalyticsLocator.AnalyticsService.TrackView(clientId, string.Format("/{0}", moduleName));
            }
            catch (System.Exception ex)
            {
                // Analytics errors are logged and swallowed, so entering the page still completes.
                OMENEventSource.Log.Error(string.Format("OnNavigatedTo, ex: {0}", ex.Message)); ;
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this existing instance for every navigation to this
            // view instead of creating a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Publishes null in place of the tab list sent by OnNavigatedTo, so subscribers learn
            // that the tabs no longer apply.
            Core.Common.Events.Mediator.EventAggregator.GetEvent<ThirdMenuChange>().Publish(null);
        }
    }
}

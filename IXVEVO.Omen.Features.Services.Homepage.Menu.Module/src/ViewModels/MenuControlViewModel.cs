using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Deals.Module.Constants;
using IXVEVO.Omen.Features.Services.Games.Common.Pipe;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Events;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Properties;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module.ViewModels
{
    /// <summary>
    /// View model of the left navigation (MenuControl) and of the tab menu (SubMenuControl): the
    /// gear buttons (this machine, then each accessory that arrives), each with its pages
    /// (SecondLevelMenuCollection), and the service entries. Showing a page, from a click or from a
    /// FeatureInitiatedNavigationEvent, loads the catalog module that registers it, navigates the
    /// feature region to it, marks its entry as checked and publishes ModuleChangeEvent.
    /// </summary>
    public class MenuControlViewModel : BindableBase
    {
        /// <summary>
        /// The navigation parameter that carries SubmenuData to a page (RewardsV3 reads it).
        /// </summary>
        private const string NAVIGATE_TO_KEY = "NavigateToKey";

        /// <summary>
        /// The count of new games the games background plug-in keeps for the menu.
        /// </summary>
        private const string NEW_GAMES_MENU_VALUE = "NewGamesMenuValue";

        private readonly IRegionManager _regionManager;
        private readonly IModuleCatalog _moduleCatalog;
        private readonly IModuleManager _moduleManager;
        private readonly IContainerExtension _container;
        private readonly MenuControlModel _menuControlModel;
        private SecurePipeServer _menuPipeServer;

        public MenuControlViewModel(IRegionManager regionManager, IModuleCatalog moduleCatalog, IModuleManager moduleManager, IContainerExtension container)
        {
            _regionManager = regionManager;
            _moduleCatalog = moduleCatalog;
            _moduleManager = moduleManager;
            _container = container;
            MenuCommand = new DelegateCommand<string>(OnMenuCommand);
            _menuControlModel = new MenuControlModel(MenuCommand);

            // This machine's gear: the pages of the device's features that the catalog loaded.
            var features = DeviceModel.DeviceType == DeviceEnums.DeviceType.None
                ? Enumerable.Empty<DeviceEnums.DeviceFeature>()
                : DeviceModel.Instance.GetDeviceFeatures(DeviceModel.DeviceType);
            var deviceName = DeviceModel.ThisDisplayname;
            GearButtonCollection.Add(CreateEntry(string.IsNullOrEmpty(deviceName) ? Resources.Text_Home : deviceName, CommonUIConsts.HomeControl,
                MenuPages.DevicePages(features, CatalogModules())));

            foreach (var (page, subPages) in MenuPages.ServicePages(CatalogModules()))
            {
                ServiceButtonCollection.Add(CreateEntry(GetMenuName(page), page, new[] { page }.Concat(subPages)));
            }

            OmenCommandCenterSettingsProvider.TryGetValueFromSettings(NEW_GAMES_MENU_VALUE, out int newGamesCount);
            SetNewCount("GameLauncherControl", newGamesCount);

            FeatureInitiatedNavigationEvent.Instance.Subscribe(OnFeatureInitiatedNavigation, ThreadOption.UIThread, true);
            Mediator.EventAggregator.GetEvent<InitializeModuleAndNavigateEvent>().Subscribe(OnInitializeModuleAndNavigate, ThreadOption.UIThread, true);
            InsertAccessoryFeatureEvent.Instance.Subscribe(OnInsertAccessoryFeature, ThreadOption.UIThread, true);

            // Accessories attached now, and each one plugged in later, get their gear.
            PublishAttachedAccessories();
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(OnDeviceChanged);
        }

        /// <summary>
        /// Announces every attached accessory; the menu skips one whose gear it already holds.
        /// </summary>
        private static void PublishAttachedAccessories()
        {
            foreach (AccessoryType accessory in Enum.GetValues(typeof(AccessoryType)))
            {
                if (DeviceModel.Instance.IsAccessoryAttached(accessory))
                {
                    InsertAccessoryFeatureEvent.Instance.Publish(accessory);
                }
            }
        }

        private void OnDeviceChanged(DeviceChangeEventObject obj)
        {
            if (obj.IsConnected)
            {
                PublishAttachedAccessories();
            }
        }

        /// <summary>
        /// The gear buttons; the first one is this machine.
        /// </summary>
        public ObservableCollection<MultilevelMenuItem> GearButtonCollection { get; } = new ObservableCollection<MultilevelMenuItem>();

        /// <summary>
        /// The service entries (games, optimizer, gallery, deals, ...) of the modules the catalog holds.
        /// </summary>
        public ObservableCollection<MultilevelMenuItem> ServiceButtonCollection { get; } = new ObservableCollection<MultilevelMenuItem>();

        /// <summary>
        /// Receives the MenuData (view name) of the clicked entry.
        /// </summary>
        public DelegateCommand<string> MenuCommand { get; }

        public MenuControlModel GetMenuControlModelInstaance()
        {
            return _menuControlModel;
        }

        /// <summary>
        /// Hands the gear and service lists to the home page, as copies: the home page adds its
        /// get-gear placeholder to the list it gets.
        /// </summary>
        public void PublishMenuLists()
        {
            Mediator.EventAggregator.GetEvent<GearListChanged>().Publish(new ObservableCollection<MultilevelMenuItem>(GearButtonCollection));
            Mediator.EventAggregator.GetEvent<ServiceListChanged>().Publish(new ObservableCollection<MultilevelMenuItem>(ServiceButtonCollection));
        }

        /// <summary>
        /// Serves the menu pipe that the games background plug-in (new games count) and the deals
        /// page (deals seen) send to.
        /// </summary>
        public void StartMenuPipeServer()
        {
            _menuPipeServer = new SecurePipeServer(CommonStr.MenuModulePipeServer, OnMenuPipeMessage, false, null, 3);
            _menuPipeServer.StartServer();
        }

        /// <summary>
        /// Applies a menu pipe message: the new games count on the games entry, or the deals seen.
        /// </summary>
        internal void HandleMenuPipeMessage(BasicBgRevMsg message)
        {
            if (message.FuncType == GamesPipeEventStr.NEW_GAMES_COUNT_CHANGED)
            {
                SetNewCount("GameLauncherControl", Convert.ToInt32(message.SendParameter ?? 0));
            }
            else if (message.FuncType == DealsConstants.DEALS_MENU_COUNT_MSG)
            {
                SetNewCount("DealsView", 0);
            }
        }

        private void OnMenuPipeMessage(object message)
        {
            if (message is BasicBgRevMsg menuMessage)
            {
                System.Windows.Application.Current?.Dispatcher.BeginInvoke(new Action(() => HandleMenuPipeMessage(menuMessage)));
            }
        }

        private void SetNewCount(string page, int count)
        {
            foreach (var item in ServiceButtonCollection.Where(s => s.TopLevelMenuItem.MenuData == page).Select(s => s.TopLevelMenuItem).OfType<MenuItem>())
            {
                item.NewUpdatesCount = count.ToString();
                item.NewUpdatesCountVisibility = count > 0;
                item.NewVisibility = false;
            }
        }

        private void OnMenuCommand(string viewName)
        {
            if (string.IsNullOrEmpty(viewName))
            {
                return;
            }

            try
            {
                // The active page may hold the navigation (e.g. unsaved changes); it continues it
                // through MenuCommand once the user decides.
                if (CommonUIHelpers.Instance.IsBlockModuleNavigate(CommonRegionConsts.FeatureRegion, MenuCommand, viewName))
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex, "IsBlockModuleNavigate");
            }

            NavigateTo(viewName, CommonRegionConsts.FeatureRegion, null);
        }

        /// <summary>
        /// Feature names the entry (a gear, a service or the page itself) and SubmenuData the page
        /// under it: a page SubmenuData names is shown; else Feature's page gets SubmenuData as
        /// NavigateToKey (RouteOf).
        /// </summary>
        private void OnFeatureInitiatedNavigation(FeatureInitiatedNavigationEventArgs args)
        {
            if (args == null || string.IsNullOrEmpty(args.Feature))
            {
                return;
            }

            var (page, navigateToKey) = MenuPages.RouteOf(args.Feature, args.SubmenuData);
            var parameters = new NavigationParameters();
            if (navigateToKey != null)
            {
                parameters.Add(NAVIGATE_TO_KEY, navigateToKey);
            }
            NavigateTo(page, CommonRegionConsts.FeatureRegion, parameters);
        }

        private void OnInitializeModuleAndNavigate(InitializeModuleAndNavigateEventData data)
        {
            if (data != null)
            {
                NavigateTo(data.View, string.IsNullOrEmpty(data.Region) ? CommonRegionConsts.FeatureRegion : data.Region, data.NavigationParams);
            }
        }

        /// <summary>
        /// An accessory's gear: the pages of its features whose module the catalog holds; added once.
        /// </summary>
        private void OnInsertAccessoryFeature(AccessoryType accessory)
        {
            var automationId = accessory.ToString();
            if (GearButtonCollection.Any(g => g.TopLevelMenuItem.MenuAutomationId == automationId))
            {
                return;
            }
            var features = DeviceModel.Instance.GetAccessoryFeatures(accessory).Select(f => f.ToString());
            var pages = MenuPages.AccessoryPages(features, CatalogModules());
            if (pages.Count == 0)
            {
                return;
            }
            var gear = CreateEntry(automationId.Replace('_', ' '), pages[0], pages);
            gear.TopLevelMenuItem.MenuAutomationId = automationId;
            GearButtonCollection.Add(gear);
            PublishMenuLists();
        }

        /// <summary>
        /// Loads the module of the page, navigates the region to the view that stands for it, marks
        /// its entry and tells the shell which page shows.
        /// </summary>
        public void NavigateTo(string page, string regionName, NavigationParameters parameters)
        {
            if (string.IsNullOrEmpty(page))
            {
                return;
            }

            var menuPage = MenuPages.MenuPageOf(page, MenuPageNames());
            try
            {
                LoadModuleOf(menuPage, regionName);
            }
            catch (Exception ex)
            {
                this.LogException(ex, "Loading the module of " + menuPage);
            }

            foreach (var item in GearButtonCollection.Concat(ServiceButtonCollection).SelectMany(g => g.SecondLevelMenuCollection))
            {
                item.MenuChecked = item.MenuData == menuPage;
            }

            _regionManager.RequestNavigate(regionName, ViewNameOf(menuPage, regionName), result =>
            {
                if (result.Result != true)
                {
                    this.LogError($"Navigation to {menuPage} in {regionName} failed: {result.Error}");
                    return;
                }
                Mediator.EventAggregator.GetEvent<ModuleChangeEvent>().Publish(new Core.Common.Events.ModuleInfo(menuPage, GetMenuTitle(menuPage)));
                if (menuPage == CommonUIConsts.MyHomeControl)
                {
                    // The home page's view model subscribes when it is created by this navigation.
                    PublishMenuLists();
                }
            }, parameters ?? new NavigationParameters());
        }

        /// <summary>
        /// Loads the catalog module of the page on demand. A module that picks its page
        /// (IInitializationAware) is told the page first; it and a module that adds a page per
        /// attached accessory are initialized again for a page they have not shown yet.
        /// </summary>
        private void LoadModuleOf(string page, string regionName)
        {
            var moduleName = MenuPages.ModuleOf(page, CatalogModules());
            var moduleInfo = _moduleCatalog.Modules.FirstOrDefault(m => m.ModuleName == moduleName);
            if (moduleInfo == null)
            {
                return;
            }

            var loaded = moduleInfo.State == ModuleState.Initialized;
            var type = Type.GetType(moduleInfo.ModuleType);
            var moduleType = type != null && type.IsGenericType ? type.GenericTypeArguments[0] : type;
            var isAware = moduleType != null && typeof(IInitializationAware).IsAssignableFrom(moduleType);
            if (isAware || MenuPages.AddsPagesPerAccessory(moduleName))
            {
                if (loaded && FindView(page, regionName) != null)
                {
                    return;
                }
                var module = (IModule)_container.Resolve(moduleType);
                (module as IInitializationAware)?.SetInitializeView(page);
                if (loaded)
                {
                    module.OnInitialized(_container);
                    return;
                }
            }

            if (!loaded)
            {
                _moduleManager.LoadModule(moduleName);
            }
        }

        /// <summary>
        /// The first name standing for the page that the region shows or the container can create.
        /// </summary>
        private string ViewNameOf(string page, string regionName)
        {
            foreach (var name in MenuPages.ViewNames(page))
            {
                if (FindView(name, regionName) != null || _container.IsRegistered(typeof(object), name))
                {
                    return name;
                }
            }
            return page;
        }

        private object FindView(string viewName, string regionName)
        {
            if (!_regionManager.Regions.ContainsRegionWithName(regionName))
            {
                return null;
            }
            var region = _regionManager.Regions[regionName];
            return region.GetView(viewName) ?? region.Views.FirstOrDefault(v => v.GetType().Name == viewName);
        }

        private ICollection<string> CatalogModules()
        {
            return new HashSet<string>(_moduleCatalog.Modules.Select(m => m.ModuleName));
        }

        private ICollection<string> MenuPageNames()
        {
            return new HashSet<string>(GearButtonCollection.Concat(ServiceButtonCollection)
                .SelectMany(g => g.SecondLevelMenuCollection).Select(i => i.MenuData));
        }

        private string GetMenuTitle(string page)
        {
            return GearButtonCollection.Concat(ServiceButtonCollection).SelectMany(g => g.SecondLevelMenuCollection)
                .FirstOrDefault(i => i.MenuData == page)?.MenuName ?? string.Empty;
        }

        private static string GetMenuName(string page)
        {
            return Resources.ResourceManager.GetString("Menu_" + page, Resources.Culture) ?? page;
        }

        private MultilevelMenuItem CreateEntry(string name, string data, IEnumerable<string> pages)
        {
            var entry = new MultilevelMenuItem
            {
                TopLevelMenuItem = new FirstLevelMenuItem
                {
                    MenuName = name,
                    MenuData = data,
                    MenuAutomationId = data,
                    MenuCommand = MenuCommand,
                    MenuEnabled = true,
                    MenuVisibility = true,
                },
            };
            foreach (var page in pages)
            {
                entry.SecondLevelMenuCollection.Add(_menuControlModel.CreateMenuItem(GetMenuName(page), page));
            }
            return entry;
        }
    }
}

/*
 * Base view model that gives the update screens Prism services and dispatcher-based region
 * navigation. Services come either from the global ServiceLocator and the running WPF
 * application's dispatcher, or from the constructor that takes them explicitly. NavigateTo and
 * CloseView queue their work with Dispatcher.BeginInvoke, so they return before the region changes
 * and can be called from worker threads. They do nothing when the region name is not registered.
 * Inside a region, views are identified by their type name.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using CommonServiceLocator;
using IXVEVO.Omen.Core.Common.Extensions;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.ViewModels;

public abstract class ViewModelBase : BindableBase
{
    private IContainerProvider _container;
    private IRegionManager _regionManager;
    private IEventAggregator _eventAggregator;

    public Dispatcher Dispatcher { get; set; }

    public IContainerProvider Container
    {
        get => _container;
        private set => SetProperty(ref _container, value);
    }

    public IRegionManager RegionManager
    {
        get => _regionManager;
        private set => SetProperty(ref _regionManager, value);
    }

    public IEventAggregator EventAggregator
    {
        get => _eventAggregator;
        private set => SetProperty(ref _eventAggregator, value);
    }

    /// <summary>
    /// Requires the ServiceLocator to be configured and Application.Current to exist; otherwise
    /// construction throws.
    /// </summary>
    protected ViewModelBase()
    {
        Container = ServiceLocator.Current.GetInstance<IContainerProvider>();
        RegionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
        EventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
        Dispatcher = Application.Current.Dispatcher;
    }

    protected ViewModelBase(IContainerProvider container, IRegionManager regionManager,
        IEventAggregator eventAggregator, Dispatcher dispatcher)
    {
        Container = container;
        RegionManager = regionManager;
        EventAggregator = eventAggregator;
        Dispatcher = dispatcher;
    }

    /// <summary>
    /// Creates TView with its public parameterless constructor. If a view with this name already
    /// exists, every view in the region is removed first, not just that one, so the region ends up
    /// holding only the new instance. Otherwise the new view is added beside the existing ones. The
    /// added view is then activated.
    /// </summary>
    public void NavigateTo<TView>(string regionName)
    {
        Dispatcher.BeginInvoke(new Action(() =>
        {
            this.LogInfo($"NavigateTo in Dispatcher view:{typeof(TView).Name}", nameof(NavigateTo));
            if (!RegionManager.Regions.ContainsRegionWithName(regionName))
                return;

            var viewName = typeof(TView).Name;
            var region = RegionManager.Regions[regionName];

            if (region.GetView(viewName) is not TView)
            {
                region.Add(Activator.CreateInstance<TView>(), viewName);
            }
            else
            {
                region.RemoveAll();
                region.Add(Activator.CreateInstance<TView>(), viewName);
            }
            if (region.GetView(viewName) is TView view)
            {
                region.Activate(view);
            }
        }));
    }

    /// <summary>
    /// Follows the same flow as the generic overload, but args select the TView constructor; if no
    /// constructor matches them in number and types, Activator throws inside the dispatcher
    /// callback.
    /// </summary>
    public void NavigateTo<TView>(string regionName, params object[] args)
    {
        Dispatcher.BeginInvoke(new Action(() =>
        {
            this.LogInfo($"NavigateTo in Dispatcher view:{typeof(TView).Name}", nameof(NavigateTo));
            if (!RegionManager.Regions.ContainsRegionWithName(regionName))
                return;

            var viewName = typeof(TView).Name;
            var region = RegionManager.Regions[regionName];

            if (region.GetView(viewName) is not TView)
            {
                region.Add(Activator.CreateInstance(typeof(TView), args), viewName);
            }
            else
            {
                region.RemoveAll();
                region.Add(Activator.CreateInstance(typeof(TView), args), viewName);
            }
            if (region.GetView(viewName) is TView view)
            {
                region.Activate(view);
            }
        }));
    }

    /// <summary>
    /// Unlike the generic overloads, this replaces only the earlier view registered under type.Name
    /// and leaves the region's other views in place before adding and activating the new one.
    /// </summary>
    public void NavigateTo(string regionName, Type type, params object[] args)
    {
        Dispatcher.BeginInvoke(new Action(() =>
        {
            this.LogInfo($"NavigateTo in Dispatcher view:{type.Name}", nameof(NavigateTo));
            if (!RegionManager.Regions.ContainsRegionWithName(regionName))
                return;

            var region = RegionManager.Regions[regionName];
            var preViewType = region.GetView(type.Name);
            if (preViewType == null)
            {
                region.Add(Activator.CreateInstance(type, args), type.Name);
            }
            else
            {
                region.Remove(preViewType);
                region.Add(Activator.CreateInstance(type, args), type.Name);
            }

            var view = region.GetView(type.Name);
            if (view.GetType() != null)
            {
                region.Activate(view);
            }
        }));
    }

    /// <summary>
    /// Runs synchronously on the caller's thread, so a NavigateTo or CloseView still queued on the
    /// dispatcher is not yet reflected. True means a TView is present in the region, whether or not
    /// it is active.
    /// </summary>
    public bool IsVisible<TView>(string regionName)
    {
        if (RegionManager.Regions.ContainsRegionWithName(regionName))
        {
            var viewName = typeof(TView).Name;
            if (RegionManager.Regions[regionName].GetView(viewName) is TView)
            {
                return true;
            }
        }

        return false;
    }

    public void CloseView<TView>(string regionName)
    {
        Dispatcher.BeginInvoke(new Action(() =>
        {
            this.LogInfo($"CloseView in Dispatcher view:{typeof(TView).Name}", nameof(CloseView));
            if (!RegionManager.Regions.ContainsRegionWithName(regionName))
                return;

            var viewName = typeof(TView).Name;
            var region = RegionManager.Regions[regionName];

            // Acts only when the named view is a TView; a missing view leaves the region
            // unchanged.
            if (region.GetView(viewName) is TView view)
            {
                region.Deactivate(view);
                region.Remove(view);
            }
        }));
    }

    public void CloseView(string regionName, Type type)
    {
        Dispatcher.BeginInvoke(new Action(() =>
        {
            this.LogInfo($"CloseView in Dispatcher view:{type.Name}", nameof(CloseView));
            if (!RegionManager.Regions.ContainsRegionWithName(regionName))
                return;

            var region = RegionManager.Regions[regionName];
            var view = region.GetView(type.Name);
            // Matches by type.Name alone, without checking that the found view's actual type is
            // the given type.
            if (view != null)
            {
                var viewType = view.GetType();
                if (viewType != null)
                {
                    region.Deactivate(view);
                    region.Remove(view);
                }
            }
        }));
    }
}

// Stand-in for Prism 7.2 (Prism.Wpf): regions (Region, SingleActiveRegion, AllActiveRegion) with the default
// region behaviours built in: IActiveAware on activation, IRegionMemberLifetime.KeepAlive on deactivation,
// RegionManager scope on added views and view discovery through the region view registry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Prism.Regions
{
    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    internal sealed class ViewsCollection : IViewsCollection
    {
        private readonly List<object> _items = new List<object>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public bool Contains(object value) => _items.Contains(value);

        public IEnumerator<object> GetEnumerator() => _items.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal void Add(object item)
        {
            _items.Add(item);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, _items.Count - 1));
        }

        internal void Remove(object item)
        {
            var index = _items.IndexOf(item);
            if (index < 0) return;
            _items.RemoveAt(index);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }
    }

    public interface IRegion : INavigateAsync
    {
        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        string Name { get; set; }

        IRegionManager RegionManager { get; set; }

        IRegionNavigationService NavigationService { get; set; }

        IRegionManager Add(object view);

        IRegionManager Add(object view, string viewName);

        IRegionManager Add(object view, string viewName, bool createRegionManagerScope);

        void Remove(object view);

        void RemoveAll();

        void Activate(object view);

        void Deactivate(object view);

        object GetView(string viewName);
    }

    public class Region : IRegion
    {
        private sealed class ItemMetadata
        {
            public object Item;
            public string Name;
            public bool IsActive;
        }

        private readonly List<ItemMetadata> _items = new List<ItemMetadata>();
        private readonly ViewsCollection _views = new ViewsCollection();
        private readonly ViewsCollection _activeViews = new ViewsCollection();
        private string _name;
        private IRegionNavigationService _navigationService;

        public Region()
        {
            _activeViews.CollectionChanged += OnActiveViewsChanged;
        }

        public virtual IViewsCollection Views => _views;

        public virtual IViewsCollection ActiveViews => _activeViews;

        public string Name
        {
            get => _name;
            set
            {
                if (_name != null && _name != value)
                {
                    throw new InvalidOperationException($"Cannot change the region name once is set. The current region name is '{_name}'.");
                }
                _name = value;
            }
        }

        public IRegionManager RegionManager { get; set; }

        public IRegionNavigationService NavigationService
        {
            get
            {
                if (_navigationService == null)
                {
                    _navigationService = PrismServices.TryResolve<IRegionNavigationService>() ?? new RegionNavigationService(null);
                    _navigationService.Region = this;
                }
                return _navigationService;
            }
            set => _navigationService = value;
        }

        public IRegionManager Add(object view) => AddCore(view, null, RegionManager);

        public IRegionManager Add(object view, string viewName)
        {
            if (string.IsNullOrEmpty(viewName))
            {
                throw new ArgumentException("The provided String argument viewName must not be null or empty.", nameof(viewName));
            }
            return AddCore(view, viewName, RegionManager);
        }

        public IRegionManager Add(object view, string viewName, bool createRegionManagerScope) =>
            AddCore(view, viewName, createRegionManagerScope ? RegionManager.CreateRegionManager() : RegionManager);

        internal virtual IRegionManager AddCore(object view, string viewName, IRegionManager manager)
        {
            if (_items.Any(x => x.Item == view))
            {
                throw new InvalidOperationException("View already exists in region.");
            }
            if (viewName != null && _items.Any(x => x.Name == viewName))
            {
                throw new InvalidOperationException($"View with name '{viewName}' already exists in the region.");
            }
            if (view is DependencyObject dependencyObject && manager != null)
            {
                Regions.RegionManager.SetRegionManager(dependencyObject, manager);
            }
            _items.Add(new ItemMetadata { Item = view, Name = viewName });
            _views.Add(view);
            return manager;
        }

        public virtual void Remove(object view)
        {
            var metadata = GetMetadataOrThrow(view);
            _items.Remove(metadata);
            if (metadata.IsActive)
            {
                metadata.IsActive = false;
                _activeViews.Remove(view);
            }
            _views.Remove(view);
            if (view is DependencyObject dependencyObject && Regions.RegionManager.GetRegionManager(dependencyObject) == RegionManager)
            {
                dependencyObject.ClearValue(Regions.RegionManager.RegionManagerProperty);
            }
        }

        public void RemoveAll()
        {
            foreach (var view in _items.Select(x => x.Item).ToList())
            {
                if (_items.Any(x => x.Item == view))
                {
                    Remove(view);
                }
            }
        }

        public virtual void Activate(object view)
        {
            var metadata = GetMetadataOrThrow(view);
            if (!metadata.IsActive)
            {
                metadata.IsActive = true;
                _activeViews.Add(view);
            }
        }

        public virtual void Deactivate(object view)
        {
            var metadata = GetMetadataOrThrow(view);
            if (metadata.IsActive)
            {
                metadata.IsActive = false;
                _activeViews.Remove(view);
            }
        }

        public virtual object GetView(string viewName)
        {
            if (string.IsNullOrEmpty(viewName))
            {
                throw new ArgumentException("The provided String argument viewName must not be null or empty.", nameof(viewName));
            }
            return _items.FirstOrDefault(x => x.Name == viewName)?.Item;
        }

        public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback) =>
            RequestNavigate(target, navigationCallback, null);

        public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters) =>
            NavigationService.RequestNavigate(target, navigationCallback, navigationParameters);

        private ItemMetadata GetMetadataOrThrow(object view)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            return _items.FirstOrDefault(x => x.Item == view)
                   ?? throw new ArgumentException("The region does not contain the specified view.", nameof(view));
        }

        // IActiveAware on the view and its DataContext follows activation; a deactivated view whose
        // view or DataContext says KeepAlive = false leaves the region.
        private void OnActiveViewsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems) InvokeOnViewAndViewModel<IActiveAware>(item, a => a.IsActive = true);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    InvokeOnViewAndViewModel<IActiveAware>(item, a => a.IsActive = false);
                    if (!ShouldKeepAlive(item) && _items.Any(x => x.Item == item))
                    {
                        Remove(item);
                    }
                }
            }
        }

        private static bool ShouldKeepAlive(object view)
        {
            if (view is IRegionMemberLifetime lifetime) return lifetime.KeepAlive;
            if (view is FrameworkElement element && element.DataContext is IRegionMemberLifetime vmLifetime) return vmLifetime.KeepAlive;
            return true;
        }

        internal static void InvokeOnViewAndViewModel<T>(object view, Action<T> action) where T : class
        {
            if (view is T viewAsT) action(viewAsT);
            if (view is FrameworkElement element && element.DataContext is T viewModelAsT) action(viewModelAsT);
        }

        // View discovery: views registered for this region's name are created and added.
        internal void AddRegisteredView(object view)
        {
            if (view != null && !_items.Any(x => x.Item == view))
            {
                Add(view);
            }
        }
    }

    public class SingleActiveRegion : Region
    {
        public override void Activate(object view)
        {
            var currentActiveView = ActiveViews.FirstOrDefault();
            if (currentActiveView != null && currentActiveView != view && Views.Contains(currentActiveView))
            {
                Deactivate(currentActiveView);
            }
            base.Activate(view);
        }
    }

    public class AllActiveRegion : Region
    {
        internal override IRegionManager AddCore(object view, string viewName, IRegionManager manager)
        {
            manager = base.AddCore(view, viewName, manager);
            base.Activate(view);
            return manager;
        }

        public override void Deactivate(object view)
        {
            throw new InvalidOperationException("Deactivation is not possible in this type of region.");
        }
    }
}

// Stand-in for Prism 7.2 (Prism.Wpf): IRegionManager, RegionManager (attached RegionName / RegionManager
// properties, delayed region creation and registration) and the region collection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Prism.Regions
{
    public interface IRegionCollection : IEnumerable<IRegion>
    {
        IRegion this[string regionName] { get; }

        void Add(IRegion region);

        bool Remove(string regionName);

        bool ContainsRegionWithName(string regionName);
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        IRegionManager CreateRegionManager();

        IRegionManager AddToRegion(string regionName, object view);

        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);

        IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);

        void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback);

        void RequestNavigate(string regionName, Uri source);

        void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback);

        void RequestNavigate(string regionName, string source);

        void RequestNavigate(string regionName, Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);

        void RequestNavigate(string regionName, string target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);

        void RequestNavigate(string regionName, Uri target, NavigationParameters navigationParameters);

        void RequestNavigate(string regionName, string target, NavigationParameters navigationParameters);
    }

    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnSetRegionNameCallback));

        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.RegisterAttached("RegionManager", typeof(IRegionManager), typeof(RegionManager), null);

        private static readonly DependencyProperty ObservableRegionProperty =
            DependencyProperty.RegisterAttached("ObservableRegion", typeof(IRegion), typeof(RegionManager), null);

        // Hosts whose region is not yet created or not yet registered with a region manager.
        private static readonly List<WeakReference<DependencyObject>> _pendingTargets = new List<WeakReference<DependencyObject>>();

        public RegionManager()
        {
            Regions = new RegionCollection(this);
        }

        public IRegionCollection Regions { get; }

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            if (regionTarget == null) throw new ArgumentNullException(nameof(regionTarget));
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            if (regionTarget == null) throw new ArgumentNullException(nameof(regionTarget));
            return regionTarget.GetValue(RegionNameProperty) as string;
        }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            return (IRegionManager)target.GetValue(RegionManagerProperty);
        }

        public static void SetRegionManager(DependencyObject target, IRegionManager value)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            target.SetValue(RegionManagerProperty, value);
        }

        private static void OnSetRegionNameCallback(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            if (DesignerProperties.GetIsInDesignMode(element) || args.NewValue == null) return;
            lock (_pendingTargets)
            {
                if (_pendingTargets.Any(w => w.TryGetTarget(out var t) && t == element)) return;
                _pendingTargets.Add(new WeakReference<DependencyObject>(element));
            }
            if (element is FrameworkElement frameworkElement)
            {
                frameworkElement.Loaded += OnTargetLoaded;
            }
        }

        private static void OnTargetLoaded(object sender, RoutedEventArgs e) => TryCreateRegion((DependencyObject)sender);

        // Creates the regions of hosts that have a region name and registers them with the region
        // manager found on the host or its ancestors.
        public static void UpdateRegions()
        {
            List<DependencyObject> targets;
            lock (_pendingTargets)
            {
                _pendingTargets.RemoveAll(w => !w.TryGetTarget(out _));
                targets = _pendingTargets.Select(w => w.TryGetTarget(out var t) ? t : null).Where(t => t != null).ToList();
            }
            foreach (var target in targets)
            {
                TryCreateRegion(target);
            }
        }

        private static void TryCreateRegion(DependencyObject target)
        {
            if (!target.CheckAccess()) return;
            var region = (IRegion)target.GetValue(ObservableRegionProperty);
            var created = false;
            if (region == null)
            {
                var regionName = GetRegionName(target);
                if (regionName == null) return;
                var mappings = PrismServices.TryResolve<RegionAdapterMappings>() ?? RegionAdapterMappings.Default;
                region = mappings.GetMapping(target.GetType()).Initialize(target, regionName);
                target.SetValue(ObservableRegionProperty, region);
                created = true;
            }
            if (region.RegionManager == null)
            {
                var regionManager = FindRegionManager(target);
                if (regionManager != null)
                {
                    regionManager.Regions.Add(region);
                }
            }
            if (region.RegionManager != null)
            {
                lock (_pendingTargets)
                {
                    _pendingTargets.RemoveAll(w => !w.TryGetTarget(out var t) || t == target);
                }
                if (target is FrameworkElement frameworkElement)
                {
                    frameworkElement.Loaded -= OnTargetLoaded;
                }
            }
            if (created && region is Region concreteRegion)
            {
                RegionViewRegistry.Current?.StartPopulating(concreteRegion);
            }
        }

        private static IRegionManager FindRegionManager(DependencyObject dependencyObject)
        {
            while (dependencyObject != null)
            {
                var regionManager = GetRegionManager(dependencyObject);
                if (regionManager != null) return regionManager;
                var parent = LogicalTreeHelper.GetParent(dependencyObject);
                if (parent == null && (dependencyObject is Visual || dependencyObject is Visual3D))
                {
                    parent = VisualTreeHelper.GetParent(dependencyObject);
                }
                dependencyObject = parent;
            }
            return null;
        }

        public IRegionManager CreateRegionManager() => new RegionManager();

        public IRegionManager AddToRegion(string regionName, object view)
        {
            if (!Regions.ContainsRegionWithName(regionName))
            {
                throw new ArgumentException($"The region manager does not contain the {regionName} region.");
            }
            return Regions[regionName].Add(view);
        }

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            RegionViewRegistry.Current.RegisterViewWithRegion(regionName, viewType);
            return this;
        }

        public IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            RegionViewRegistry.Current.RegisterViewWithRegion(regionName, getContentDelegate);
            return this;
        }

        public void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback) =>
            RequestNavigate(regionName, source, navigationCallback, null);

        public void RequestNavigate(string regionName, Uri source) => RequestNavigate(regionName, source, _ => { });

        public void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback) =>
            RequestNavigate(regionName, new Uri(source, UriKind.RelativeOrAbsolute), navigationCallback);

        public void RequestNavigate(string regionName, string source) => RequestNavigate(regionName, source, _ => { });

        public void RequestNavigate(string regionName, Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            if (navigationCallback == null) throw new ArgumentNullException(nameof(navigationCallback));
            if (Regions.ContainsRegionWithName(regionName))
            {
                Regions[regionName].RequestNavigate(target, navigationCallback, navigationParameters);
            }
            else
            {
                navigationCallback(new NavigationResult(new NavigationContext(null, target, navigationParameters), false));
            }
        }

        public void RequestNavigate(string regionName, string target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters) =>
            RequestNavigate(regionName, new Uri(target, UriKind.RelativeOrAbsolute), navigationCallback, navigationParameters);

        public void RequestNavigate(string regionName, Uri target, NavigationParameters navigationParameters) =>
            RequestNavigate(regionName, target, _ => { }, navigationParameters);

        public void RequestNavigate(string regionName, string target, NavigationParameters navigationParameters) =>
            RequestNavigate(regionName, new Uri(target, UriKind.RelativeOrAbsolute), _ => { }, navigationParameters);

        private sealed class RegionCollection : IRegionCollection
        {
            private readonly IRegionManager _regionManager;
            private readonly List<IRegion> _regions = new List<IRegion>();

            public RegionCollection(IRegionManager regionManager)
            {
                _regionManager = regionManager;
            }

            public IEnumerator<IRegion> GetEnumerator()
            {
                UpdateRegions();
                lock (_regions) return _regions.ToList().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            public IRegion this[string regionName]
            {
                get
                {
                    UpdateRegions();
                    return GetRegionByName(regionName)
                           ?? throw new KeyNotFoundException($"The region manager does not contain the {regionName} region.");
                }
            }

            public void Add(IRegion region)
            {
                if (region == null) throw new ArgumentNullException(nameof(region));
                if (region.Name == null) throw new InvalidOperationException("The Name property of the region must be set before it is added to the region manager.");
                lock (_regions)
                {
                    if (GetRegionByName(region.Name) != null)
                    {
                        throw new ArgumentException($"Region with the given name is already registered: {region.Name}");
                    }
                    _regions.Add(region);
                }
                region.RegionManager = _regionManager;
            }

            public bool Remove(string regionName)
            {
                IRegion region;
                lock (_regions)
                {
                    region = GetRegionByName(regionName);
                    if (region == null) return false;
                    _regions.Remove(region);
                }
                region.RegionManager = null;
                return true;
            }

            public bool ContainsRegionWithName(string regionName)
            {
                UpdateRegions();
                return GetRegionByName(regionName) != null;
            }

            private IRegion GetRegionByName(string regionName)
            {
                lock (_regions) return _regions.FirstOrDefault(r => r.Name == regionName);
            }
        }
    }
}

// Stand-in for Prism 7.2 (Prism.Wpf): region view registry (RegisterViewWithRegion view discovery).
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Regions
{
    public interface IRegionViewRegistry
    {
        void RegisterViewWithRegion(string regionName, Type viewType);

        void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);

        IEnumerable<object> GetContents(string regionName);
    }

    public class RegionViewRegistry : IRegionViewRegistry
    {
        private static RegionViewRegistry _fallback;
        private readonly IContainerProvider _container;
        private readonly List<KeyValuePair<string, Func<object>>> _registrations = new List<KeyValuePair<string, Func<object>>>();
        private readonly List<WeakReference<Region>> _regions = new List<WeakReference<Region>>();

        public RegionViewRegistry(IContainerProvider container)
        {
            _container = container;
        }

        internal static RegionViewRegistry Current =>
            PrismServices.TryResolve<IRegionViewRegistry>() as RegionViewRegistry ?? (_fallback ??= new RegionViewRegistry(null));

        public void RegisterViewWithRegion(string regionName, Type viewType) =>
            RegisterViewWithRegion(regionName, () => CreateInstance(viewType));

        public void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            lock (_registrations)
            {
                _registrations.Add(new KeyValuePair<string, Func<object>>(regionName, getContentDelegate));
            }
            foreach (var region in LiveRegions().Where(r => r.Name == regionName))
            {
                region.AddRegisteredView(getContentDelegate());
            }
        }

        public IEnumerable<object> GetContents(string regionName)
        {
            List<Func<object>> factories;
            lock (_registrations)
            {
                factories = _registrations.Where(r => r.Key == regionName).Select(r => r.Value).ToList();
            }
            return factories.Select(f => f()).ToList();
        }

        internal void StartPopulating(Region region)
        {
            foreach (var view in GetContents(region.Name))
            {
                region.AddRegisteredView(view);
            }
            lock (_regions)
            {
                _regions.Add(new WeakReference<Region>(region));
            }
        }

        private List<Region> LiveRegions()
        {
            lock (_regions)
            {
                _regions.RemoveAll(w => !w.TryGetTarget(out _));
                return _regions.Select(w => w.TryGetTarget(out var r) ? r : null).Where(r => r != null).ToList();
            }
        }

        protected virtual object CreateInstance(Type type)
        {
            var view = _container != null ? _container.Resolve(type) : Activator.CreateInstance(type);
            ViewModelLocator.AutowireIfNeeded(view);
            return view;
        }
    }
}

// Stand-in for Prism 7.2 (Prism.Wpf): region adapters for ContentControl, Selector and ItemsControl hosts and
// the host-type -> adapter mappings.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Prism.Regions
{
    public interface IRegionAdapter
    {
        IRegion Initialize(object regionTarget, string regionName);
    }

    public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
    {
        public IRegion Initialize(T regionTarget, string regionName)
        {
            if (regionTarget == null) throw new ArgumentNullException(nameof(regionTarget));
            var region = CreateRegion();
            region.Name = regionName;
            Adapt(region, regionTarget);
            return region;
        }

        IRegion IRegionAdapter.Initialize(object regionTarget, string regionName) => Initialize((T)regionTarget, regionName);

        protected abstract void Adapt(IRegion region, T regionTarget);

        protected abstract IRegion CreateRegion();
    }

    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> _mappings = new Dictionary<Type, IRegionAdapter>();

        internal static readonly RegionAdapterMappings Default = CreateDefault();

        internal static RegionAdapterMappings CreateDefault()
        {
            var mappings = new RegionAdapterMappings();
            mappings.RegisterDefaultMappings();
            return mappings;
        }

        internal void RegisterDefaultMappings()
        {
            RegisterMapping(typeof(Selector), new SelectorRegionAdapter());
            RegisterMapping(typeof(ItemsControl), new ItemsControlRegionAdapter());
            RegisterMapping(typeof(ContentControl), new ContentControlRegionAdapter());
        }

        public void RegisterMapping(Type controlType, IRegionAdapter adapter)
        {
            if (_mappings.ContainsKey(controlType))
            {
                throw new InvalidOperationException($"Mapping with the given type is already registered: {controlType}");
            }
            _mappings[controlType] = adapter;
        }

        public IRegionAdapter GetMapping(Type controlType)
        {
            for (var type = controlType; type != null; type = type.BaseType)
            {
                if (_mappings.TryGetValue(type, out var adapter)) return adapter;
            }
            throw new KeyNotFoundException($"No region adapter is registered for the type {controlType}.");
        }
    }

    public class ContentControlRegionAdapter : RegionAdapterBase<ContentControl>
    {
        protected override void Adapt(IRegion region, ContentControl regionTarget)
        {
            region.ActiveViews.CollectionChanged += (s, e) => regionTarget.Content = region.ActiveViews.FirstOrDefault();
            region.Views.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add && !region.ActiveViews.Any())
                {
                    region.Activate(e.NewItems[0]);
                }
            };
        }

        protected override IRegion CreateRegion() => new SingleActiveRegion();
    }

    public class ItemsControlRegionAdapter : RegionAdapterBase<ItemsControl>
    {
        protected override void Adapt(IRegion region, ItemsControl regionTarget) => SyncItems(region, regionTarget);

        protected override IRegion CreateRegion() => new AllActiveRegion();

        // Keeps the host's Items equal to the region's Views.
        internal static void SyncItems(IRegion region, ItemsControl host)
        {
            foreach (var view in region.Views)
            {
                host.Items.Add(view);
            }
            region.Views.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    var index = e.NewStartingIndex;
                    foreach (var item in e.NewItems)
                    {
                        if (index >= 0 && index <= host.Items.Count) host.Items.Insert(index++, item);
                        else host.Items.Add(item);
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    foreach (var item in e.OldItems) host.Items.Remove(item);
                }
            };
        }
    }

    public class SelectorRegionAdapter : RegionAdapterBase<Selector>
    {
        protected override void Adapt(IRegion region, Selector regionTarget)
        {
            var updating = false;
            ItemsControlRegionAdapter.SyncItems(region, regionTarget);
            region.ActiveViews.CollectionChanged += (s, e) =>
            {
                if (updating) return;
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    var selected = regionTarget.SelectedItem;
                    if (selected != null && selected != e.NewItems[0] && region.ActiveViews.Contains(selected))
                    {
                        region.Deactivate(selected);
                    }
                    regionTarget.SelectedItem = e.NewItems[0];
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems.Contains(regionTarget.SelectedItem))
                {
                    regionTarget.SelectedItem = null;
                }
            };
            regionTarget.SelectionChanged += (s, e) =>
            {
                if (e.OriginalSource != s) return;
                updating = true;
                try
                {
                    foreach (var item in e.RemovedItems)
                    {
                        if (region.Views.Contains(item) && region.ActiveViews.Contains(item)) region.Deactivate(item);
                    }
                    foreach (var item in e.AddedItems)
                    {
                        if (region.Views.Contains(item) && !region.ActiveViews.Contains(item)) region.Activate(item);
                    }
                }
                finally
                {
                    updating = false;
                }
            };
        }

        protected override IRegion CreateRegion() => new Region();
    }
}

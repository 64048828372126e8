/*
 * Dashboard widget that shows one deal picked from the shared deals response. UpdateNewMetaData
 * walks all categories recursively into a code-name dictionary plus an item-to-category map. It
 * then picks the item to display and saves its code name in the persisted config so later picks
 * avoid repeats. It runs on UpdateNewMetaDataEvent only while nothing is shown, and after
 * RefreshCommand's fetch. Network status drives IsNetworkAvailable, which starts a metadata fetch
 * when connectivity turns on with no response loaded. ItemNavigateCommand either claims the deal
 * or opens the deals view on the item's category.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Controls.Models.Widgets;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Deals.Module.Commons;
using IXVEVO.Omen.Features.Services.Deals.Module.Events;
using IXVEVO.Omen.Features.Services.Deals.Module.Properties;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.IO.Abstractions;
using IXVEVO.Omen.Logger;

namespace IXVEVO.Omen.Features.Services.Deals.Module.ViewModels.Widget
{
    public class DealsWidgetViewModel : BindableBase, IWidget
    {
        public int Id { get; set; }
        public string Name => Resources.TopDealsWidgetTitle.ToUpperInvariant();
        public int Width { get; set; }
        public int Height { get; set; }

        private bool _isNetworkAvailable;
        /// <summary>
        /// Computed from two properties, so both setters raise its change notification by hand.
        /// </summary>
        public bool IsDataAvailable => IsNetworkAvailable && CurrentDealsItem != null;

        public bool IsNetworkAvailable
        {
            get => _isNetworkAvailable;
            set
            {
                var temp = SetProperty(ref _isNetworkAvailable, value);
                // SetProperty returns true only on an actual change, so the fetch starts only on a
                // false-to-true transition while no deals response is cached.
                if (temp && IsNetworkAvailable && DealsContentHelper._dealsResponse == null)
                {
                    DealsRegHelper.RegHelper.StartUpdateDealsMetadata();
                }
                RaisePropertyChanged(nameof(IsDataAvailable));
            }
        }

        private readonly System.Random _random = new();

        /// <summary>
        /// Maps each item to the category whose Promotions list held it, not to the top-level
        /// category. The CurrentDealsItem setter and ItemNavigateCommand look items up here, so the
        /// item must come from the latest rebuild.
        /// </summary>
        private readonly Dictionary<DealsContentItem, DealsCategory> _itemCategoryMapping = new();

        /// <summary>
        /// These expression-bodied command properties create a new DelegateCommand on every read.
        /// </summary>
        public DelegateCommand LoadedCommand => new(() =>
        {
            IsNetworkAvailable = Networking.IsInternetAvailable;
            DealsWidgetModuleAnalytics.TrackDealsWidgetScreenEvent();
        });
        public DelegateCommand RefreshCommand => new(() =>
        {
            // The continuation runs whether or not the fetch faulted. It runs on the scheduler
            // current at the call rather than the UI thread, and it replaces the shown deal even
            // when one is already displayed.
            DealsRegHelper.RegHelper.StartUpdateDealsMetadata().ContinueWith(x =>
            {
                UpdateNewMetaData();
            });
        });

        /// <summary>
        /// The async lambda becomes an async void Action, so Execute returns at the first await.
        /// </summary>
        public DelegateCommand ItemNavigateCommand => new(new Action(async () =>
        {
            if (CurrentDealsItem != null)
            {
                // Only "claim" goes through the item's button URL; every other action value, empty
                // included, takes the category navigation branch.
                if (CurrentDealsItem.Button2Action == "claim")
                {
                    await NavigateDealsItem(CurrentDealsItem);
                    await DealsWidgetModuleAnalytics.ClaimClicked(CurrentDealsItem.CodeName);
                }
                else
                {
                    // The category's Category value goes to analytics and its Name to the
                    // navigation argument; the indexer throws if the item is missing from the
                    // mapping.
                    var categoryEngName = _itemCategoryMapping[CurrentDealsItem].Category;
                    var categoryName = _itemCategoryMapping[CurrentDealsItem].Name;

                    Dictionary<string, object> args = new Dictionary<string, object>()
                    {
                        { "category", categoryName }
                    };
                    DealsContentHelper.InvokeNavigationToModule(_eventAggregator, "DealsView", null, "DealsView", args);
                    await DealsWidgetModuleAnalytics.DealsCategoryCTAClicked(categoryEngName);
                }

            }
        }));

        public DelegateCommand<object> AllDealsNavigateCommand => new(x =>
        {
            Dictionary<string, object> args = new Dictionary<string, object>()
            {
                { "category", Resources.AllDealsTitle }
            };
            DealsContentHelper.InvokeNavigationToModule(_eventAggregator, "DealsView", null, "DealsView", args);

            if (CurrentDealsItem != null)
            {
                // Navigation happens first. The command parameter must be an integer or integer
                // text, since null or non-numeric input throws here, and analytics is recorded
                // only while a deal is shown.
                DealsWidgetModuleAnalytics.AllDealsClicked(CurrentDealsItem.CodeName, int.Parse(x.ToString()));
            }
        });

        private DealsContentItem _currentDealsItem;
        public DealsContentItem CurrentDealsItem
        {
            get => _currentDealsItem;

            set
            {
                SetProperty<DealsContentItem>(ref _currentDealsItem, value);
                // When the value is null, or its action is neither "claim" nor "category",
                // ActionTitle keeps its previous text.
                if (value != null)
                {
                    if (_currentDealsItem.Button2Action == "claim")
                    {
                        ActionTitle = Resources.ClaimNowButton;
                    }
                    else if (_currentDealsItem.Button2Action == "category")
                    {
                        ActionTitle = _itemCategoryMapping[CurrentDealsItem].Name.ToUpper();
                    }
                }

                RaisePropertyChanged(nameof(IsDataAvailable));
            }

        }

        private string _actionTitle;

        public string ActionTitle
        {
            get => _actionTitle;
            set => SetProperty<string>(ref _actionTitle, value);
        }

        private readonly IFileSystem _fileSystem;
        private readonly IEventAggregator _eventAggregator;
        private DealsResponseDataConfig _dealsConfig;
        private readonly IConfigAccess _configAccess;

        /// <summary>
        /// Both subscriptions deliver on the UI thread, so metadata and network changes update
        /// bindings safely from background publishers.
        /// </summary>
        public DealsWidgetViewModel(IEventAggregator eventAggregator, IFileSystem file, IConfigAccess configAccess)
        {
            _fileSystem = file;
            _eventAggregator = eventAggregator;
            _configAccess = configAccess;
            _eventAggregator.GetEvent<UpdateNewMetaDataEvent>().Subscribe(UpdateNewMetaDataEventE, ThreadOption.UIThread);
            _eventAggregator.Subscribe<NetworkStatusChangedEvent>(HandleNetworkStateChanged, ThreadOption.UIThread, false);
        }

        private async Task NavigateDealsItem(DealsContentItem item)
        {
            try
            {
                // Failures are logged by message and swallowed, so the claim analytics after this
                // call still runs.
                await DealsContentHelper.InvokeButtonUrlCommand(item, _configAccess, _eventAggregator);
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(e.Message);
            }

        }

        private void NavigateToAllDeals()
        {
        }

        private void HandleNetworkStateChanged()
        {
            IsNetworkAvailable = Networking.IsInternetAvailable;
        }

        /// <summary>
        /// The choice is made in two tiers. If any item's top-show window contains the current
        /// local time, one of those is picked at random, ignoring history. Otherwise the candidates
        /// are items with a non-empty Button2Action; recently shown code names are removed, and one
        /// survivor is picked at random. If none survive, a fallback picked before the removal is
        /// used. The method returns null when no item is in its window and none has an action.
        /// </summary>
        private DealsContentItem GetCurrentWidgetDisplayItem(DealsResponseDataConfig config, Dictionary<string, DealsContentItem> dealsContentItems)
        {
            DealsContentItem displayItem = null;

            // get all deal items within top display time
            var now = DateTime.Now;
            // TopShowDurationTime is read as a start at index 0 and an end at index 1, both
            // inclusive.
            var displayablesWithinTimeSpan = dealsContentItems
                .Select(item => new { item, topShowDuraTime = item.Value.TopShowDurationTime })
                .Where(a => a.topShowDuraTime != null &&
                            now >= a.topShowDuraTime[0] &&
                            now <= a.topShowDuraTime[1])
                .Select(a => a.item.Value)
                .ToArray();

            // if it has, pick one of them at random
            if (displayablesWithinTimeSpan.Any())
            {
                return displayablesWithinTimeSpan[_random.Next(displayablesWithinTimeSpan.Length)];
            }

            // if not, random with claimable
            var claimableDealsDictionary = dealsContentItems
                .Where(item =>
                    string.IsNullOrEmpty(item.Value.Button2Action) == false).ToDictionary(item => item.Key, x => x.Value);
            var allClaimableItems = claimableDealsDictionary.Values.ToArray();
            DealsContentItem fallbackItem = null;
            // The fallback is drawn before history removal, so a deal is still chosen when every
            // claimable one was shown recently.
            if (claimableDealsDictionary.Count > 0)
                fallbackItem = allClaimableItems[_random.Next(claimableDealsDictionary.Count)];

            // remove history
            if (config?.LastWidgetDisplayedItemsCodes != null)
            foreach (var itemCodeName in config.LastWidgetDisplayedItemsCodes)
            {
                if (claimableDealsDictionary.ContainsKey(itemCodeName))
                {
                    claimableDealsDictionary.Remove(itemCodeName);
                }
            }

            // Example: candidates A, B and C with history A and B leaves C; with history A, B and
            // C, the fallback, which is any of the three, is shown.
            if (claimableDealsDictionary.Count == 0)
            {
                displayItem = fallbackItem;
            }
            else
            {
                displayItem = claimableDealsDictionary.Values.ToArray()[_random.Next(claimableDealsDictionary.Count)];
            }

            return displayItem;
        }
        private void UpdateNewMetaDataEventE(DealsResponseDataConfig config)
        {
            // Only fills an empty widget, so a shown deal is not swapped on every metadata event.
            // The payload config is ignored and reloaded from disk.
            if (CurrentDealsItem == null)
                UpdateNewMetaData();
        }
        private void UpdateNewMetaData()
        {
            // A null config means history is skipped during selection and nothing is saved
            // afterward.
            this._dealsConfig = DealsServicesCache.LoadDealsDataConfig(_fileSystem);
            // The mapping is cleared even when no response is loaded, while CurrentDealsItem keeps
            // its old value.
            _itemCategoryMapping.Clear();
            if (DealsContentHelper._dealsResponse != null)
            {
                var deals = new Dictionary<string, DealsContentItem>();
                try
                {
                    GetAllDealsContentItem(DealsContentHelper._dealsResponse.DealsCategoryList, deals);

                    // This must follow the mapping rebuild, because the setter looks the new item
                    // up in _itemCategoryMapping.
                    this.CurrentDealsItem = GetCurrentWidgetDisplayItem(this._dealsConfig, deals);
                    if (_dealsConfig != null && CurrentDealsItem != null)
                    {
                        // The code name is recorded so the next selection excludes it from the
                        // claimable candidates.
                        _dealsConfig.UpdateLastWidgetDisplayedItemsCodes(CurrentDealsItem.CodeName);
                        DealsServicesCache.SaveDealsDataConfig(_fileSystem, _dealsConfig);
                    }

                }
                catch (Exception e)
                {
                    this.LogError(e.Message);
                }

            }

        }

        private void GetAllDealsContentItem(List<DealsCategory> categoryList, Dictionary<string, DealsContentItem> dealsContentItems, DealsCategory rootCategory = null)
        {
            if (categoryList != null)
            {
                foreach (var category in categoryList)
                {
                    if (category.Promotions != null)
                    {
                        foreach (var item in category.Promotions)
                        {
                            // The first occurrence of a code name wins in both collections. The
                            // walk visits a category's promotions before its subcategories, so a
                            // shared item maps to the parent category.
                            if (!dealsContentItems.ContainsKey(item.CodeName))
                            {
                                dealsContentItems.Add(item.CodeName, item);
                                _itemCategoryMapping.Add(item, category);
                            }
                        }
                    }

                    // The recursion is depth-first: each category's whole subtree is walked before
                    // the next sibling.
                    GetAllDealsContentItem(category.SubCategory, dealsContentItems, category);
                }
            }
        }
    }
}

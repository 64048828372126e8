/*
 * Drives the deals page in the Prism region: it builds the category tag list from the shared
 * DealsContentHelper._dealsResponse and switches CurrentItem between the home page and category
 * pages. For each category it picks up to two banner items and publishes them, and it saves
 * per-item checked state and LastCheckTime through DealsServicesCache. The constructor subscribes
 * to aggregator events, then either re-applies the cached config when deals data already exists or
 * asks DealsRegHelper to fetch it. When UpdateNewMetaDataEvent arrives, the tags, status flags and
 * home page are rebuilt, and any category requested by navigation is applied. Navigation requests
 * that arrive before the data are kept in _navigateToCategory until a later update.
 */
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Deals.Module.Commons;
using IXVEVO.Omen.Features.Services.Deals.Module.Constants;
using IXVEVO.Omen.Features.Services.Deals.Module.Events;
using IXVEVO.Omen.Logger;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Abstractions;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Deals.Module.ViewModels
{
    /// <summary>
    /// View model for the deals page; it reads deals data from the static
    /// DealsContentHelper._dealsResponse on every use instead of keeping its own copy, so several
    /// methods return early or skip work while that value is null.
    /// </summary>
    public sealed class DealsViewModel : BindableBase, INavigationAware
    {
        private readonly IFileSystem _fileSystem;
        private readonly IConfigAccess _configAccess;

        public CarouselViewModel CarouselViewModel { get; private set; }
        /// <summary>
        /// GetAllCategoryTags clears and refills this same collection, so bindings keep their
        /// reference; index 0 is the ALL DEALS tag after each rebuild, and UnLoadedCommand swaps in
        /// a new empty collection.
        /// </summary>
        private ObservableCollection<CategoryTags> _categoryTagsList = new ObservableCollection<CategoryTags>();
        public ObservableCollection<CategoryTags> CategoryTagsList
        {
            get => _categoryTagsList;
            set => SetProperty(ref _categoryTagsList, value);
        }

        private bool _networkAvailable;

        public bool NetworkAvailable
        {
            get => _networkAvailable;
            set => SetProperty(ref _networkAvailable, value);
        }

        /// <summary>
        /// Starts true so the page shows loading until the first metadata update handler sets it
        /// false; nothing in this view model sets it back to true.
        /// </summary>
        private bool _isLoading = true;

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                SetProperty(ref _isLoading, value);
            }
        }

        /// <summary>
        /// Set from DealsContentHelper.ResultCode on each metadata update and true only for HTTP
        /// 200 (OK).
        /// </summary>
        private bool _resultSuccess;

        public bool ResultSuccess
        {
            get
            {
                return _resultSuccess;
            }
            set
            {
                SetProperty(ref _resultSuccess, value);
            }
        }

        private UserControl _currentItem;

        public UserControl CurrentItem
        {
            get { return _currentItem; }
            set { SetProperty(ref _currentItem, value); }
        }

        /// <summary>
        /// Page top margin: -25 by default and while the menu button is shown, +25 while it is
        /// hidden.
        /// </summary>
        private Thickness _dealsPageThickness = new Thickness(0, -25, 0, 0);

        public Thickness DealsPageThickness
        {
            get
            {
                return _dealsPageThickness;
            }
            set
            {
                SetProperty(ref _dealsPageThickness, value);
            }
        }

        /// <summary>
        /// Category passed in by navigation, held until deals data exists so
        /// NavigateToCurrentCategory can apply it, then cleared.
        /// </summary>
        private string _navigateToCategory;

        /// <summary>
        /// Each read of this property builds a new command. It publishes UnloadedEvent, tells the
        /// helper, drops the page, carousel and tag references, then forces blocking full
        /// collections; the collection after WaitForPendingFinalizers also reclaims objects whose
        /// finalizers just ran.
        /// </summary>
        public DelegateCommand UnLoadedCommand => new DelegateCommand(() =>
        {
            EventAggregator.GetEvent<UnloadedEvent>().Publish();
            DealsContentHelper.UnLoaded();
            CurrentItem = null;
            CarouselViewModel = null;
            CategoryTagsList = new ObservableCollection<CategoryTags>();
            GC.Collect();
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced, true);
            GC.WaitForPendingFinalizers();
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced, true);
        });

        /// <summary>
        /// Sends DEALS_MENU_COUNT_MSG to the background menu module pipe server; the returned task
        /// is not awaited, so this returns before the message is delivered.
        /// </summary>
        public void SendNewWallpaperNotification()
        {
            var client = new SecurePipeClient("IXVEVO.Omen.Background.MenuModuleServer", false, null);
            client.SendMsgAsync(new BasicBgRevMsg() { FuncType = DealsConstants.DEALS_MENU_COUNT_MSG }, 300000);
        }

        /// <summary>
        /// Only DealsContentItem arguments are handled. The item is marked seen only if its URL
        /// command completes without throwing; any exception from either step is logged by message
        /// and swallowed.
        /// </summary>
        public DelegateCommand<object> ItemNavigateCommand => new DelegateCommand<object>(async (o) =>
        {
            if (o is DealsContentItem item)
            {
                try
                {
                    await DealsContentHelper.InvokeButtonUrlCommand(item, _configAccess, EventAggregator);
                    SaveDealsItemConfig(item);
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error(ex.Message);
                }
            }
        });

        /// <summary>
        /// Each read builds a new command that re-runs DealsModule.SetUp.
        /// </summary>
        public DelegateCommand ReLoadedCommand => new DelegateCommand(() =>
        {
            DealsModule.SetUp();
        });

        /// <summary>
        /// Assigned once in the constructor, bound to ClickCategoryTagCommandE.
        /// </summary>
        public DelegateCommand<object> ClickCategoryTagCommand { get; set; }
        /// <summary>
        /// Shared random source for the banner picks and shuffles in UpdateBanner.
        /// </summary>
        private readonly Random _random = new Random();

        public IEventAggregator EventAggregator { get; }
        public IFeatureToggle FeatureToggle { get; }

        /// <summary>
        /// The order matters: events are subscribed before the first data check, so an update
        /// published afterwards reaches this instance. Tags and the home page are set even without
        /// data, which leaves only the ALL DEALS tag.
        /// </summary>
        public DealsViewModel(IEventAggregator eventAggregator, IFileSystem fileSystem, IConfigAccess configAccess, IFeatureToggle featureToggle)
        {
            _fileSystem = fileSystem;
            EventAggregator = eventAggregator;
            _configAccess = configAccess;
            FeatureToggle = featureToggle;
            CarouselViewModel = new CarouselViewModel(eventAggregator, configAccess, featureToggle);
            ClickCategoryTagCommand = new DelegateCommand<object>(ClickCategoryTagCommandE);

            // Unsubscribing the same handler delegate first keeps it from being registered twice
            // for this event; DealsVisitAllItemEvent and MenuButtonDefaultVisibilityChange are
            // subscribed without this step.
            EventAggregator.GetEvent<ClickSeeMoreEvent>().Unsubscribe(ClickSeeMoreEventE);
            EventAggregator.GetEvent<ClickSeeMoreEvent>().Subscribe(ClickSeeMoreEventE);

            EventAggregator.GetEvent<UpdateNewMetaDataEvent>().Unsubscribe(UpdateNewMetaDataEventE);
            // Delivered on the UI thread because the handler changes bound collections and
            // properties.
            EventAggregator.GetEvent<UpdateNewMetaDataEvent>().Subscribe(UpdateNewMetaDataEventE, ThreadOption.UIThread);

            EventAggregator.GetEvent<DealsVisitAllItemEvent>().Subscribe(VisitAllDealsItemEventE);

            // With data already loaded, the handler runs at once with the config read from the
            // cache, which it also saves back. Otherwise a fetch is started, and the page stays
            // loading until UpdateNewMetaDataEvent is handled.
            if (DealsContentHelper._dealsResponse != null)
            {
                UpdateNewMetaDataEventE(DealsServicesCache.LoadDealsDataConfig(_fileSystem));
            }
            else
            {
                DealsRegHelper.RegHelper.StartUpdateDealsMetadata();
            }
            GetAllCategoryTags();
            CurrentItem = DealsContentHelper.GetHomePage();
            EventAggregator.GetEvent<MenuButtonDefaultVisibilityChange>().Subscribe(OnMenuButtonVisibilityChange);
            NetworkAvailable = IXVEVO.Omen.Core.Utilities.Networking.IsInternetAvailable;
        }

        /// <summary>
        /// Tags are rebuilt before NavigateToCurrentCategory so the IsChecked flags it sets land on
        /// the new tag objects. The tag still checked afterwards then drives a further
        /// UpdateBanner, with a new random pick, and an UpdateCurrentCategory. The config from the
        /// event is what gets saved to the cache.
        /// </summary>
        private void UpdateNewMetaDataEventE(DealsResponseDataConfig config)
        {
            IsLoading = false;
            GetAllCategoryTags();
            NetworkAvailable = IXVEVO.Omen.Core.Utilities.Networking.IsInternetAvailable;
            ResultSuccess = DealsContentHelper.ResultCode == HttpStatusCode.OK;
            CurrentItem = DealsContentHelper.ResetHomePage();
            DealsServicesCache.SaveDealsDataConfig(_fileSystem, config);
            // The all-deals description goes out first; navigation then publishes the chosen
            // category's description, so a subscriber ends on the latter.
            EventAggregator.GetEvent<UpdateCatCategoryDescriptions>().Publish(DealsContentHelper.GetCategoryDescription(Properties.Resources.AllDealsTitle));
            NavigateToCurrentCategory();
            var category = CategoryTagsList.FirstOrDefault(x => x.IsChecked)?.Name;
            if (category != null)
            {
                UpdateBanner(category);
                UpdateCurrentCategory(category);
            }
            UpdateCheckTime();
        }

        /// <summary>
        /// Marks every saved item config as checked with one shared timestamp and sets
        /// LastCheckTime to that same value. When the item dictionary is null the config is saved
        /// unchanged; failures are logged, not rethrown.
        /// </summary>
        private void VisitAllDealsItemEventE()
        {
            try
            {
                DealsResponseDataConfig config = DealsServicesCache.LoadDealsDataConfig(_fileSystem);
                if (config.DealsContentItemsConfig != null)
                {
                    var now = DateTime.Now;
                    foreach (var item in config.DealsContentItemsConfig)
                    {
                        item.Value.IsChecked = true;
                        item.Value.CheckTime = now;
                    }
                    config.LastCheckTime = now;
                }
                DealsServicesCache.SaveDealsDataConfig(_fileSystem, config);
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
        }

        /// <summary>
        /// A pending category is applied only once deals data exists; until then it stays in
        /// _navigateToCategory for the next metadata update. Without a pending category, the page
        /// goes to ALL DEALS when data exists.
        /// </summary>
        private void NavigateToCurrentCategory()
        {
            if (!string.IsNullOrEmpty(_navigateToCategory))
            {
                if (DealsContentHelper._dealsResponse != null)
                {
                    NavigatedToCategoryItemByName(_navigateToCategory);
                    _navigateToCategory = null;
                }
            }
            else
            {
                if (DealsContentHelper._dealsResponse != null)
                {
                    NavigatedToCategoryItemByName(Properties.Resources.AllDealsTitle);
                    _navigateToCategory = null;
                }
            }
        }

        /// <summary>
        /// Steps run in order: stamp LastCheckTime, save, send the analytics event, notify the
        /// background menu. An exception in any step skips the remaining steps and is only logged.
        /// </summary>
        private void UpdateCheckTime()
        {
            try
            {
                DealsResponseDataConfig configData = null;
                configData = DealsServicesCache.LoadDealsDataConfig(_fileSystem);
                configData.LastCheckTime = DateTime.Now;
                DealsServicesCache.SaveDealsDataConfig(_fileSystem, configData);
                DealsModuleAnalytics.TrackDealsScreenEvent();
                SendNewWallpaperNotification();
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }

        /// <summary>
        /// true means the menu button is visible, which pulls the page up by 25; false pushes it
        /// down by 25.
        /// </summary>
        private void OnMenuButtonVisibilityChange(bool obj)
        {
            if (obj)
            {
                DealsPageThickness = new Thickness(0, -25, 0, 0);
            }
            else
            {
                DealsPageThickness = new Thickness(0, 25, 0, 0);
            }
        }

        /// <summary>
        /// Example: a category with 3 promotions and sub-categories holding 2 and null promotions
        /// gets count 3 + 2 + 0 = 5. Categories counting 0 get no tag, and the ALL DEALS tag
        /// receives the sum. Names are uppercased so they match the uppercased names compared in
        /// NavigatedToCategoryItemByName. With no data the method returns early, leaving ALL DEALS
        /// at count 0.
        /// </summary>
        public void GetAllCategoryTags()
        {
            CategoryTagsList.Clear();
            CategoryTagsList.Add(new CategoryTags() { EnglishName = "ALL DEALS", Name = Properties.Resources.AllDealsTitle, IsChecked = true });
            var DealsCountTotal = 0;
            if (DealsContentHelper._dealsResponse == null)
                return;
            foreach (var deaelCat in DealsContentHelper._dealsResponse.DealsCategoryList)
            {
                var tag = new CategoryTags();
                tag.Name = deaelCat.Name.ToUpper();
                tag.IsChecked = false;
                tag.EnglishName = deaelCat.Category.ToUpper();
                var count = deaelCat.Promotions == null ? 0 : deaelCat.Promotions.Count;
                if (deaelCat.SubCategory != null && deaelCat.SubCategory.Count > 0)
                {
                    foreach (var sub in deaelCat?.SubCategory)
                    {
                        count += sub.Promotions == null ? 0 : sub.Promotions.Count;//sub category promotion count
                    }
                }
                tag.DealsCount = count;
                DealsCountTotal += count;
                if (count > 0)
                {
                    CategoryTagsList.Add(tag);
                }
            }
            // Index 0 is the ALL DEALS tag added at the top of this method.
            CategoryTagsList[0].DealsCount = DealsCountTotal;
        }
        public void ClickSeeMoreEventE(string categoryName)
        {
            NavigatedToCategoryItemByName(categoryName);
        }
        /// <summary>
        /// The ToggleButton's Tag carries the category name. It is uppercased for navigation, while
        /// the raw text goes to the English-name lookup for analytics; any other argument type is
        /// ignored.
        /// </summary>
        public void ClickCategoryTagCommandE(object a)
        {
            if (a is System.Windows.Controls.Primitives.ToggleButton button)
            {
                var categoryName = button.Tag.ToString().ToUpper();
                NavigatedToCategoryItemByName(categoryName);
                DealsModuleAnalytics.Filter(DealsContentHelper.GetCategoryEnglishNameByCategoryName(button.Tag.ToString()));
            }
        }

        /// <summary>
        /// Updates the in-memory item and, when the loaded config has an entry under item.CodeName,
        /// that entry too. Without an entry, only the in-memory item changes and the config is
        /// saved as loaded.
        /// </summary>
        private void SaveDealsItemConfig(DealsContentItem item)
        {
            DealsResponseDataConfig config = DealsServicesCache.LoadDealsDataConfig(_fileSystem);
            item.Config.IsChecked = true;
            item.Config.CheckTime = DateTime.Now;
            if (config.DealsContentItemsConfig.TryGetValue(item.CodeName, out var itemConfig))
            {
                itemConfig.IsChecked = item.Config.IsChecked;
                itemConfig.CheckTime = item.Config.CheckTime;
            }
            DealsServicesCache.SaveDealsDataConfig(_fileSystem, config);
        }

        /// <summary>
        /// Aims for two banner items. For ALL DEALS with exactly one home item A and banners {A, B,
        /// C}: some banner differs from A, so A is removed, and one of B or C is picked, giving [A,
        /// B] or [A, C]. With no home items it takes two shuffled banners, the single banner plus
        /// one random item, or two random items. A specific category starts from its banner items
        /// and tops up from its other items. The ALL DEALS check needs the AllDealsTitle resource
        /// to be uppercase to match.
        /// </summary>
        private void UpdateBanner(string categoryName)
        {
            List<DealsContentItem> dcs = null;

            if (categoryName.ToUpper() == Properties.Resources.AllDealsTitle)
            {
                dcs = DealsContentHelper.GetAllDealsContentItem(null, DealsContentItemType.HomePageItem);
                if (dcs.Count == 1)
                {
                    var havebanners = DealsContentHelper.GetAllDealsContentItem(null, DealsContentItemType.BannerItem).Where(x => x.IsBanner).ToList();
                    // When every banner equals the home item, or there are none, the pick falls
                    // back to all items, so the second entry can repeat the first.
                    if (havebanners.Any(x => !x.Equals(dcs[0])))
                    {
                        havebanners.Remove(dcs[0]);
                    }
                    else
                    {
                        havebanners = DealsContentHelper.GetAllDealsContentItem(null).ToList();
                    }
                    dcs.Add(havebanners[_random.Next(havebanners.Count)]);
                }
                else if (dcs.Count == 0)
                {
                    var havebanners = DealsContentHelper.GetAllDealsContentItem(null, DealsContentItemType.BannerItem).Where(x => x.IsBanner).ToList();
                    if (havebanners.Count > 1)
                    {
                        // Ordering by random keys shuffles the list, and Take(2) then yields two
                        // different entries.
                        var newDcs = havebanners.OrderBy(x => _random.Next()).Take(2).ToArray();
                        dcs.AddRange(newDcs);
                    }
                    else if (havebanners.Count > 0)
                    {
                        dcs.Add(havebanners[0]);
                        // FirstOrDefault gives null when there are no items at all, and the random
                        // item may be the same banner already added.
                        dcs.Add(DealsContentHelper.GetAllDealsContentItem(null).OrderBy(x => _random.Next()).Take(1).FirstOrDefault());
                    }
                    else
                    {
                        havebanners = DealsContentHelper.GetAllDealsContentItem(null).OrderBy(x => _random.Next()).Take(2).ToList();
                        dcs.AddRange(havebanners);
                    }
                }
            }
            else
            {
                dcs = DealsContentHelper.GetAllDealsContentItem(categoryName, DealsContentItemType.BannerItem);

                switch (dcs.Count)
                {
                    // No category banners: a single category item is used alone; otherwise two are
                    // taken at random.
                    case 0:
                        var dcs1 = DealsContentHelper.GetAllDealsContentItem(categoryName);
                        if (dcs1.Count == 1)
                        {
                            dcs.AddRange(dcs1);
                        }
                        else if (dcs1.Count > 1)
                        {
                            dcs.AddRange(dcs1.OrderBy(x => _random.Next()).Take(2).ToList());
                        }
                        break;
                    // One category banner: a second item is added from the category's other items
                    // when there are any.
                    case 1:
                        var tmpDcs = DealsContentHelper.GetAllDealsContentItem(categoryName);
                        if (tmpDcs.Count == 1)
                        {
                            dcs.AddRange(tmpDcs);
                        }
                        else if (tmpDcs.Count > 1)
                        {
                            // Except drops the banner already chosen. If nothing is left, every
                            // category item is added instead, which can repeat that banner.
                            var temp = tmpDcs.Except(dcs).OrderBy(x => _random.Next()).Take(1).ToList();
                            if (temp == null || temp.Count < 1)
                            {
                                dcs.AddRange(tmpDcs);
                            }
                            else
                            {
                                dcs.Add(temp.FirstOrDefault());
                            }
                        }
                        break;
                    // Two or more category banners are published as they are.
                    default:
                        break;
                }
            }
            if (dcs != null)
            {
                EventAggregator.GetEvent<UpdateBanner>().Publish(dcs);
            }
        }

        /// <summary>
        /// Looks up the category page by the uppercased name and, when none is found, retries with
        /// the name from GetCategoryName. The resolved name is then used for the tag check, banner,
        /// description and current category. Only the tag whose Name equals the uppercased name is
        /// checked, so an unmatched name leaves every tag unchecked.
        /// </summary>
        private void NavigatedToCategoryItemByName(string categoryName)
        {
            if (categoryName.ToUpper() == Properties.Resources.AllDealsTitle)
            {
                CurrentItem = DealsContentHelper.GetHomePage();
            }
            else
            {
                CurrentItem = DealsContentHelper.GetDealsMetadateByCategoryName(categoryName.ToUpper());
                if (CurrentItem == null)
                {
                    var resolvedName = DealsContentHelper.GetCategoryName(categoryName.ToUpper());
                    if (!string.IsNullOrEmpty(resolvedName))
                    {
                        categoryName = resolvedName;
                        CurrentItem = DealsContentHelper.GetDealsMetadateByCategoryName(categoryName.ToUpper());
                    }
                }
            }

            foreach (var item in CategoryTagsList)
            {
                item.IsChecked = item.Name == categoryName.ToUpper() ? true : false;
            }

            UpdateBanner(categoryName);
            EventAggregator.GetEvent<UpdateCatCategoryDescriptions>().Publish(DealsContentHelper.GetCategoryDescription(categoryName));
            UpdateCurrentCategory(categoryName);
        }

        /// <summary>
        /// Unlike the other lookups, this compares categoryName without uppercasing it, so a caller
        /// must pass the exact AllDealsTitle or an uppercased name. When no category matches, or
        /// the list is null, null is published; with no data loaded nothing is published.
        /// </summary>
        private void UpdateCurrentCategory(string categoryName)
        {
            if (DealsContentHelper._dealsResponse != null)
            {
                DealsCategory curCategory = null;

                if (categoryName == Properties.Resources.AllDealsTitle)
                {
                    curCategory = DealsContentHelper._dealsResponse.DealsCategoryList?.FirstOrDefault(x => x.Category == "ALL_DEALS");
                }
                else
                {
                    curCategory = DealsContentHelper._dealsResponse.DealsCategoryList?.FirstOrDefault(x => x.Name.ToUpper() == categoryName);
                }
                EventAggregator.GetEvent<UpdateCategoryEvent>().Publish(curCategory);
            }
        }

        /// <summary>
        /// Only the "category" parameter is read; without it the current page is kept.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext.Parameters.TryGetValue("category", out string category))
            {
                _navigateToCategory = category;
                NavigateToCurrentCategory();
            }
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance for every navigation to the view, so
        /// repeat navigations arrive through OnNavigatedTo.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }

    /// <summary>
    /// Bindable tag for one category: Name is the uppercased display name used for matching,
    /// EnglishName the uppercased category key, DealsCount the promotions including sub-categories.
    /// Change notification comes from the property setters, not from the public fields.
    /// </summary>
    public class CategoryTags : BindableBase
    {
        public bool _isChecked;


        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                SetProperty(ref _isChecked, value);
            }
        }
        public string _name = string.Empty;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                SetProperty(ref _name, value);
            }
        }
        public int _dealsCount;

        public int DealsCount
        {
            get
            {
                return _dealsCount;
            }
            set
            {
                SetProperty(ref _dealsCount, value);
            }
        }
        public string _englishName;

        public string EnglishName
        {
            get
            {
                return _englishName;
            }
            set
            {
                SetProperty(ref _englishName, value);
            }
        }
    }
    /// <summary>
    /// Bindable pair of a name and an observable list of deals content items.
    /// </summary>
    public class AllCategoryItem : BindableBase
    {
        private string _name;

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        private ObservableCollection<DealsContentItem> _imageurls;

        public ObservableCollection<DealsContentItem> Imageurls
        {
            get => _imageurls;
            set => SetProperty(ref _imageurls, value);
        }
    }
}

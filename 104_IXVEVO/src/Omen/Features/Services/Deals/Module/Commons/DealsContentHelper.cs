/*
 * Serves the deals views from one shared, static copy of the deals response. It keeps two cached
 * views (the home page and a category item), filters and looks up categories and promotions in the
 * category tree, and turns a deal's button into navigation or browser launch. _dealsResponse must
 * be assigned before the lookup methods run, because most of them dereference it without a check.
 * UnLoaded drops both cached views, and the next Get call builds new ones. A "Module" button
 * publishes Prism events: first a menu or hero-card event, then, if a view and parameters are
 * present, a navigate-to-view event into the feature region.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Deals.Module.Constants;
using IXVEVO.Omen.Features.Services.Deals.Module.Events;
using IXVEVO.Omen.Features.Services.Deals.Module.Models;
using IXVEVO.Omen.Features.Services.Deals.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Deals.Module.Views;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using IXVEVO.Omen.Features.Services.Deals.Module.Properties;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Commons
{
    public class DealsContentHelper
    {
        /// <summary>
        /// Shared by every lookup below. GetAllDealsContentItem and GetCategoryDescription's
        /// all-deals branch tolerate null, but the other lookups throw if it is unset.
        /// </summary>
        public static DealsResponse _dealsResponse;
        /// <summary>
        /// Cached views reused across calls until UnLoaded clears them.
        /// </summary>
        private static HomePage _homePage;
        private static CategoryItem _categoryItem;

        /// <summary>
        /// Starts as OK. Nothing in this class reads or changes it.
        /// </summary>
        public static HttpStatusCode ResultCode { get; set; } =
            System.Net.HttpStatusCode.OK;

        /// <summary>
        /// Builds the page on first use. Later calls return the same instance and rebuild its
        /// categories through the view model, so callers always get refreshed category data. The
        /// cast assumes the page's DataContext is a HomePageViewModel.
        /// </summary>
        public static HomePage GetHomePage()
        {
            if (_homePage == null)
            {
                _homePage = new HomePage();
            }
            else
            {
                HomePageViewModel hpModel = (HomePageViewModel)_homePage.DataContext;
                hpModel.InitAllCategory();
            }

            return _homePage;
        }

        /// <summary>
        /// Follows the same steps as GetHomePage: create on first use, otherwise re-run
        /// InitAllCategory on the existing page.
        /// </summary>
        public static HomePage ResetHomePage()
        {
            if (_homePage == null)
            {
                _homePage = new HomePage();
            }
            else
            {
                HomePageViewModel hpModel = (HomePageViewModel)_homePage.DataContext;
                hpModel.InitAllCategory();
            }

            return _homePage;
        }

        /// <summary>
        /// Lazily creates the single CategoryItem. GetDealsMetadateByCategoryName writes new
        /// metadata into this same instance, so each call replaces what the previous category
        /// showed.
        /// </summary>
        public static CategoryItem GetCategoryItem()
        {
            if (_categoryItem == null)
            {
                _categoryItem = new CategoryItem();
            }

            return _categoryItem;
        }

        /// <summary>
        /// Clears both caches so the next GetHomePage or GetCategoryItem builds fresh views and
        /// does not reuse ones bound to old state.
        /// </summary>
        public static void UnLoaded()
        {
            _categoryItem = null;
            _homePage = null;
        }

        /// <summary>
        /// Collects promotions from the top-level categories whose upper-cased name equals
        /// filterCategoryName, or from all categories when the filter is null or empty. The filter
        /// is not upper-cased here, so "GAMING" matches a category named "Gaming" but "Gaming"
        /// matches nothing. Returns an empty list when no response is loaded.
        /// </summary>
        public static List<DealsContentItem> GetAllDealsContentItem(string filterCategoryName = null, DealsContentItemType? dealsContentItemType = null)
        {
            List<DealsContentItem> res = new List<DealsContentItem>();
            if (_dealsResponse != null)
            {
                foreach ( DealsCategory category in _dealsResponse.DealsCategoryList)
                {
                    if (string.IsNullOrEmpty(filterCategoryName) || (category.Name.ToUpper() == filterCategoryName))
                    {
                        AddDealsContentItems(category, res, dealsContentItemType);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Walks the category tree depth-first. A category's own promotions are added before those
        /// of its subcategories, in list order. With no type, every promotion is added.
        /// HomePageItem keeps only homepage banners, BannerItem keeps only banners, and any other
        /// type value adds nothing.
        /// </summary>
        private static void AddDealsContentItems(DealsCategory category, List<DealsContentItem> dealsContentItems,  DealsContentItemType? dealsContentItemType)
        {
            if (category.Promotions != null)
            {
                foreach (var item in category.Promotions)
                {
                    if (dealsContentItemType == null)
                    {
                        dealsContentItems.Add(item);
                        continue;
                    }

                    if (dealsContentItemType == DealsContentItemType.HomePageItem && item.IsHomepageBanner)
                    {
                        dealsContentItems.Add(item);
                        continue;
                    }

                    if (dealsContentItemType == DealsContentItemType.BannerItem && item.IsBanner)
                    {
                        dealsContentItems.Add(item);
                        continue;
                    }
                }
            }

            if (category.SubCategory != null)
            {
                foreach (var item in category.SubCategory)
                {
                    AddDealsContentItems(item, dealsContentItems, dealsContentItemType);
                }
            }
        }

        /// <summary>
        /// Case-insensitive depth-first search across all levels that returns the first category
        /// whose name matches, or null. A category's subcategories are searched only when the
        /// category itself does not match, and the search stops at the first hit in a branch.
        /// </summary>
        public static DealsCategory GetAllCategoriesByName(List<DealsCategory> categories, string categoryName)
        {
            DealsCategory category = null;

            foreach (var nextCategory in categories)
            {
                if (nextCategory.Name.ToUpper() == categoryName.ToUpper())
                {
                    category = nextCategory; break;
                }
                else if (nextCategory.SubCategory != null && nextCategory.SubCategory.Count > 0)
                    {
                        category = GetAllCategoriesByName(nextCategory.SubCategory, categoryName);
                        if (category != null)
                        {
                            break;
                        }
                    }
             }

            return category;
        }

        /// <summary>
        /// Category name is not agreed with third parties, use the English name instead.
        /// When the Category is null, use the DealCommonLibStatics.AllDeals  name since 
        /// it is the default Category.
        /// </summary>
        /// <returns>Category English name</returns>
        public static string GetCategoryEnglishNameByCategoryName(string categoryName)
        {
            // Requires _dealsResponse to be loaded. A match returns its Category field rather than
            // its display Name.
            DealsCategory category = GetAllCategoriesByName(_dealsResponse.DealsCategoryList, categoryName);
            if (category != null)
            {
                return category.Category;
            }
            return DealCommonLibStatics.AllDeals;
        }

        /// <summary>
        /// Matches only top-level categories. The name is compared against the upper-cased Name, so
        /// the caller must pass it upper-cased. Returns null when nothing matches, otherwise the
        /// shared CategoryItem with its view model's metadata replaced.
        /// </summary>
        public static CategoryItem GetDealsMetadateByCategoryName(string categoryName)
        {
            # region Get All categories
            DealsCategory category = _dealsResponse.DealsCategoryList.FirstOrDefault(x => x.Name.ToUpper() == categoryName);

            if(category == null)
            {
                return null;
            }

            List<DealsCategory> subCategories = new List<DealsCategory>();
            // Keeps only subcategories that have at least one promotion. It also sorts each kept
            // subcategory's promotions by Priority and writes them back, which changes the shared
            // response itself.
            if (category?.SubCategory != null)
            {
                for (int i = 0; i < category.SubCategory.Count; i++)
                {
                    if (category.SubCategory[i].Promotions != null)
                    {
                        if (category.SubCategory[i].Promotions.Count > 0)
                        {
                            category.SubCategory[i].Promotions = category.SubCategory[i].Promotions.OrderBy(p => p.Priority).ToList();
                            subCategories.Add(category.SubCategory[i]);
                        }
                    }
                }
            }

            // OrderBy is stable, so subcategories with equal Sort keep their order. Example: A
            // (Sort 2, three promotions), B (Sort 1, no promotions), D (Sort 0, one promotion)
            // gives [D, A].
            subCategories = subCategories.OrderBy(s => s.Sort).ToList();

            #endregion

            // Promotions are the category's own list, passed unsorted. Category keeps a reference
            // to the original object.
            DealsMetadate dealsMetadate = new DealsMetadate
            {
                ID = category.ID,
                Name = category.Name,
                Sort = category.Sort,
                Status = category.Status,
                Created_at = category.Created_at,
                Updated_at = category.Updated_at,
                SubCategory = subCategories,
                Promotions = category.Promotions,
                Category = category,
            };


            CategoryItem categoryItem = GetCategoryItem();
            CategoryItemViewModel itemModel = (CategoryItemViewModel)categoryItem.DataContext;
            itemModel.CategoryItemMetadate = dealsMetadate;
            return categoryItem;
        }

        /// <summary>
        /// Searches one level down, with no recursion, for a subcategory named subCategoryName
        /// (case-insensitive), and returns the name of the first top-level category that holds it.
        /// Returns an empty string if none holds it.
        /// </summary>
        public static string GetCategoryName(string subCategoryName)
        {
            string categoryName = String.Empty;

            foreach (DealsCategory category in _dealsResponse.DealsCategoryList)
            {
                if (category.SubCategory != null)
                {
                    DealsCategory subCategory = category.SubCategory.FirstOrDefault(x => x.Name.ToUpper() == subCategoryName.ToUpper());

                    if (subCategory != null)
                    {
                        categoryName = category.Name; break;
                    }
                }
            }

            return categoryName;
        }

        /// <summary>
        /// Uses the item's ButtonUrl unless the item's CodeName is DealsConstants.GeForceNowDeals.
        /// In that case it fetches a promo URL through a GeForceNowDeviceToken built from
        /// configAccess.
        /// </summary>
        internal static async Task<string> GenerateGFNUrl(DealsContentItem item, IConfigAccess configAccess)
        {
            string base_url = item.ButtonUrl;
            if (item.CodeName == DealsConstants.GeForceNowDeals)
            {
                var token = new GeForceNowDeviceToken(configAccess);
                base_url = await token.GetPromoUrl();
            }
            return base_url;
        }

        /// <summary>
        /// Only "Module" and "Web" actions do anything. Any other ButtonAction, or any unlisted
        /// view name under "Module", leaves the call without effect.
        /// </summary>
        internal static async Task InvokeButtonUrlCommand(DealsContentItem item, IConfigAccess configAccess,
            IEventAggregator eventAggregator)
        {
            var actionParameters = item.ModuleNavigationParameters;

            switch (item.ButtonAction)
            {
                case "Module":
                    {
                        // ButtonUrl has the form view::argument. For example, "GameStore::X" gives
                        // navigateToView "GameStore" and categoryName "X". Without "::",
                        // categoryName stays empty.
                        string[] btnParams = Regex.Split(item.ButtonUrl, "::", RegexOptions.IgnoreCase);
                        string navigateToView = btnParams[0];
                        String categoryName = String.Empty;
                        if (btnParams.Length > 1) 
                        {
                            categoryName = btnParams[1];
                        }

                        switch (navigateToView)
                        {
                            case "MarketPlace":
                                {
                                    // Reads the second part directly, so a MarketPlace button URL
                                    // is expected to carry an argument after "::".
                                    var marketPlaceNavigationHelper = new MarketPlaceNavigationHelper();
                                    var marketPlaceName = marketPlaceNavigationHelper.GetMarketPlaceNameFromButtonParameter(btnParams[1]);
                                    string subModuleName = "MarketPlaceView" +
                                                           CommonUIConsts.MarketplaceSeparator + marketPlaceName;
                                    InvokeNavigationToModule(eventAggregator, subModuleName,
                                        null, "MarketPlaceView", actionParameters);
                                    break;
                                }
                            // With the game store feature off, this case publishes nothing. With
                            // it on, the argument serves as module, submodule and view.
                            case "GameStore":
                                // Shortcut to Game Store
                                if (FeatureToggle.Instance.ShouldEnableGameStoreFeature())
                                {
                                    InvokeNavigationToModule(eventAggregator,
                                        categoryName, categoryName, categoryName, actionParameters);
                                }

                                break;
                            // With the game store feature on, WeGame opens inside GameStoreControl
                            // as a submodule. Otherwise WeGameView is opened directly as a module.
                            case "WeGame":
                                // Shortcut to WeGame
                                if (FeatureToggle.Instance.ShouldEnableGameStoreFeature())
                                {

                                    InvokeNavigationToModule(eventAggregator, "GameStoreControl",
                                        "WeGameView", "WeGameView",
                                        actionParameters);
                                }
                                else
                                {
                                    InvokeNavigationToModule(eventAggregator, "WeGameView",
                                        null, "WeGameView", actionParameters);
                                }

                                break;
                            case "GameLauncher":
                                InvokeNavigationToModule(eventAggregator, "GameLauncherControl",
                                    null, null, null);
                                break;
                            case "ImageGallery":
                                // Blocks on the async country lookup. US users get the US upload
                                // toggle and everyone else the worldwide one. When the button
                                // gives no argument, the toggle picks the V2 control (uploads on)
                                // or the older control.
                                var countryCode = FeatureToggle.Instance.GetCountryCodeAsync().GetAwaiter().GetResult();
                                bool userUploadEnabled = true;
                                if (String.Equals(countryCode, "us", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    userUploadEnabled = FeatureToggle.Instance.ShouldEnableGalleryUserUploads();
                                }
                                else
                                {
                                    userUploadEnabled = FeatureToggle.Instance.ShouldEnableGalleryWorldWideUserUploads();
                                }
                                // Shortcut to Image Gallery
                                if (String.IsNullOrEmpty(categoryName))
                                {
                                    categoryName = userUploadEnabled
                                        ? "ImageGalleryControlV2"
                                        : "ImageGalleryControl";
                                }

                                // The view is null here, so only the menu events fire and no
                                // navigate-to-view event follows.
                                InvokeNavigationToModule(eventAggregator, categoryName,
                                    categoryName, null, null);
                                break;
                            case "SystemOptimizer":
                                // Shortcut to Optimizer
                                InvokeNavigationToModule(eventAggregator, "OptimizerLauncherControl",
                                    categoryName, null, null);
                                break;
                        }
                        
                        break;
                    }


                case "Web":
                    {
                        // Trimming before validation lets URLs with stray spaces through. Only
                        // absolute http or https URLs are handed to the shell, so null, relative
                        // or other-scheme values are dropped without a message.
                        string base_url = await GenerateGFNUrl(item, configAccess);
                        string url = base_url?.Trim();
                        if (IsWebUrl(url))
                        {
                            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Checks both parts: the string must parse as an absolute URI and its scheme must be http
        /// or https.
        /// </summary>
        private static bool IsWebUrl(string url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out Uri uri)
                   && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Without a submodule, it publishes a HeroCardClickedEvent carrying a one-element array
        /// with moduleName. With one, it publishes SecondLevelFeatureNavigatedEvent and then
        /// ExpandTopLevelMenuEvent, both carrying subModuleName. Either way it then tries the
        /// navigate-to-view event.
        /// </summary>
        internal static void InvokeNavigationToModule(IEventAggregator eventAggregator, string moduleName,
            string subModuleName = null,
            string view = null,
            Dictionary<string, object> actionParameters = null)
        {

            if (string.IsNullOrEmpty(subModuleName))
            {
                eventAggregator.GetEvent<HeroCardClickedEvent>().Publish(new []{moduleName});
            }
            else
            {
                eventAggregator.GetEvent<SecondLevelFeatureNavigatedEvent>().Publish(subModuleName);
                eventAggregator.GetEvent<ExpandTopLevelMenuEvent>().Publish(subModuleName);
            }

            InvokeInitializeModuleAndNavigateEvent(eventAggregator, view, actionParameters);
        }

        /// <summary>
        /// Publishes only when a view name is given and the parameters dictionary is non-null and
        /// non-empty. The target is always the feature region.
        /// </summary>
        private static void InvokeInitializeModuleAndNavigateEvent(IEventAggregator eventAggregator, string view,
            Dictionary<string, object> actionParameters)
        {
            if (!string.IsNullOrEmpty(view) && actionParameters?.Count > 0)
            {
                eventAggregator.GetEvent<InitializeModuleAndNavigateEvent>().Publish(
                    new InitializeModuleAndNavigateEventData()
                    {
                        View = view,
                        Region = CommonRegionConsts.FeatureRegion,
                        NavigationParams = DictParamsToNavigationParameters(actionParameters)
                    });
            }
        }

        /// <summary>
        /// Copies each key and value into Prism NavigationParameters. The empty case returns null,
        /// but the only caller has already checked that the dictionary is non-empty.
        /// </summary>
        private static NavigationParameters DictParamsToNavigationParameters(
            Dictionary<string, object> parameters)
        {
            if (parameters.Count > 0)
            {
                var navigationParameters = new NavigationParameters();
                foreach (var parameter in parameters)
                {
                    navigationParameters.Add(parameter.Key, parameter.Value);
                }
                return navigationParameters;
            }

            return null;
        }

        /// <summary>
        /// Returns two strings taken from the category's Description split on "::". "A::B" gives
        /// [A, B], and "A" gives [A, A]. Parts after the second are ignored.
        /// </summary>
        public static List<string> GetCategoryDescription(string categoryName)
        {
            List<string> description = new List<string>();
            // Any exception, such as an unset response or a null description in the all-deals
            // branch, is swallowed, and the list built so far (possibly empty) is returned.
            try
            {
                // The upper-cased name is compared with the resource title. That branch finds its
                // category by the fixed "ALL_DEALS" code, not by name.
                if (categoryName.ToUpper() == Resources.AllDealsTitle)
                {
                    DealsCategory category = _dealsResponse?.DealsCategoryList?.FirstOrDefault(x => x.Category == "ALL_DEALS");
                    if (category == null)
                    {
                        return description;
                    }
                    string[] strDescription = Regex.Split(category.Description, "::", RegexOptions.IgnoreCase);
                    if (strDescription.Length > 1)
                    {
                        description.Add(strDescription[0]);
                        description.Add(strDescription[1]);
                    }
                    else
                    {
                        description.Add(strDescription[0]);
                        description.Add(strDescription[0]);
                    }
                }
                else
                {
                    // Matches top-level categories by name, ignoring case. A category with an
                    // empty description gets two generated sentences prefixed with its name.
                    foreach (DealsCategory category in _dealsResponse.DealsCategoryList)
                    {
                        if (category.Name.ToUpper() == categoryName.ToUpper())
                        {
                            if (!string.IsNullOrEmpty(category.Description))
                            {
                                string[] strDescription = Regex.Split(category.Description, "::", RegexOptions.IgnoreCase);
                                if (strDescription.Length > 1)
                                {
                                    description.Add(strDescription[0]);
                                    description.Add(strDescription[1]);
                                }
                                else
                                {
                                    description.Add(strDescription[0]);
                                    description.Add(strDescription[0]);
                                }
                            }
                            else
                            {
                                description.Add($"{category.Name} Dozens of crazy deals curated for you every week!");
                                description.Add($"{category.Name} Browse all the categories to reveal the best PC deals we found for you!");
                            }

                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {

            }

            return description;
        }
    }
}

/*
 * Builds the deals home page's category list from the shared deals response held by
 * DealsContentHelper. Each category gets its own promotions plus those of its direct
 * subcategories, merged into one list sorted by Priority. Categories left with no promotions are
 * dropped. GetBanner derives banner items from that list and publishes them through UpdateBanner,
 * and the See All command publishes ClickSeeMoreEvent and records analytics. Both constructors
 * build the list at once and subscribe to UnloadedEvent, whose first arrival unsubscribes and
 * clears the list; only the IFeatureToggle constructor creates SeeAllCommand and sets
 * ShowDiscountFeature.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Deals.Module.Commons;
using IXVEVO.Omen.Features.Services.Deals.Module.Events;
using IXVEVO.Omen.Features.Services.Deals.Module.Properties;
using IXVEVO.Omen.Core.UI.Common.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Features.Services.Deals.Module.ViewModels
{
    public class HomePageViewModel : BindableBase
    {
        public HomePageViewModel()
        {
            this._eventAggregator = Mediator.EventAggregator;
            InitAllCategory();

            _eventAggregator.GetEvent<UnloadedEvent>().Unsubscribe(OnUnloadedEvent);
            _eventAggregator.GetEvent<UnloadedEvent>().Subscribe(OnUnloadedEvent);
        }

        public HomePageViewModel(IFeatureToggle featureToggle)
        {
            this._eventAggregator = Mediator.EventAggregator;
            this.SeeAllCommand = new DelegateCommand<string>(this.SeeAllCommandE);
            InitAllCategory();

            this._featureToggle = featureToggle;
            this.ShowDiscountFeature = this._featureToggle.ShouldEnableDealsDiscount();

            _eventAggregator.GetEvent<UnloadedEvent>().Unsubscribe(OnUnloadedEvent);
            _eventAggregator.GetEvent<UnloadedEvent>().Subscribe(OnUnloadedEvent);
        }

        /// <summary>
        /// The handler removes itself before clearing, so for this instance it runs at most once
        /// per subscription, on any UnloadedEvent publish.
        /// </summary>
        private void OnUnloadedEvent()
        {
            _eventAggregator.GetEvent<UnloadedEvent>().Unsubscribe(OnUnloadedEvent);
            Unload();
        }

        public void Unload()
        {
            // The list can still be null here, because InitAllCategory returns without assigning
            // it when no deals response is loaded.
            AllCategoryObservableCollection?.Clear();
        }
        private ObservableCollection<AllCategoryItem> _allCategoryObservableCollection;

        public ObservableCollection<AllCategoryItem> AllCategoryObservableCollection
        {
            get
            {
                return _allCategoryObservableCollection;
            }
            set
            {
                SetProperty(ref _allCategoryObservableCollection, value);
            }
        }


        // 是否展示Discount Feature功能
        private bool _showDiscountFeature;
        public bool ShowDiscountFeature
        {
            get { return _showDiscountFeature; }
            set { this.SetProperty(ref _showDiscountFeature, value); }
        }

        public void InitAllCategory()
        {
            // With no response loaded, the list keeps its previous value, which is null right
            // after construction.
            if (DealsContentHelper._dealsResponse == null)
            {
                return;
            }
            ObservableCollection<AllCategoryItem> observableCollection = new ObservableCollection<AllCategoryItem>();
            foreach (DealsCategory storeMetaDataType in DealsContentHelper._dealsResponse?.DealsCategoryList)
            {
                AllCategoryItem categoryItem = new AllCategoryItem();
                categoryItem.Name = storeMetaDataType.Name.ToUpper();
                categoryItem.Imageurls = new ObservableCollection<DealsContentItem>();
                if (storeMetaDataType.Promotions != null)
                {
                    foreach (DealsContentItem img in storeMetaDataType.Promotions)
                    {
                        categoryItem.Imageurls.Add(img);
                    }
                }

                // Only one level of subcategories is merged; promotions nested deeper below a
                // subcategory are not collected here.
                if (storeMetaDataType.SubCategory != null && storeMetaDataType.SubCategory.Count > 0)
                {
                    foreach (DealsCategory subDealsMetadate in storeMetaDataType.SubCategory)
                    {
                        if (subDealsMetadate.Promotions != null)
                        {
                            foreach (DealsContentItem img in subDealsMetadate.Promotions)
                            {
                                categoryItem.Imageurls.Add(img);
                            }
                        }
                    }
                }
                // A category whose own promotions and direct subcategory promotions are all absent
                // is left out of the list entirely.
                if (categoryItem.Imageurls.Count > 0)
                {
                    // Priority is compared as a string, not a number, so with the default comparer
                    // "10" sorts before "9". The sorted result replaces the list that was just
                    // filled.
                    categoryItem.Imageurls = new ObservableCollection<DealsContentItem>(categoryItem.Imageurls.OrderBy<DealsContentItem, string>((DealsContentItem i) => i.Priority));
                    observableCollection.Add(categoryItem);
                }
            }
            // The whole collection is swapped in one assignment, so bindings see a single property
            // change rather than one per added category.
            AllCategoryObservableCollection = observableCollection;
        }

        /// <summary>
        /// Collects every promotion flagged as a homepage banner. When fewer than two are found, it
        /// pads with the first deals of the first category, and a padded slot can be null. It reads the first
        /// category by index, so the list must not be empty.
        /// </summary>
        public void GetBanner()
        {
            ObservableCollection<AllCategoryItem> observableCollection = AllCategoryObservableCollection;
            var bannerImageUrls = new List<DealsContentItem>();
            foreach (AllCategoryItem data in observableCollection)
            {
                if (data.Imageurls != null)
                {
                    foreach (DealsContentItem img in data.Imageurls)
                    {
                        if (img.IsHomepageBanner)
                        {
                            bannerImageUrls.Add(img);
                        }
                    }
                }
            }
            // Banners are ordered by the same string Priority as the category lists, before any
            // padding is appended.
            bannerImageUrls = bannerImageUrls.OrderBy(i => i.Priority).ToList();
            if (bannerImageUrls.Count < 1)
            {
                // Example: with no banners and a first category of three items, its items 0 and 1
                // are published. With one banner, the first category's item 0 is appended, which
                // is the banner itself again if that item is flagged as a banner.
                bannerImageUrls.Add(observableCollection[0].Imageurls.Count > 0 ? observableCollection[0].Imageurls[0] : null);
                bannerImageUrls.Add(observableCollection[0].Imageurls.Count > 1 ? observableCollection[0].Imageurls[1] : null);
            }
            else if (bannerImageUrls.Count < 2)
            {
                bannerImageUrls.Add(observableCollection[0].Imageurls.Count > 0 ? observableCollection[0].Imageurls[0] : null);
            }

            // When two or more banners are found, all of them are published with no padding and no
            // upper limit.
            Mediator.EventAggregator.GetEvent<UpdateBanner>().Publish(bannerImageUrls);
        }

        public DelegateCommand<string> SeeAllCommand { get; set; }

        public IEventAggregator _eventAggregator;

        private readonly IFeatureToggle _featureToggle;

        public void SeeAllCommandE(string name)
        {
            this._eventAggregator.GetEvent<ClickSeeMoreEvent>().Publish(name);
            // The event carries the display name as passed in, while analytics receives the
            // English name looked up from it.
            DealsModuleAnalytics.SeeAll(DealsContentHelper.GetCategoryEnglishNameByCategoryName(name));
        }
    }
}

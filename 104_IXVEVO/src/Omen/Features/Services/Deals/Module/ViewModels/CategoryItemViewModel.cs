/*
 * Exposes one deals category's metadata to the view, together with three feature flags read from
 * the feature toggle once, at construction. Assigning new, non-null metadata prepares the
 * promotion layout of the main category and of each subcategory. Layout2 and Layout4 categories
 * are passed to CategoryLayoutHelper only when the matching flag is on. The shared Mediator event
 * aggregator supplies UnloadedEvent, on which the subscription is dropped and the metadata
 * cleared.
 */
using Prism.Mvvm;
using Prism.Events;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Deals.Module.Models;
using IXVEVO.Omen.Features.Services.Deals.Module.Events;

namespace IXVEVO.Omen.Features.Services.Deals.Module.ViewModels
{
    public class CategoryItemViewModel : BindableBase
    {
        private DealsMetadate _categoryItemMetadate;
        public DealsMetadate CategoryItemMetadate
        {
            get => _categoryItemMetadate;
            set
            {
                // Layout setup runs only when the value actually changed and is not null. The
                // flags are already set by the constructor at this point, so they decide which
                // layouts get prepared. A null Category or SubCategory would throw here.
                if (SetProperty(ref _categoryItemMetadate, value))
                {
                    if (CategoryItemMetadate != null)
                    {
                        InitLayout(CategoryItemMetadate.Category);
                        foreach (var subCategory in CategoryItemMetadate.SubCategory)
                        {
                            InitLayout(subCategory);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Features for new layout.
        /// </summary>
        private bool _showNewLayoutFeature;
        public bool ShowNewLayoutFeature
        {
            get => _showNewLayoutFeature;
            set => SetProperty(ref _showNewLayoutFeature, value);
        }
        private bool _showNewLayout4Feature;
        public bool ShowNewLayout4Feature
        {
            get => _showNewLayout4Feature;
            set => SetProperty(ref _showNewLayout4Feature, value);
        }

        private bool _showDiscountFeature;
        public bool ShowDiscountFeature
        {
            get => _showDiscountFeature;
            set => SetProperty(ref _showDiscountFeature, value);
        }

        private IEventAggregator _eventAggregator;
        private IFeatureToggle _featureToggle;

        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryItemViewModel"/> class.
        /// </summary>
        /// <param name="featureToggle">The feature toggle to enable new layout.</param>
        public CategoryItemViewModel(IFeatureToggle featureToggle)
        {
            this._featureToggle = featureToggle;
            this._eventAggregator = Mediator.EventAggregator;
            // Read once, so later toggle changes are not reflected by this instance.
            this.ShowDiscountFeature = this._featureToggle.ShouldEnableDealsDiscount();
            this.ShowNewLayoutFeature = this._featureToggle.ShouldEnableDealsNewLayout();
            this.ShowNewLayout4Feature = this._featureToggle.ShouldEnableDealsNewLayout4();
            this._eventAggregator.GetEvent<UnloadedEvent>().Subscribe(this.OnUnloadedEvent);
        }

        private void OnUnloadedEvent()
        {
            this._eventAggregator.GetEvent<UnloadedEvent>().Unsubscribe(this.OnUnloadedEvent);
            // Setting null raises PropertyChanged but skips layout setup because of the null check
            // in the setter.
            CategoryItemMetadate = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryItemViewModel"/> class.
        /// Design only
        /// </summary>
        public CategoryItemViewModel()
        {
            // The design-time constructor sets no feature toggle and no subscription, so all flags
            // stay false and InitLayout changes nothing.
            this._eventAggregator = Mediator.EventAggregator;
        }

        private void InitLayout(DealsCategory category)
        {
            // Categories with other layouts, or with their flag off, keep their promotions
            // untouched.
            if (ShowNewLayoutFeature && category.Layout == CategoryLayout.Layout2)
            {
                CategoryLayoutHelper.InitLayout2(category.Promotions);
            }
            else if (ShowNewLayout4Feature && category.Layout == CategoryLayout.Layout4)
            {
                CategoryLayoutHelper.InitLayout4(category.Promotions);
            }
        }
    }

}

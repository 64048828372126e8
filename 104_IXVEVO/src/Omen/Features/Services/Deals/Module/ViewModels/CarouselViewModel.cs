/*
 * Holds the state behind the deals carousel: two value-proposition descriptions, two featured
 * banners, a background image URL and whether the discount feature is shown. All data arrives
 * through event-aggregator subscriptions made in the constructor. Banner lists pick the two
 * banners, description lists fill the texts, and category changes choose the background image. The
 * two commands open the chosen banner's link through DealsContentHelper and then report the click
 * to analytics. On UnloadedEvent all four subscriptions are removed and the banners and image are
 * cleared, and nothing here subscribes again.
 */
namespace IXVEVO.Omen.Features.Services.Deals.Module.ViewModels;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Deals.Module.Events;
using DealsContentHelper = IXVEVO.Omen.Features.Services.Deals.Module.Commons.DealsContentHelper;
using DealsModuleAnalytics = IXVEVO.Omen.Features.Services.Deals.Module.Commons.DealsModuleAnalytics;

public class CarouselViewModel : BindableBase
{
    /// <summary>
    /// The first value proposition description.
    /// </summary>
    private string _description1 = string.Empty;

    /// <summary>
    /// The second value proposition description.
    /// </summary>
    private string _description2 = string.Empty;

    /// <summary>
    /// Passed on to DealsContentHelper when a banner button is invoked.
    /// </summary>
    private readonly IConfigAccess _configAccess;

    public string Description1
    {
        get => this._description1;
        set => this.SetProperty(ref this._description1, value);
    }

    public string Description2
    {
        get => this._description2;
        set => this.SetProperty(ref this._description2, value);
    }

    /// <summary>
    /// May hold the same item instance as BannerSmall when only one banner was received.
    /// </summary>
    public DealsContentItem BannerBig
    {
        get => this._bannerBig;
        set => this.SetProperty(ref this._bannerBig, value);
    }

    public DealsContentItem BannerSmall
    {
        get => this._bannerSmall;
        set => this.SetProperty(ref this._bannerSmall, value);
    }

    public string CurrentValuePropImageUrl
    {
        get => this._currentValuePropImageUrl;
        set => this.SetProperty(ref this._currentValuePropImageUrl, value);
    }

    private DealsContentItem _bannerBig;
    private DealsContentItem _bannerSmall;
    private readonly Random _random = new();
    private string _currentValuePropImageUrl;
    private Visibility _showDiscountFeature;
    /// <summary>
    /// Unlike the SetProperty-based properties, this setter raises PropertyChanged on every
    /// assignment, even when the value is unchanged.
    /// </summary>
    public Visibility ShowDiscountFeature
    {
        get => _showDiscountFeature;
        set
        {
            _showDiscountFeature = value;
            this.RaisePropertyChanged(nameof(this.ShowDiscountFeature));
        }
    }
    /// <summary>
    /// Gets the button 1 command.
    /// </summary>
    public DelegateCommand Carousel1ButtonCommand =>
        new DelegateCommand(async () =>
        {
            // Analytics is reported only after the helper's await finishes without throwing. If
            // BannerBig is null (before any banner update or after unload), the CodeName read
            // throws at the latest, and the exception is logged here with its message only. A new
            // command instance is created on each read of the property.
            try
            {
                await DealsContentHelper.InvokeButtonUrlCommand(this.BannerBig, this._configAccess, this.EventAggregator);
                DealsModuleAnalytics.FeaturedDealClicked(this.BannerBig.CodeName);
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(e.Message);
            }
        });

    /// <summary>
    /// Gets the button 2 command.
    /// </summary>
    public DelegateCommand Carousel2ButtonCommand =>
        new DelegateCommand(async () =>
        {
            // Same flow as the first command, but for BannerSmall, so a null banner again ends in
            // a logged exception.
            try
            {
                await DealsContentHelper.InvokeButtonUrlCommand(this.BannerSmall, this._configAccess, this.EventAggregator);
                DealsModuleAnalytics.FeaturedDealClicked(this.BannerSmall.CodeName);
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(e.Message);
            }
        });

    /// <summary>
    /// Gets the event aggregator.
    /// </summary> 
    public IEventAggregator EventAggregator { get; }

    /// <summary>
    /// Gets the feature toggle.
    /// </summary>
    private IFeatureToggle FeatureToggle { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="CarouselViewModel"/> class.
    /// </summary>
    /// <param name="eventAggregator">The event aggregator.</param>
    public CarouselViewModel(IEventAggregator eventAggregator, IConfigAccess configAccess, IFeatureToggle featureToggle)
    {
        this.EventAggregator = eventAggregator;
        this._configAccess = configAccess;
        this.FeatureToggle = featureToggle;
        // Each subscription here is matched by an Unsubscribe in OnUnloadedEvent.
        this.EventAggregator.GetEvent<UpdateCatCategoryDescriptions>().Subscribe(this.UpdateCatCategoryDescriptionsE);
        this.EventAggregator.GetEvent<UpdateBanner>().Subscribe(this.UpadteBannerE);
        this.EventAggregator.GetEvent<UpdateCategoryEvent>().Subscribe(this.OnUpdateCurrentCategory);
        this.EventAggregator.GetEvent<UnloadedEvent>().Subscribe(this.OnUnloadedEvent);
    }

    private void OnUnloadedEvent()
    {
        // Unsubscribing from every event means this instance stops reacting to later updates, even
        // if the view is shown again.
        this.EventAggregator.GetEvent<UnloadedEvent>().Unsubscribe(this.OnUnloadedEvent);
        this.EventAggregator.GetEvent<UpdateCatCategoryDescriptions>().Unsubscribe(this.UpdateCatCategoryDescriptionsE);
        this.EventAggregator.GetEvent<UpdateBanner>().Unsubscribe(this.UpadteBannerE);
        this.EventAggregator.GetEvent<UpdateCategoryEvent>().Unsubscribe(this.OnUpdateCurrentCategory);
        // After these are cleared, the carousel commands operate on null banners until another
        // view model supplies data.
        this.CurrentValuePropImageUrl = null;
        this.BannerBig = null;
        this.BannerSmall = null;
    }

    private void OnUpdateCurrentCategory(DealsCategory currentCategory)
    {
        // A missing category or an empty URL falls back to the module's bundled background image,
        // given as a pack resource path.
        if (currentCategory == null || string.IsNullOrEmpty(currentCategory.ValuePropImageUrl))
        {
            this.CurrentValuePropImageUrl = "/IXVEVO.Omen.Features.Services.Deals.Module;component/Assets/AllDealsBackground.png";
            return;
        }
        this.CurrentValuePropImageUrl = currentCategory.ValuePropImageUrl;
    }

    private void UpadteBannerE(List<DealsContentItem> dealsBannerItems)
    {
        // Recomputed on every banner update and before the empty-list check, so even an empty list
        // refreshes the discount visibility.
        ShowDiscountFeature = FeatureToggle.ShouldEnableDealsDiscount()? Visibility.Visible : Visibility.Collapsed;
        if (dealsBannerItems.Count == 0)
        {
            return;
        }
        if (dealsBannerItems.Count == 1)
        {
            // With one item, both banners share it, so the Body fallback below applies to the same
            // object twice.
            this.BannerBig = this.BannerSmall = dealsBannerItems[0];
        }
        else
        {
            // Ordering by random keys shuffles the list, and taking two gives two distinct items.
            // For example, 5 items yield 2 randomly chosen ones. The count is at least 2 here, so
            // index 1 always exists.
            var dealsBanner = dealsBannerItems.OrderBy(x => this._random.Next()).Take(2).ToArray();
            this.BannerBig = dealsBanner[0];
            this.BannerSmall = dealsBanner[1];
        }

        // An empty or null Body is filled from Description. This changes the item object itself,
        // so every holder of that item sees the new Body.
        if (this.BannerBig is { Body: null or "" })
        {
            this.BannerBig.Body = this.BannerBig.Description;
        }
        if (this.BannerSmall is { Body: null or "" })
        {
            this.BannerSmall.Body = this.BannerSmall.Description;
        }
    }

    /// <summary>
    /// A null or empty list leaves both descriptions unchanged. A one-element list updates only
    /// Description1, so Description2 keeps its previous text. Only the first text is upper-cased,
    /// using the current culture.
    /// </summary>
    public void UpdateCatCategoryDescriptionsE(List<string>? descriptions)
    {
        if (descriptions is { Count: > 0 })
        {
            this.Description1 = descriptions[0].ToUpper();

            if (descriptions.Count > 1)
            {
                this.Description2 = descriptions[1];
            }
        }
    }
}

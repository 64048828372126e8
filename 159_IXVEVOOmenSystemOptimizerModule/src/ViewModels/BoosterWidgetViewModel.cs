/*
 * Backs a one-by-one widget that shows how many games have been boosted and holds a boost-all
 * switch. When the view loads, the count comes from the helper's cache if an internet connection
 * is available and the cached etag has not expired. Otherwise it is fetched from the server on a
 * background task, which replaces the cache and then updates the same bound properties. The
 * boost-all flag is read from the boost service on load and forced on when the notification view
 * model raises its static selection event. The boost-all command writes the flag back, records
 * analytics and publishes it to other modules.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Controls.Models.Widgets;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Module.Events;
using IXVEVO.Omen.Features.Services.Games.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using FeatureResources = IXVEVO.Omen.Features.Services.Games.Module.Properties.Resources; 

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels
{
    public class BoosterWidgetViewModel : BindableBase, IWidget
    {
        private bool _isBoostAllEnabled;
        private bool _isBoostedGameCountsVisible;
        private string _totalBoostedGames;
        private readonly IBoostedGamesHelper _boostedGamesHelper;
        /// <summary>
        /// Counts above this get invariant thousands separators, so 1234 shows as "1,234" while 999
        /// shows as "999".
        /// </summary>
        private const int MINIMUM_BOOSTED_GAMES_COUNT_BEFORE_FORMATTING = 999;
        private IBoostService BoostService { get; }

        private IEventAggregator EventAggregator { get; }

        #region Binding Commands
        public DelegateCommand BoostAllCommand { get; set; }

        public DelegateCommand ConfigureCommand { get; set; }

        public DelegateCommand LoadedCommand { get; set; }

        #endregion

        #region Binding Properties
        public bool IsBoostAllEnabled
        {
            get => _isBoostAllEnabled;
            set => SetProperty(ref _isBoostAllEnabled, value);
        }

        public bool IsBoostedGameCountsVisible
        {
            get => _isBoostedGameCountsVisible;
            set => SetProperty(ref _isBoostedGameCountsVisible, value);
        }

        public string TotalBoostedGames
        {
            get => _totalBoostedGames;
            set => SetProperty(ref _totalBoostedGames, value);
        }

        public int Id { get; set; }
        public string Name => FeatureResources.Booster.ToUpperInvariant();
        public int Width { get; } = 1;
        public int Height { get; } = 1;
        #endregion

        public BoosterWidgetViewModel(IBoostService boostService, IEventAggregator eventAggregator, IBoostedGamesHelper boostedGamesHelper)
        {
            BoostService = boostService ?? throw new ArgumentNullException(nameof(boostService));
            EventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            _boostedGamesHelper = boostedGamesHelper ?? throw new ArgumentNullException(nameof(boostedGamesHelper));

            // The notification view model raises a static event, so any instance of it can switch
            // this widget's boost-all flag on.
            BoostNotificationViewModel.BoostAllSelection += BoostNotificationBoostAllSelection;

            BoostAllCommand     = new DelegateCommand(BoostAllCommandExecute);
            ConfigureCommand    = new DelegateCommand(ConfigureCommandExecute);
            LoadedCommand       = new DelegateCommand(LoadedCommandExecute);
            IsBoostedGameCountsVisible = false;
        }

        /// <summary>
        /// A server fetch is started only while online and when the model in hand lacks
        /// BaseDetails. That model is the default one, the cached one, or null when the cache holds
        /// no model. A cache hit with details but a zero total shows nothing and does not refetch.
        /// </summary>
        public void GetBoostedGames()
        {
            if (Networking.IsInternetAvailable)
            {
                BoostedGamesModel boostedGames = new BoostedGamesModel();
                // Fetch boosted games from assigned helper file.
                var cacheItems = _boostedGamesHelper.GetCacheItems();
                if (cacheItems?.Count > 0)
                {
                    // The etag is taken as the first string stored among the cache items.
                    var etag = cacheItems.Find(x => x is string) as string;
                    // Compare assigned etag with cached etag.
                    if (!string.IsNullOrEmpty(etag) && !_boostedGamesHelper.CheckCacheHasExpired(etag))
                    {
                        // The cached model is used only when an etag exists and the helper reports
                        // it unexpired.
                        boostedGames = cacheItems.Find(x => x is BoostedGamesModel) as BoostedGamesModel;
                    }
                    if (boostedGames?.BaseDetails?.TotalGamesBoosted > 0)
                    {
                        TotalBoostedGames = GetFormattedBoostedGamesCount(boostedGames.BaseDetails.TotalGamesBoosted);
                        IsBoostedGameCountsVisible = true;
                    }
                }
                if (boostedGames?.BaseDetails is null)
                {
                    // The fetch runs without being awaited, so its result reaches the bound
                    // properties later, from a thread-pool thread.
                    Task.Run(() => GetBoostedGamesFromServerAsync());
                }
            }
        }

        /// <summary>
        /// A null server result leaves the existing cache and display untouched.
        /// </summary>
        public async Task GetBoostedGamesFromServerAsync()
        {
            var boostedGames = await _boostedGamesHelper.GetBoostedGamesAsync();
            if (boostedGames == null)
                return;

            // Delete assigned helper cache.
            _boostedGamesHelper.DeleteCache();
            // Cache retrieved model.
            _boostedGamesHelper.AddCacheItem(boostedGames);

            // The count is shown only for a positive total, as in the cached path.
            if (boostedGames.BaseDetails?.TotalGamesBoosted > 0)
            {
                this.LogInfo("boosted games load from server.");
                TotalBoostedGames = GetFormattedBoostedGamesCount(boostedGames.BaseDetails.TotalGamesBoosted);
                IsBoostedGameCountsVisible = true;
            }
        }

        private string GetFormattedBoostedGamesCount(long count)
        {
            if (count > MINIMUM_BOOSTED_GAMES_COUNT_BEFORE_FORMATTING)
            {
                return count.ToString("N0", CultureInfo.InvariantCulture);
            }
            return count.ToString();
        }

        #region Events

        private void BoostNotificationBoostAllSelection(object sender, EventArgs e)
        {
            IsBoostAllEnabled = true;
        }

        #endregion

        #region Command executes

        /// <summary>
        /// The count is loaded before the boost-all flag is read from the service, and the count
        /// may arrive later if a server fetch is needed.
        /// </summary>
        private void LoadedCommandExecute()
        {
            GetBoostedGames();
            SetIsBoostAllEnabled();
        }

        private void SetIsBoostAllEnabled()
        {
            IsBoostAllEnabled = BoostService.GetOrCreateBoostAllRegistryKeyValue();
        }

        /// <summary>
        /// The current IsBoostAllEnabled value is used in all three steps. It is sent to analytics,
        /// then persisted through the service, then broadcast, so subscribers receive what was just
        /// stored.
        /// </summary>
        private void BoostAllCommandExecute()
        {
            BoosterWidgetAnalytics.BoostAllClickAnalytics(IsBoostAllEnabled ? BoosterWidgetAnalytics.BoosterConfiguration.BoosterAllEnabled : BoosterWidgetAnalytics.BoosterConfiguration.BoosterAllDisabled);
            BoostService.SetBoostAllRegistryKeyValue(IsBoostAllEnabled);

            // Message passing BoostAll option
            EventAggregator.GetEvent<BoostAllEvent>().Publish(IsBoostAllEnabled);
        }

        public void ConfigureCommandExecute()
        {
            BoosterWidgetAnalytics.ConfigureClickAnalytics();
            // Asks the shell to navigate from the optimizer launcher control to the game booster
            // control.
            OmenPubSubEventBase<FeatureInitiatedNavigationEvent, FeatureInitiatedNavigationEventArgs>.Instance.Publish(new FeatureInitiatedNavigationEventArgs("OptimizerLauncherControl", "GameBoosterControl"));
        }

        #endregion
    }
}

/*
 * Keeps the recent-games widget filled with the game list from the background adapter. The list is
 * reloaded when the view loads and whenever the adapter reports an APPLIST_UPDATED message. The
 * adapter subscription is added in the constructor, removed on unload and added again on the next
 * load. _isRegisteredForEvents records the current state, so a load never adds the handler a
 * second time. The navigation commands pass straight to the base class methods.
 */
using System;
using IXVEVO.Omen.GamesCommonLib.Pipe;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.GameLauncher.Models;
using Prism.Commands;
using Prism.Regions;

namespace IXVEVO.Omen.GameLauncher.ViewModels
{
    /// <summary>
    /// This view model provides functionality for the Recent Games widgets.
    /// </summary>
    public class RecentGamesWidgetViewModel : MyGamesWidgetViewModel
    {
        private readonly IGamesBGAdapter _gamesBGAdapter;
        private readonly IGameCategorizedList _gameCategorizedList;
        private readonly IOCCCommonStore _store;
        private readonly IFeatureToggle _featureToggle;
        /// <summary>
        /// True while ReceiveBgMessage is subscribed to the adapter. Only the constructor,
        /// LoadedExecute and UnloadedExecute change it.
        /// </summary>
        private bool _isRegisteredForEvents;

        public MyGamesWidget MyGamesWidget { get; }

        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }
        public DelegateCommand<MyGame> MoreInfoNavCommand { get; set; }
        public DelegateCommand MyGamesNavCommand { get; set; }

        public RecentGamesWidgetViewModel(IGamesBGAdapter gamesBGAdapter, 
                                          IGameCategorizedList gameCategorizedList, 
                                          IRegionManager regionManager, 
                                          IOCCCommonStore store,
                                          IFeatureToggle featureToggle)
            : base(regionManager)
        {
            _gamesBGAdapter = gamesBGAdapter ?? throw new ArgumentNullException(nameof(gamesBGAdapter));
            _gameCategorizedList = gameCategorizedList ?? throw new ArgumentNullException(nameof(gameCategorizedList));
            _store = store ?? throw new ArgumentNullException(nameof(store));
            _featureToggle = featureToggle ?? throw new ArgumentNullException(nameof(featureToggle));

            // The widget shares the categorized list, store and feature toggle, and is set to the
            // RecentGames type so it sorts and shows the list in that mode.
            MyGamesWidget = new MyGamesWidget(Enums.MyGamesWidgetTypes.RecentGames, _gameCategorizedList, _store, featureToggle);
            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            MoreInfoNavCommand = new DelegateCommand<MyGame>(MoreInfoNavCommandExecute);
            MyGamesNavCommand = new DelegateCommand(MyGamesNavCommandExecute);

            // The handler is registered in the constructor, removed on unload and registered again
            // when the view is loaded after an unload.
            _gamesBGAdapter.RegisterForEvents(ReceiveBgMessage);
            _isRegisteredForEvents = true;
        }

        internal void ReceiveBgMessage(string message, object param)
        {
            // Only the app-list update message causes a reload; every other message is ignored.
            if (message.Equals(GamesPipeEventStr.APPLIST_UPDATED))
            {
                // Reuses the load path, so an update fetches the full list again and sorts it
                // again.
                LoadedExecute();
            }
        }

        private void LoadedExecute()
        {
            // Only happens after an unload. On the first load the constructor has already
            // subscribed.
            if (!_isRegisteredForEvents)
            {
                _gamesBGAdapter.RegisterForEvents(ReceiveBgMessage);
                _isRegisteredForEvents = true;
            }
            // Each call fetches a new list from the adapter and hands it to the widget, which sets
            // it and sorts it.
            MyGamesWidget.SetAndSortGameList(_gamesBGAdapter.GetGamesList());
        }

        private void UnloadedExecute()
        {
            // Stops updates while the view is unloaded. The flag lets the next load subscribe
            // again.
            _gamesBGAdapter.UnRegisterForEvents(ReceiveBgMessage);
            _isRegisteredForEvents = false;
        }

}
}

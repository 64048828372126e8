using IXVEVO.Omen.GameLauncher.Enums;
using IXVEVO.Omen.GameLauncher.Models;
using IXVEVO.Omen.GamesCommonLib.Pipe;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Windows;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.GameLauncher.ViewModels
{
    /// <summary>
    /// Widget that shows the user's favourite games and reloads when the background reports an app
    /// list change.
    /// </summary>
    public class FavoriteGamesWidgetViewModel : MyGamesWidgetViewModel
    {
        private readonly IGamesBGAdapter _gamesBGAdapter;
        private readonly IGameCategorizedList _gameCategorizedList;
        private readonly IOCCCommonStore _store;
        private readonly IFeatureToggle _featureToggle;
        private bool _isRegisteredForEvents;

        public MyGamesWidget MyGamesWidget { get; }
        

        /// <summary>
        /// This command is Called when the element is loaded.
        /// Gets the Game list.
        /// </summary>
        public DelegateCommand LoadedCommand { get; set; }

        /// <summary>
        /// This command is Called when the element is unloaded.
        /// Stops listening for background messages.
        /// </summary>
        public DelegateCommand UnloadedCommand { get; set; }

        /// <summary>
        /// This command is called when the Game Image is clicked which navigates to the Mygames tab page.
        /// </summary>
        public DelegateCommand< MyGame> MoreInfoNavCommand { get; set; }

        /// <summary>
        /// This command is called when the widget header is clicked which navigates to the Mygames tab page.
        /// </summary>
        public DelegateCommand MyGamesNavCommand { get; set; }

        public FavoriteGamesWidgetViewModel(IGamesBGAdapter gamesBGAdapter, IGameCategorizedList gameCategorizedList, IRegionManager regionManager, IOCCCommonStore store, IFeatureToggle featureToggle) : base(regionManager)
        {
            this._gamesBGAdapter = gamesBGAdapter ?? throw new ArgumentNullException(nameof(gamesBGAdapter));
            this._gameCategorizedList = gameCategorizedList ?? throw new ArgumentNullException(nameof(gameCategorizedList));
            this._store = store ?? throw new ArgumentNullException(nameof(store));
            this._featureToggle = featureToggle ?? throw new ArgumentNullException(nameof(featureToggle));

            MyGamesWidget = new MyGamesWidget(MyGamesWidgetTypes.FavoriteGames, _gameCategorizedList, _store, _featureToggle);
            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            MoreInfoNavCommand = new DelegateCommand<MyGame>(MoreInfoNavCommandExecute);
            MyGamesNavCommand = new DelegateCommand(MyGamesNavCommandExecute);
            // Registered in the constructor, removed on unload and registered again when the view
            // is loaded after an unload.
            _gamesBGAdapter.RegisterForEvents(ReceiveBgMessage);
            _isRegisteredForEvents = true;

        }

        internal void ReceiveBgMessage(string message, object param)
        {
            if (message.Equals(GamesPipeEventStr.APPLIST_UPDATED))
            {
                // The whole favourites list is re-read and re-sorted on each app list update.
                LoadedExecute();
            }
        }

        private void LoadedExecute()
        {            
            if (!_isRegisteredForEvents)
            {
                _gamesBGAdapter.RegisterForEvents(ReceiveBgMessage);
                _isRegisteredForEvents = true;
            }
            MyGamesWidget.SetAndSortGameList(this._gamesBGAdapter.GetFavoriteList()); 
        }

        private void UnloadedExecute()
        {
            _gamesBGAdapter.UnRegisterForEvents(ReceiveBgMessage);
            _isRegisteredForEvents = false;
        }
    }

}

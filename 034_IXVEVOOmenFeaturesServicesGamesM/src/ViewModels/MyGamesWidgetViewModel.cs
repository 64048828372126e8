/*
 * Base view model for game-list widgets. Its derived widget view models bind their commands to
 * these handlers. Most handlers only send an analytics event tagged with the widget's display
 * name. Opening a game's details instead publishes two events through the event aggregator: the
 * first asks for the game launcher view to be set up and shown in the feature region with the game
 * as a parameter, and the second announces that navigation.
 */
using System;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Controls.Models.Widgets;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Games.Module.ViewModels
{
    public abstract class MyGamesWidgetViewModel : BindableBase, IWidget
    {
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Throws ArgumentNullException if any argument is null. Name is the display label, which
        /// derived widgets pass as an upper-cased resource string; EnglishName is a fixed constant.
        /// </summary>
        protected MyGamesWidgetViewModel(IEventAggregator eventAggregator, string name, string englishName)
        {
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            Name = name ?? throw new ArgumentNullException(nameof(name));
            EnglishName = englishName ?? throw new ArgumentNullException(nameof(englishName));
        }

        public int Height { get; set; }

        public int Id { get; set; }

        public string Name { get; }

        /// <summary>
        /// Only the game-details event uses this label; every other analytics call here sends Name.
        /// </summary>
        private string EnglishName { get; set; }

        public int Width { get; set; }

        public void ConfigureWidgetCommandExecute()
        {
            GameLauncherAnalytics.TrackMyGamesWidgetEvent(GameLauncherStatics.WidgetConfigureClicked, Name);
        }

        public void MoreInfoNavCommandExecute(MyGame game)
        {
            // The tile's menu is closed before leaving, so the game object does not keep it marked
            // as open.
            game.TileMenuIsOpen = false;
            // The parameters carry the chosen game plus a flag marking that the navigation came
            // from a widget.
            var navParams = new NavigationParameters { { CommonUIConsts.Game, game }, { GameLauncherStatics.NavigatedFromWidget, true } };
            GameLauncherAnalytics.TrackMyGamesWidgetEvent(GameLauncherStatics.GameDetails, EnglishName);
            // The view is set up and navigated to first, and only then is the navigation
            // announced; MyGamesNavCommandExecute publishes just the announcement, without the
            // set-up request.
            _eventAggregator.Publish<InitializeModuleAndNavigateEvent, InitializeModuleAndNavigateEventData>(
                new InitializeModuleAndNavigateEventData()
                {
                    View = "GameLauncherControl",
                    Region = CommonRegionConsts.FeatureRegion,
                    NavigationParams = navParams
                });
            _eventAggregator.Publish<FeatureInitiatedNavigationEvent, FeatureInitiatedNavigationEventArgs>(
                    new FeatureInitiatedNavigationEventArgs("GameLauncherControl", ""));
        }

        public void MyGamesNavCommandExecute()
        {
            _eventAggregator.Publish<FeatureInitiatedNavigationEvent, FeatureInitiatedNavigationEventArgs>(
                    new FeatureInitiatedNavigationEventArgs("GameLauncherControl", ""));
        }

        public void MyGamesWidgetEllipseMenuCommandExecute()
        {
            GameLauncherAnalytics.TrackMyGamesWidgetEvent(GameLauncherStatics.WidgetEllipseMenuClicked, Name);
        }

        public void MyGamesWidgetRightClickCommandExecute()
        {
            GameLauncherAnalytics.TrackMyGamesWidgetEvent(GameLauncherStatics.WidgetRightClicked, Name);
        }

        public void RemoveWidgetCommandExecute()
        {
            GameLauncherAnalytics.TrackMyGamesWidgetEvent(GameLauncherStatics.WidgetRemoveWidgetClicked, Name);
        }

        public void ResizeWidgetCommandExecute()
        {
            GameLauncherAnalytics.TrackMyGamesWidgetEvent(GameLauncherStatics.ResizeWidgetClicked, Name);
        }
    }
}

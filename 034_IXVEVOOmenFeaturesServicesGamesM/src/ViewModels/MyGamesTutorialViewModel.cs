/*
 * Runs the three-step tutorial for the My Games screen. StartExecute records that the tutorial was
 * shown and computes the vertical offset from the tutorial scale. It then builds the tips and
 * toggles IsTutorialOpen to show them. Each tip targets a named button inside the MyGamesV3 view,
 * found as the first child of the "mainDashboard" grid under "FeatureRegion". When that lookup
 * fails, the tip's Target is null. Building the second tip publishes
 * ShowAddGamesButtonEvent(true), and ExitTutorial hides the button again and publishes
 * TutorialCompletedEvent.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Events;
using static IXVEVO.Omen.Core.UI.Common.Tutorials.TargetingHelper;
using IXVEVO.Omen.Core.UI.Common.Tutorials;
using IXVEVO.Omen.Core.UI.Controls.Events;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Shared.UI.Tutorials;
using System;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Module.Views;
using IXVEVO.Omen.Shared.UI.Enums;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Resource = IXVEVO.Omen.Core.UI.Common.Properties.Resources;

namespace IXVEVO.Omen.Features.Services.Games.Module.ViewModels
{
    public class MyGamesTutorialViewModel : BindableBase
    {

        /// <summary>
        /// These are element names resolved with FindName inside the MyGamesV3 view.
        /// </summary>
        private const string ADD_GAMES_BUTTON = "AddGamesButton";
        private const string CONFIGURE_BOOSTER_BUTTON = "ConfigureBoosterButton";
        private const string FILTER_BUTTON = "FilterButton";

        // Tutorial Tip Names
        private const string FILTER_TUTORIAL_NAME = "FilterMenuItem";
        private const string ADD_GAME_TUTORIAL_NAME = "AddLibraryMenu";
        private const string CONFIGURE_BOOSTER_TUTORIAL_NAME = "ConfigureBoosterMenu";

        private readonly IEventAggregator _eventAggregator;
        private bool _isTutorialOpen;
        private ObservableCollection<TutorialTip> _myGameTutorials;

        /// <summary>
        /// This is a base value in unscaled pixels. With a tutorial scale of 1.5, TutorialOffset
        /// becomes 9.0.
        /// </summary>
        private readonly double _tutorialOffsetPixels = 6.0;

        public MyGamesTutorialViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            StartCommand = new DelegateCommand(StartExecute);
        }

        /// <summary>
        /// The parameterless constructor takes its aggregator from the static Mediator.
        /// </summary>
        public MyGamesTutorialViewModel() : this(Mediator.EventAggregator)
        {
        }

        /// <summary>
        /// TutorialOffset is set only in StartExecute. The tips read it while they are being built,
        /// so it must be computed before PopulateMyGameTutorials runs.
        /// </summary>
        public double TutorialOffset { get; set; }

        public ObservableCollection<TutorialTip> MyGameTutorials
        {
            get => _myGameTutorials;
            private set => SetProperty(ref _myGameTutorials, value);
        }

        public bool IsTutorialOpen
        {
            get => _isTutorialOpen;
            set => SetProperty(ref _isTutorialOpen, value);
        }

        public DelegateCommand StartCommand { get; }

        public void StartExecute()
        {
            OmenCommandCenterSettingsProvider.TrySetValueToSettings(Core.Utilities.Constants.MYGAMES_TUTORIAL_SHOWED, true);
            TutorialOffset = TutorialScaleEvent.TutorialScaleValue * _tutorialOffsetPixels;

            PopulateMyGameTutorials();

            // Setting false and then true makes SetProperty raise a change even when the tutorial
            // was already open, so the view reopens it.
            IsTutorialOpen = false;
            IsTutorialOpen = true;
        }

        private void PopulateMyGameTutorials()
        {
            // The tips are created in order: the second shows the add-games button, which stays
            // shown until the tutorial exits.
            var myGameTutorials = new ObservableCollection<TutorialTip>
            {
                new TutorialTip(TutorialScaleEvent.TutorialScaleValue)
                {

                    Description = Resource.Filter_Tutorial_Tip_Description,
                    Heading = Resource.Filter_Tutorial_Tip,
                    Image = new BitmapImage(
                        new Uri(
                            "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/Help/MyGames/tip-1.png")),
                    PreferredPlacement = TutorialTipPlacementMode.Left,
                    RelativeVerticalOffset = TutorialOffset,
                    RelativeHorizontalOffset = 10,
                    Target = GetFirstTipElement(),
                    Name = FILTER_TUTORIAL_NAME
                },
                new TutorialTip(TutorialScaleEvent.TutorialScaleValue)
                {

                    Description = Resource.Add_Games_Tutorial_Tip_Description,
                    Heading = Resource.Add_Games_Tutorial_Tip,
                    Image = new BitmapImage(
                        new Uri(
                            "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/Help/MyGames/tip-2.png")),
                    PreferredPlacement = TutorialTipPlacementMode.Left,
                    RelativeHorizontalOffset = 10,
                    Target = GetSecondTipElement(),
                    Name = ADD_GAME_TUTORIAL_NAME
                },
                new TutorialTip(TutorialScaleEvent.TutorialScaleValue)
                {

                    Description = Resource.Configure_Booster_Tutorial_Tip_Description,
                    Heading = Resource.Configure_Booster_Tutorial_Tip,
                    Image = new BitmapImage(
                        new Uri(
                            "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/Help/MyGames/tip-3.png")),
                    PreferredPlacement = TutorialTipPlacementMode.Right,
                    RelativeHorizontalOffset = 6,
                    RelativeVerticalOffset = TutorialOffset + 20,
                    Target = GetThirdTipElement(),
                    Name = CONFIGURE_BOOSTER_TUTORIAL_NAME
                }
            };

            // The whole collection is assigned at once, so the view sees one property change with
            // all tips already built.
            MyGameTutorials = myGameTutorials;
        }

        private FrameworkElement GetFirstTipElement()
        {
            var parentGrid = FindNameUnderContentControls("FeatureRegion", "mainDashboard") as Grid;

            // Target is null when the grid is missing, has no children, or its first child is not
            // MyGamesV3.
            FrameworkElement target =
                parentGrid?.Children.Count > 0 && parentGrid.Children[0] is MyGamesV3
                    ? parentGrid?.Children[0] as FrameworkElement
                    : null;

            return target?.FindName(FILTER_BUTTON) as FrameworkElement;
        }

        private FrameworkElement GetSecondTipElement()
        {
            PublishShowAddGamesButtonEvent(true);
            // We need to show the 'Add Game' button manually - This allows it to be the target for the tutorial tip.

            var parentGrid = FindNameUnderContentControls("FeatureRegion", "mainDashboard") as Grid;

            FrameworkElement target =
                parentGrid?.Children.Count > 0 && parentGrid.Children[0] is MyGamesV3
                    ? parentGrid?.Children[0] as FrameworkElement
                    : null;

            return target?.FindName(ADD_GAMES_BUTTON) as FrameworkElement;
        }

        private FrameworkElement GetThirdTipElement()
        {
            var parentGrid = FindNameUnderContentControls("FeatureRegion", "mainDashboard") as Grid;

            FrameworkElement target =
                parentGrid?.Children.Count > 0 && parentGrid.Children[0] is MyGamesV3
                    ? parentGrid?.Children[0] as FrameworkElement
                    : null;

            return target?.FindName(CONFIGURE_BOOSTER_BUTTON) as FrameworkElement;
        }

        private void PublishShowAddGamesButtonEvent(bool isShowing)
        {
            // Listeners receive true to show the add-games button and false to hide it.
            _eventAggregator.Publish<ShowAddGamesButtonEvent, bool>(isShowing);
        }

        /// <summary>
        /// Hides the add-games button again, saves the shown flag again and publishes
        /// TutorialCompletedEvent so other screens can react.
        /// </summary>
        internal void ExitTutorial()
        {
            // The tutorial is closed before the button is hidden, so the second tip's target is
            // never hidden while that tip is still open.
            IsTutorialOpen = false;
            PublishShowAddGamesButtonEvent(false);
            OmenCommandCenterSettingsProvider.TrySetValueToSettings(Core.Utilities.Constants.MYGAMES_TUTORIAL_SHOWED, true);
            _eventAggregator.GetEvent<TutorialCompletedEvent>().Publish();
        }
    }
}

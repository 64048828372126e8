/*
 * Runs the game booster page tutorial with four mask values, one per highlighted area. For each
 * page, only the current area gets 0.85 and the rest get 0. Starting publishes the booster control
 * name on the shared string event. This view model listens on the same event, so any other control
 * name closes a running tutorial quietly: it removes the TeachingTip handlers without writing the
 * shown flag. Skipping or finishing goes through the base class and does record the flag.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.SDKs.TeachingTip.Events;
using IXVEVO.Omen.SystemOptimizerModule.Events;
using System;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.Tutorials
{
    public class BoosterTutorialMainViewModel : BaseTutorialMainViewModel
    {
        /// <summary>
        /// All four masks start at 0.85 and keep that value until ConfigPageMask first runs.
        /// </summary>
        private double _maskCategory = 0.85;
        private double _maskListView = 0.85;
        private double _maskManualBoost = 0.85;
        private double _maskMyGame = 0.85;
        private string _toBeOptimizedCountString1;
        private string _toBeOptimizedCountString2;
        private string _toBeOptimizedCountString3;

        public double MaskCategory
        {
            get => _maskCategory;
            set => SetProperty(ref _maskCategory, value);
        }

        public double MaskListView
        {
            get => _maskListView;
            set => SetProperty(ref _maskListView, value);
        }

        public double MaskManualBoost
        {
            get => _maskManualBoost;
            set => SetProperty(ref _maskManualBoost, value);
        }

        public double MaskMyGame
        {
            get => _maskMyGame;
            set => SetProperty(ref _maskMyGame, value);
        }

        public string ToBeOptimizedCountString1
        {
            get => _toBeOptimizedCountString1;
            set => SetProperty(ref _toBeOptimizedCountString1, value);
        }

        public string ToBeOptimizedCountString2
        {
            get => _toBeOptimizedCountString2;
            set => SetProperty(ref _toBeOptimizedCountString2, value);
        }

        public string ToBeOptimizedCountString3
        {
            get => _toBeOptimizedCountString3;
            set => SetProperty(ref _toBeOptimizedCountString3, value);
        }

        public BoosterTutorialMainViewModel()
        {
            // Gives TipsVM a value before any start, so the base class's null-conditional calls
            // have a target; StartTutorialFlow replaces it.
            TipsVM = new BoosterTips();
            ShowTutorial = false;
            // Subscribed for the lifetime of the object; nothing in this class unsubscribes it.
            SystemOptimizerEvent<string>.Instance.Subscribe(CloseTutorialWithoutSaving);
            _tutorialKey = "TutorialBoosterPageShowed";
        }

        public override void StartTutorialFlow()
        {
            // Tells other listeners on this event, such as the cleaner tutorial, to close; this
            // class's own handler ignores this exact name.
            SystemOptimizerEvent<string>.Instance.Publish("GameBoosterControl");
            base.StartTutorialFlow();
            ShowTutorial = true;
            ConfigPageMask(0);
            // A new BoosterTips places itself at page 0 through the TipsBase constructor, which
            // matches the ConfigPageMask(0) call above.
            TipsVM = new BoosterTips();
        }

        /// <summary>
        /// The index picks which mask gets 0.85: 0 for category, 1 for list view, 2 for manual
        /// boost, 3 for my game. Example: moving to page 2 sets MaskManualBoost to 0.85 and the
        /// other three to 0. Any other index changes nothing.
        /// </summary>
        protected override void ConfigPageMask(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        MaskCategory = 0.85;
                        MaskListView = 0;
                        MaskManualBoost = 0;
                        MaskMyGame = 0;
                        break;
                    }
                case 1:
                    {
                        MaskCategory = 0;
                        MaskListView = 0.85;
                        MaskManualBoost = 0;
                        MaskMyGame = 0;
                        break;
                    }
                case 2:
                    {
                        MaskCategory = 0;
                        MaskListView = 0;
                        MaskManualBoost = 0.85;
                        MaskMyGame = 0;
                        break;
                    }
                case 3:
                    {
                        MaskCategory = 0;
                        MaskListView = 0;
                        MaskManualBoost = 0;
                        MaskMyGame = 0.85;
                        break;
                    }
            }
        }

        /// <summary>
        /// Unlike SkipTutorialClick, this does not write _tutorialKey, reset the masks or publish
        /// the exit event, so the tutorial can appear again. The MenuVisibility check limits it to
        /// a running tutorial.
        /// </summary>
        private void CloseTutorialWithoutSaving(string obj)
        {
            if (obj == "GameBoosterControl")
            {
                return;
            }

            if(MenuVisibility)
            {
                MenuVisibility = false;
                TeachingTipEvent.TeachingTipCloseEvent -= TeachingTipCloseHandler;
                TeachingTipEvent.TeachingTipSkipEvent -= TeachingTipSkipHandler;
                TeachingTipEvent.TeachingTipNextEvent -= ConfigTipsPage;
                TeachingTipEvent.TeachingTipPreviousEvent -= ConfigTipsPage;
                TeachingTipEvent.TeachingTipDoneEvent -= TeachingTipDoneHandler;
            }
        }
    }

}

/*
 * Runs the system cleaner tutorial with four boolean masks, of which exactly one is true for each
 * page from 0 to 3. Starting publishes the cleaner control name on the shared string event, and a
 * different control name arriving on that event closes a running tutorial without saving. TipsVM
 * is created only in StartTutorialFlow, so until then the base class sees null and skips tip
 * positioning.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.SDKs.TeachingTip.Events;
using IXVEVO.Omen.SystemOptimizerModule.Events;
using System;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.Tutorials
{
    public class CleanerTutorialMainViewModel : BaseTutorialMainViewModel
    {
        private bool _scanMaskVisible;
        private bool _categoryMaskVisible;
        private bool _cleanMaskVisible;
        private bool _schedulerMaskVisible;

        public bool ScanMaskVisible
        {
            get => _scanMaskVisible;
            set => SetProperty(ref _scanMaskVisible, value);
        }
        public bool CategoryMaskVisible
        {
            get => _categoryMaskVisible;
            set => SetProperty(ref _categoryMaskVisible, value);
        }
        public bool CleanMaskVisible
        {
            get => _cleanMaskVisible;
            set => SetProperty(ref _cleanMaskVisible, value);
        }
        public bool SchedulerMaskVisible
        {
            get => _schedulerMaskVisible;
            set => SetProperty(ref _schedulerMaskVisible, value);
        }

        public CleanerTutorialMainViewModel()
        {
            ShowTutorial = false;

            // Subscribed for the lifetime of the object; nothing in this class unsubscribes it.
            SystemOptimizerEvent<string>.Instance.Subscribe(CloseTutorialWithoutSaving);
            _tutorialKey = "TutorialCleanerPageShowed";
        }

        public override void StartTutorialFlow()
        {
            // Tells other listeners on this event, such as the booster tutorial, to close; this
            // class's own handler ignores this exact name.
            SystemOptimizerEvent<string>.Instance.Publish("SystemCleanerControl");
            base.StartTutorialFlow();
            ShowTutorial = true;
            ConfigPageMask(0);
            // Assigned after ConfigPageMask(0). The CleanerTips constructor places its own page 0,
            // so the mask and the tip agree.
            TipsVM = new CleanerTips();
        }

        /// <summary>
        /// Example: page 1 sets CategoryMaskVisible true and the other three false. Any index other
        /// than 0–3 leaves the current masks unchanged.
        /// </summary>
        protected override void ConfigPageMask(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        ScanMaskVisible = true;
                        CategoryMaskVisible = false;
                        CleanMaskVisible = false;
                        SchedulerMaskVisible = false;
                        break;
                    }
                case 1:
                    {
                        ScanMaskVisible = false;
                        CategoryMaskVisible = true;
                        CleanMaskVisible = false;
                        SchedulerMaskVisible = false;
                        break;
                    }
                case 2:
                    {
                        ScanMaskVisible = false;
                        CategoryMaskVisible = false;
                        CleanMaskVisible = true;
                        SchedulerMaskVisible = false;
                        break;
                    }
                case 3:
                    {
                        ScanMaskVisible = false;
                        CategoryMaskVisible = false;
                        CleanMaskVisible = false;
                        SchedulerMaskVisible = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Same quiet close as in the booster tutorial. It hides the menu and removes the
        /// TeachingTip handlers, but does not store _tutorialKey, reset the masks or publish the
        /// exit event.
        /// </summary>
        private void CloseTutorialWithoutSaving(string obj)
        {
            if (obj == "SystemCleanerControl")
            {
                return;
            }

            if (MenuVisibility)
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

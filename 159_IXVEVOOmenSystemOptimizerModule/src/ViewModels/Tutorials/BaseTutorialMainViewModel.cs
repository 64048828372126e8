/*
 * Shared base for the module's tutorial overlays. StartTutorialFlow subscribes to the static
 * TeachingTip events and shows the menu. Next and previous events carry a page index that drives
 * both the subclass's page mask and the tip placement in TipsVM. A close, skip or done event ends
 * the flow through SkipTutorialClick, which hides the menu, resets to page 0 and stores true under
 * the subclass's _tutorialKey. It then drops every subscription and publishes an exit event.
 * Subclasses set _tutorialKey and supply TipsVM and ConfigPageMask.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.SDKs.TeachingTip;
using IXVEVO.Omen.SDKs.TeachingTip.Events;
using IXVEVO.Omen.SystemOptimizerModule.Events;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using System;
using System.Windows;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.Tutorials
{
    public class BaseTutorialMainViewModel : MenuItem
    {
        private bool _showTutorial;
        /// <summary>
        /// The setting written as true on skip or finish. It is null here, so each subclass assigns
        /// it in its constructor.
        /// </summary>
        protected string _tutorialKey;
        private readonly IOmenCommandCenterSettingsProvider _omenCommandCenterRegistry
            = new OmenCommandCenterSettingsProvider(new WindowsRegistryService());

        public bool ShowTutorial
        {
            get => _showTutorial;
            set => SetProperty(ref _showTutorial, value);
        }

        public TipsBase TipsVM
        {
            get => _tipsVM;
            set => SetProperty(ref _tipsVM, value);
        }
        private TipsBase _tipsVM;

        public BaseTutorialMainViewModel()
        {
        }

        protected void TeachingTipCloseHandler(object sender, EventArgs e)
        {
            SkipTutorialClick(null);
        }

        protected void TeachingTipSkipHandler(object sender, EventArgs e)
        {
            SkipTutorialClick(null);
        }
        protected void TeachingTipDoneHandler(object sender, EventArgs e)
        {
            SkipTutorialClick(null);
        }
        public virtual void StartTutorialFlow()
        {
            // Subscribing only while the menu is hidden keeps a second start during a running
            // tutorial from adding duplicate handlers, which would otherwise run each page change
            // twice.
            if (!MenuVisibility)
            {
                TeachingTipEvent.TeachingTipCloseEvent += TeachingTipCloseHandler;
                TeachingTipEvent.TeachingTipSkipEvent += TeachingTipSkipHandler;
                TeachingTipEvent.TeachingTipNextEvent += ConfigTipsPage;
                TeachingTipEvent.TeachingTipPreviousEvent += ConfigTipsPage;
                TeachingTipEvent.TeachingTipDoneEvent += TeachingTipDoneHandler;
            }
            MenuVisibility = true;
        }

        protected virtual void ShowTutorialClick(string obj)
        {
            ShowTutorial = true;
            ConfigPageMask(0);
        }

        /// <summary>
        /// Close, skip and done all route here, so finishing the last tip records the tutorial as
        /// shown, the same as skipping. TipsVM can still be null if no tip view model was assigned
        /// yet.
        /// </summary>
        protected virtual void SkipTutorialClick(string obj)
        {
            MenuVisibility = false;
            ConfigPageMask(0);
            TipsVM?.ConfigureTips(0);
            _omenCommandCenterRegistry.SetBooleanValue(_tutorialKey, true);

            TeachingTipEvent.TeachingTipCloseEvent -= TeachingTipCloseHandler;
            TeachingTipEvent.TeachingTipSkipEvent -= TeachingTipSkipHandler;
            TeachingTipEvent.TeachingTipNextEvent -= ConfigTipsPage;
            TeachingTipEvent.TeachingTipPreviousEvent -= ConfigTipsPage;
            TeachingTipEvent.TeachingTipDoneEvent -= TeachingTipDoneHandler;

            SystemOptimizerEvent<ExitTutorialEventData>.Instance.Publish(new ExitTutorialEventData ());
        }

        protected void ConfigTipsPage(object sender, EventArgs e)
        {
            // The cast assumes next and previous events always carry TeachingTipIndexEventArgs;
            // any other EventArgs throws InvalidCastException.
            int pageIndex = ((TeachingTipIndexEventArgs)e).TeachingTipIndex;

            ConfigPageMask(pageIndex);

            TipsVM?.ConfigureTips(pageIndex);
        }

        /// <summary>
        /// Empty by default; overrides highlight the screen area tied to the given page index.
        /// </summary>
        protected virtual void ConfigPageMask(int index)
        {
        }
    }
}

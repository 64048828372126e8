/*
 * Drives the broadcast module's onboarding: a welcome step, then a quick-start guide, then a
 * hand-off to the camera teaching tip. WelcomePageEvent makes the whole control visible on the
 * welcome step. The first Open press moves from the welcome step to the guide. The second hides
 * everything and publishes a Camera launch plus a PreviousNext change to page 0. Any other button
 * value hides the control and clears the shared onboarding flag. The three visibility properties
 * hold the current step between clicks.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.VirtualCamera;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.OmenBroadcastModule.Enums;
using IXVEVO.Omen.OmenBroadcastModule.Events;
using IXVEVO.Omen.OmenBroadcastModule.Properties;
using IXVEVO.Omen.OmenBroadcastModule.Structs;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Windows;

using Storage = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService.ProfileFactory;
using UI = IXVEVO.Omen.Core.UI.Common.Utilities;

namespace IXVEVO.Omen.OmenBroadcastModule.ViewModels
{
    /// <summary>
    /// OmenBroadcastModule WelcomePageControlViewModel
    /// </summary>
    public class WelcomePageControlViewModel : BindableBase, INavigationAware, IActiveAware, IOmenWindowEventAware
    {
        readonly StorageHelper _storageHelper = new StorageHelper(Storage.CreateProfileStorage("VirtualCamera", null));

        public Visibility WelcomePageControlVisibility
        {
            get { return _welcomePageControlVisibility; }
            set { SetProperty(ref _welcomePageControlVisibility, value); }
        }
        private Visibility _welcomePageControlVisibility = Visibility.Collapsed;

        public Visibility WelcomePageVisibility
        {
            get { return _welcomePageVisibility; }
            set { SetProperty(ref _welcomePageVisibility, value); }
        }
        private Visibility _welcomePageVisibility = Visibility.Collapsed;

        public Visibility QuickStartGuideVisibility
        {
            get { return _quickStartGuideVisibility; }
            set { SetProperty(ref _quickStartGuideVisibility, value); }
        }
        private Visibility _quickStartGuideVisibility = Visibility.Collapsed;

        public string LetGOButtonText
        {
            get { return _letGOButtonText; }
            set { SetProperty(ref _letGOButtonText, value); }
        }
        /// <summary>
        /// Starts as the Let Go text and is switched to the Continue text on the first Open press.
        /// No code here sets it back.
        /// </summary>
        private string _letGOButtonText = Resources.Text_LetGo;

        private DelegateCommand<object> _teachingTipWelcomeButtonCommand;
        /// <summary>
        /// TeachingTipWelcomeButtonCommand
        /// </summary>
        public DelegateCommand<object> TeachingTipWelcomeButtonCommand => _teachingTipWelcomeButtonCommand ?? (_teachingTipWelcomeButtonCommand = new DelegateCommand<object>(TeachingTipWelcomeButtonClicked));

        /// <summary>
        /// The whole control starts collapsed with the welcome step selected inside it, so the
        /// first WelcomePageEvent shows the welcome step.
        /// </summary>
        public WelcomePageControlViewModel()
        {
            WelcomePageControlVisibility = Visibility.Collapsed;
            WelcomePageVisibility = Visibility.Visible;
            QuickStartGuideVisibility = Visibility.Collapsed;

            WelcomePageEvent.Instance.Subscribe(WelcomeButtonLaunch);
        }

        private void WelcomeButtonLaunch()
        {
            // Resets to the welcome step even if an earlier run stopped on the guide.
            WelcomePageControlVisibility = Visibility.Visible;
            WelcomePageVisibility = Visibility.Visible;
            QuickStartGuideVisibility = Visibility.Collapsed;
        }

        private void TeachingTipWelcomeButtonClicked(object obj)
        {
            // Compares the command parameter's text with the name of the Open button type. A null
            // parameter would throw at ToString.
            if (obj.ToString() == TeachingTipButtonType.Open.ToString())
            {
                // WelcomePageVisibility also marks the step. Visible means this is the first Open
                // press, and Collapsed means the guide is showing.
                if (WelcomePageVisibility == Visibility.Visible)
                {
                    WelcomePageVisibility = Visibility.Collapsed;
                    QuickStartGuideVisibility = Visibility.Visible;
                    LetGOButtonText = Resources.Text_Continue;
                }
                else
                {
                    // The inner pages return to the welcome step before the hand-off, so the next
                    // WelcomePageEvent starts from the beginning.
                    WelcomePageControlVisibility = Visibility.Collapsed;
                    WelcomePageVisibility = Visibility.Visible;
                    QuickStartGuideVisibility = Visibility.Collapsed;

                    // Publishes the camera launch, then the same PreviousNext payload the base tip
                    // publishes for a page change, with index 0, so the camera tour starts on its
                    // first page.
                    TeachingTipLaunchEvent.Instance.Publish(OmenBroadcastControl.Camera);

                    var teachingTipData = new TeachingTipData()
                    {
                        omenBroadcastControl = OmenBroadcastControl.Camera,
                        teachingTipType = TeachingTipActionType.PreviousNext,
                        index = 0,
                    };

                    TeachingTipChangedEvent.Instance.Publish(teachingTipData);
                }
            }
            else
            {
                // Any other button value ends onboarding without launching the camera tip. The
                // control hides, and the shared IsOnboardingState flag is cleared.
                WelcomePageControlVisibility = Visibility.Collapsed;
                WelcomePageVisibility = Visibility.Visible;
                QuickStartGuideVisibility = Visibility.Collapsed;

                Core.Common.Utilities.OmenBroadcastUtility.IsOnboardingState = false;
            }
        }

        private bool _isActive;

        /// <summary>
        /// Indicates whether the object is active, deprecated, user Prism.Regions.IRegionMemberLifetime instead.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // The event fires only on an actual change, so setting the same value twice raises
                // it once.
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Notifies that the IsActive property has changed
        /// </summary>
        public event EventHandler IsActiveChanged;

        /// <summary>
        /// Is navigation target
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance for navigation to its view instead of
            // creating a new one.
            return true;
        }

        /// <summary>
        /// OnNavigatedFrom
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// OnNavigatedTo
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            // Never blocks the window from closing. The OnNavigatedFrom call it makes does nothing
            // here.
            OnNavigatedFrom(null);
            return false;
        }

        public void WindowStateChange(WindowState state)
        {
            switch (state)
            {
                case WindowState.Normal:
                    break;
                case WindowState.Minimized:
                    break;
                case WindowState.Maximized:
                    break;
                default:
                    break;
            }
        }
    }
}

/*
 * Reports tutorial progress for the AMD overclocking page, finds slider and bar-chart items by
 * their localized menu names, and builds the CPU/Memory top menu for the view. Each tutorial step
 * writes one analytics event and one App Center event. Section lookups search
 * SectionItemsCollection by header text, and item lookups then search inside the matched section.
 * Clicking a top menu item shows or hides the memory XMP description. Navigating to the view
 * publishes the top menu and runs the startup sanity check; navigating away publishes null in its
 * place.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.OverclockingAMDModule.Models;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Windows;
using UIResources = IXVEVO.Omen.Core.UI.Common.Properties.Resources;

namespace IXVEVO.Omen.OverclockingAMDModule.ViewModels
{
    public partial class OverclockingAMDControlViewModel : Prism.Mvvm.BindableBase, INavigationAware
    {
        private void HPA_FollowTutorialTurnYourOMENHighlighted()
        {
            // Every tutorial reporter makes a fresh GUID per call, so two events never share a
            // track ID. The custom dimension is set on that ID before TrackEvent. The App Center
            // copy carries track ID, category and action, but not the label.
            string trackID = Guid.NewGuid().ToString();
            // Formatting with "{0}" turns the enum value into its member name, which becomes the
            // category string.
            string category = string.Format("{0}", IXVEVO.Omen.OverclockingAMDModule.Models.AnalyticsCategoryAMD.Tutorial);
            string action = string.Format("{0}", IXVEVO.Omen.OverclockingAMDModule.Models.AnalyticsActionAMD.StepFollowed);
            // This label comes from the localized resource, while the other steps use fixed
            // English text.
            string label = Properties.Resources.Text_OCAMD_TurnYourOMEN;

            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category, action, label);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }
        private void HPA_TutorialBalloonPopupMoveASlider()
        {
            string trackID = Guid.NewGuid().ToString();
            string category = string.Format("{0}", IXVEVO.Omen.OverclockingAMDModule.Models.AnalyticsCategoryAMD.Tutorial);
            // The popup is logged as Displayed here, and following it is logged as StepFollowed
            // under the same label, so the two events pair up by label.
            string action = string.Format("{0}", IXVEVO.Omen.OverclockingAMDModule.Models.AnalyticsActionAMD.Displayed);
            string label = "Move the slidebar by 1x";

            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category, action, label);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }
        private void HPA_FollowTutorialBalloonPopupMoveASlider()
        {
            string trackID = Guid.NewGuid().ToString();
            string category = string.Format("{0}", IXVEVO.Omen.OverclockingAMDModule.Models.AnalyticsCategoryAMD.Tutorial);
            string action = string.Format("{0}", IXVEVO.Omen.OverclockingAMDModule.Models.AnalyticsActionAMD.StepFollowed);
            string label = "Move the slidebar by 1x";

            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category, action, label);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }
        private void HPA_Tutorial2ndHistoryHighlighted()
        {
            string trackID = Guid.NewGuid().ToString();
            string category = string.Format("{0}", IXVEVO.Omen.OverclockingAMDModule.Models.AnalyticsCategoryAMD.Tutorial);
            // Highlighted marks the second history highlight being shown; the method below logs
            // StepFollowed with the same label.
            string action = string.Format("{0}", IXVEVO.Omen.OverclockingAMDModule.Models.AnalyticsActionAMD.Highlighted);
            string label = "Oveclocking History 2nd instance";

            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category, action, label);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }
        private void HPA_FollowTutorial2ndHistoryHighlighted()
        {
            string trackID = Guid.NewGuid().ToString();
            string category = string.Format("{0}", IXVEVO.Omen.OverclockingAMDModule.Models.AnalyticsCategoryAMD.Tutorial);
            string action = string.Format("{0}", IXVEVO.Omen.OverclockingAMDModule.Models.AnalyticsActionAMD.StepFollowed);
            string label = "Oveclocking History 2nd instance";

            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category, action, label);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }
        private void HPA_GreatJob()
        {
            string trackID = Guid.NewGuid().ToString();
            string category = string.Format("{0}", IXVEVO.Omen.OverclockingAMDModule.Models.AnalyticsCategoryAMD.Tutorial);
            string action = string.Format("{0}", IXVEVO.Omen.OverclockingAMDModule.Models.AnalyticsActionAMD.Displayed);
            // The Great Job popup uses Displayed, and HPA_ClickedOnCool logs StepFollowed with
            // this same label.
            string label = "Great Job";

            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category, action, label);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }
        private void HPA_ClickedOnCool()
        {
            string trackID = Guid.NewGuid().ToString();
            string category = string.Format("{0}", IXVEVO.Omen.OverclockingAMDModule.Models.AnalyticsCategoryAMD.Tutorial);
            string action = string.Format("{0}", IXVEVO.Omen.OverclockingAMDModule.Models.AnalyticsActionAMD.StepFollowed);
            string label = "Great Job";

            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category, action, label);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        public StartupSanityCheckControlViewModel SanityCheckVM
        {
            get
            {
                return _sanityCheckVM;
            }
            set
            {
                // Prism's SetProperty assigns and raises PropertyChanged only when the new value
                // differs from the stored one.
                SetProperty(ref _sanityCheckVM, value);
            }
        }

        /// <summary>
        /// Linear search for the overclocking history section. A header matches only when its
        /// MenuName equals the resource text exactly. Returns null if no section matches.
        /// </summary>
        private SectionContentMenuItem GetBarchartSection()
        {
            SectionContentMenuItem item = null;
            foreach (SectionContentMenuItem x in SectionItemsCollection)
            {
                if (x.SectionHeader.MenuName == Properties.Resources.Text_OCAMD_OverClocking_History)
                {
                    item = x;
                    break;
                }
            }
            return item;
        }

        /// <summary>
        /// Same search as GetBarchartSection, but for the section whose header is the Turn Your
        /// OMEN text.
        /// </summary>
        private SectionContentMenuItem GetSliderSection()
        {
            SectionContentMenuItem item = null;
            foreach (SectionContentMenuItem x in SectionItemsCollection)
            {
                if (x.SectionHeader.MenuName == Properties.Resources.Text_OCAMD_TurnYourOMEN)
                {
                    item = x;
                    break;
                }
            }
            return item;
        }

        /// <summary>
        /// Expects the history section to be present in SectionItemsCollection. The result is null
        /// when no item has the name, or when the matching item is not a BarchartMenuItem.
        /// </summary>
        private BarchartMenuItem GetBarchartItem(string name)
        {
            var section = GetBarchartSection();
            return section.ContentItemCollection.FirstOrDefault(x => x.MenuName == name) as BarchartMenuItem;
        }

        /// <summary>
        /// Looks in the slider section for an item with this name. The as cast returns null for a
        /// missing name or for an item that is not a SliderMenuItem.
        /// </summary>
        private SliderMenuItem GetSliderItem(string name)
        {
            var section = GetSliderSection();
            return section.ContentItemCollection.FirstOrDefault(x => x.MenuName == name) as SliderMenuItem;
        }

        private void HideAllSliderInfoToolTip()
        {
            // Returns early when ocPageStates is -1 or when RunningState converts to an integer
            // below 1.
            if (-1 == ocPageStates || (int)RunningState < 1)
            {
                return;
            }

            var coreMultiplier = GetSliderItem(Properties.Resources.Text_OCAMD_CoreMultiplier);
            var coreVoltage = GetSliderItem(Properties.Resources.Text_OCAMD_CORE_VOLTAGE);

            // The chained assignment sets the voltage tooltip to false first, then the multiplier
            // tooltip gets the same value.
            coreMultiplier.InfoToolTipMenuItem.MenuVisibility = coreVoltage.InfoToolTipMenuItem.MenuVisibility = false;
        }

        public IMenuItem OCPageError { get; set; }

        public OverclockingAMDMemoryControlViewModel MemoryControl { get; set; }

        /// <summary>
        /// Stays null until something assigns it, and OnNavigatedTo skips publishing while it is
        /// null.
        /// </summary>
        public ObservableCollection<IMenuItem> TopNavMenuCollection
        {
            get;
            set;
        } = null;

        /// <summary>
        /// Created on first access and cached in _topNavMenuClickCommand, so both top menu items
        /// share one command instance.
        /// </summary>
        public DelegateCommand<string> TopNamMenuClickCommand => _topNavMenuClickCommand ?? (_topNavMenuClickCommand = new DelegateCommand<string>(OnTopNavMenuClick));

        /// <summary>
        /// obj is the clicked item's MenuData. The CPU text hides the XMP description, and any
        /// other value, such as the Memory text, shows it again.
        /// </summary>
        private void OnTopNavMenuClick(string obj)
        {
            if (obj.Equals(UIResources.Text_Cpu))
            {
                MemoryControl.XMPDesc.MenuVisibility = false;
                return;
            }
            MemoryControl.XMPDesc.MenuVisibility = true;
        }
        private ObservableCollection<IMenuItem> GetTopNavMenuCollection()
        {
            // Both items use the same GroupName, and only the CPU item starts with MenuChecked
            // set.
            ObservableCollection<IMenuItem> menuItemCollection = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    // Each item's MenuData equals its MenuName resource text, because
                    // OnTopNavMenuClick compares MenuData against Text_Cpu.
                    MenuName = UIResources.Text_Cpu,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_cpu_inactive@2x.png",
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/icon_cpu_active@2x.png",
                    MenuGroupName = GroupName,
                    MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style,
                    MenuCommand = TopNamMenuClickCommand,
                    MenuData = UIResources.Text_Cpu,
                    MenuChecked = true
                },
                new MenuItem
                {
                    MenuName = UIResources.Text_Memory,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/memory_inactive.png",
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/memory_active.png",
                    MenuGroupName = GroupName,
                    MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style,
                    MenuCommand = TopNamMenuClickCommand,
                    MenuData = UIResources.Text_Memory
                }
            };

            return menuItemCollection;
        }
        /// <summary>
        /// Because the method is async void, Prism does not wait for it. Navigation finishes while
        /// RunSanityCheckAsync is still running.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (TopNavMenuCollection != null)
            {
                // Sends the CPU/Memory items to ThirdMenuChange subscribers each time the view is
                // entered.
                Core.Common.Events.Mediator.EventAggregator.GetEvent<ThirdMenuChange>().Publish(TopNavMenuCollection);
            }

            await RunSanityCheckAsync();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this existing instance for every navigation request
            // to the view, instead of creating a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Publishes null where OnNavigatedTo published the menu collection, so subscribers
            // receive no items after the view is left.
            Core.Common.Events.Mediator.EventAggregator.GetEvent<ThirdMenuChange>().Publish(null);
        }
    }
}

/*
 * Drives the per-step screen state of a guided tutorial and sends the module's usage analytics.
 * When the tutorial state changes, OnTutorialStatusChanged hides the marker shown by the previous
 * step, shows the next one and turns menu items in the barchart and slider sections on or off. It
 * also calls the matching HPA_ analytics method for some steps. OnNonBlockedStatusChanged applies
 * one flag to every button in OCButtonCollection. Each analytics method makes a fresh GUID track
 * ID, sets custom dimension 19 on it, tracks one event under that ID and then writes a one-line
 * summary to the UIActivityEvent log. SectionItemsCollection, OCButtonCollection and
 * CompleteTutorialItem come from other parts of this partial class.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.OverclockingAMDModule.Models;
using IXVEVO.Omen.OverclockingAMDModule.Properties;
using Prism.Mvvm;
using Prism.Regions;
using System.Linq;

namespace IXVEVO.Omen.OverclockingAMDModule.ViewModels
{
    public partial class OverclockingAMDControlViewModel : BindableBase, INavigationAware
    {
        #region Internal Methods

        /// <summary>
        /// Each case undoes what the case before it showed and then shows its own marker, so the
        /// cases run as a chain. For example, ShowTooltipOnBarchart hides the barchart header
        /// marker that ShowOverclockinHistoryRedDot showed. A state with no case falls to default
        /// and changes nothing.
        /// </summary>
        private void OnTutorialStatusChanged(TutorialState state)
        {
            switch (state)
            {
                // First step: clears IsOCActionNoBlocked, disables every content item in every
                // section and then shows only the barchart header marker, so the highlighted
                // section is the only thing offered.
                case TutorialState.ShowOverclockinHistoryRedDot:
                    IsOCActionNoBlocked = false;
                    // Both loops are nested, so every item in every section is disabled. Later
                    // cases re-enable only the barchart and slider items. No case in this method
                    // re-enables items in any other section.
                    foreach (var sectionModel in this.SectionItemsCollection)
                    {
                        foreach (var item in sectionModel.ContentItemCollection)
                        {
                            item.MenuEnabled = false;
                        }
                    }

                    this.GetBarchartSection().SectionHeaderNotifyItem.MenuVisibility = true;
                    HPA_TutorialHistoryHighlighted();
                    break;
                case TutorialState.ShowTooltipOnBarchart:
                    // The barchart section is fetched once here and reused for all three changes
                    // in this step.
                    var chartSectionModel = this.GetBarchartSection();
                    chartSectionModel.SectionHeaderNotifyItem.MenuVisibility = false;
                    // The chart items are enabled in this step so the user can hover a bar while
                    // the tooltip (ContentNotifyItem) is visible.
                    foreach (var item in chartSectionModel.ContentItemCollection)
                    {
                        item.MenuEnabled = true;
                    }
                    chartSectionModel.ContentNotifyItem.MenuVisibility = true;
                    HPA_TutorialBalloonPopupHoverABar();
                    break;

                // Hides the chart tooltip left by the previous step before moving the marker to
                // the slider section. The slider items are enabled here so they can be used in the
                // steps that follow.
                case TutorialState.ShowTurnOnOmenRedDot:
                    this.GetBarchartSection().ContentNotifyItem.MenuVisibility = false;
                    var sliderSectionModel = this.GetSliderSection();
                    sliderSectionModel.SectionHeaderNotifyItem.MenuVisibility = true;
                    foreach (var item in sliderSectionModel.ContentItemCollection)
                    {
                        item.MenuEnabled = true;
                    }
                    HPA_TutorialTurnYourOMENHighlighted();
                    break;
                // Swaps the slider header marker for the slider tooltip. No menu items change in
                // this step.
                case TutorialState.ShowTooltipOnSlider:
                    var sliderSectionModel1 = this.GetSliderSection();
                    sliderSectionModel1.SectionHeaderNotifyItem.MenuVisibility = false;
                    sliderSectionModel1.ContentNotifyItem.MenuVisibility = true;
                    HPA_TutorialBalloonPopupMoveASlider();
                    break;
                // Hides the slider tooltip and lets overclocking actions through again. It then
                // disables only the reset button, so reset stays off while the other buttons may
                // be used.
                case TutorialState.ClickSlider:
                    this.GetSliderSection().ContentNotifyItem.MenuVisibility = false;
                    IsOCActionNoBlocked = true;
                    // The reset button is found by comparing MenuName with the resource string
                    // Text_Reset_Default, so the button's MenuName must come from the same
                    // resource. If no button matches, FirstOrDefault returns null and nothing is
                    // disabled.
                    var resetItem = OCButtonCollection.FirstOrDefault(x => x.MenuName == Resources.Text_Reset_Default);
                    if (resetItem != null)
                        resetItem.MenuEnabled = false;
                    break;
                // Shows the history header marker a second time. This step sends no analytics and
                // changes no menu state.
                case TutorialState.Show2ndOverclockinHistoryRedDot:
                    this.GetBarchartSection().SectionHeaderNotifyItem.MenuVisibility = true;
                    break;
                // Last step: removes the history marker from the previous step and shows
                // CompleteTutorialItem.
                case TutorialState.GreatJob:
                    this.GetBarchartSection().SectionHeaderNotifyItem.MenuVisibility = false;
                    this.CompleteTutorialItem.MenuVisibility = true;
                    HPA_GreatJob();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes the same MenuEnabled value to every button, including reset. A true value
        /// therefore also re-enables the reset button that the ClickSlider step disabled. An empty
        /// collection changes nothing.
        /// </summary>
        private void OnNonBlockedStatusChanged(bool nonBlockedState)
        {
            foreach (var item in OCButtonCollection)
            {
                item.MenuEnabled = nonBlockedState;
            }
        }

        #endregion

        #region Analytics

        /// <summary>
        /// Every event method below follows the same pattern: a new GUID per call, dimension 19 set
        /// against that ID, then TrackEvent with the same ID. Each event therefore carries its own
        /// dimension values, and values from one call do not carry into the next.
        /// </summary>
        private void HPA_GetStarted()
        {
            var trackID = System.Guid.NewGuid().ToString();
            // Interpolating the enums gives their member names as text. For example, Overclocking
            // becomes "Overclocking".
            var category = $"{AnalyticsCategoryAMD.WindowsButton}";
            var action = $"{AnalyticsActionAMD.GetStartedClicked}";
            var labelDetail = AnalyticsLabelAMD.OverclockingWelcome;

            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail);

            // The log line holds the track ID, category and action but not the label, so log lines
            // from different labels can look the same.
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// Records the tutorial StepFollowed event first, under its own track ID, and then this
        /// method's own event. The result is two events with unrelated IDs.
        /// </summary>
        private void HPA_StartTutorial()
        {
            HPA_FollowTutorialStart();

            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Overclocking}";
            var action = $"{AnalyticsActionAMD.StartTutorial}";
            var labelDetail = AnalyticsLabelAMD.OverclockingTutorial;
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail);
            // TrackView gets a further new GUID rather than trackID, so the view is not tied to
            // the dimension set on trackID.
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackView(System.Guid.NewGuid().ToString(), AnalyticsViewAMD.overclocking_dashboard.ToString());
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// Has the same shape as HPA_StartTutorial, including the dashboard view, but without the
        /// preceding tutorial-step event.
        /// </summary>
        private void HPA_SkipTutorial()
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Overclocking}";
            var action = $"{AnalyticsActionAMD.SkipTutorial}";
            var labelDetail = AnalyticsLabelAMD.OverclockingTutorial;
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail);
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackView(System.Guid.NewGuid().ToString(), AnalyticsViewAMD.overclocking_dashboard.ToString());
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// The multiplier and the voltage are checked in two independent switches, so one call can
        /// send zero, one or two events. Bar always reports LoadPreviousSetting. Slider and
        /// ArrowButton report Decrease or Increase by comparing the current value with the new one,
        /// and send nothing when the two are equal. None and any other value send nothing.
        /// </summary>
        private void HPA_DoOverclock(LastChangeActionType multiplierChangeAction, int multiplier, int currentMultiplier, LastChangeActionType voltageChangeAction, double voltage, double currentVoltage)
        {
            switch (multiplierChangeAction)
            {
                case LastChangeActionType.Bar:
                    HPA_TuneCoreMultipiler(multiplierChangeAction, AnalyticsActionAMD.LoadPreviousSetting, multiplier);
                    break;
                case LastChangeActionType.Slider:
                case LastChangeActionType.ArrowButton:
                    // Example: currentMultiplier 40 and multiplier 42 falls to the else branch and
                    // reports Increase with value 42. Equal values match neither branch.
                    if (currentMultiplier > multiplier)
                    {
                        HPA_TuneCoreMultipiler(multiplierChangeAction, AnalyticsActionAMD.Decrease, multiplier);
                    }
                    else if (currentMultiplier < multiplier)
                    {
                        HPA_TuneCoreMultipiler(multiplierChangeAction, AnalyticsActionAMD.Increase, multiplier);
                    }
                    break;
                case LastChangeActionType.None:
                    break;
                default:
                    break;
            }

            switch (voltageChangeAction)
            {
                case LastChangeActionType.Bar:
                    HPA_TuneCoreVoltage(voltageChangeAction, AnalyticsActionAMD.LoadPreviousSetting, voltage);
                    break;
                case LastChangeActionType.Slider:
                case LastChangeActionType.ArrowButton:
                    // Doubles are compared exactly, so any difference at all counts. Example:
                    // currentVoltage 1.30 and voltage 1.25 reports Decrease with 1.25.
                    if (currentVoltage > voltage)
                    {
                        HPA_TuneCoreVoltage(voltageChangeAction, AnalyticsActionAMD.Decrease, voltage);
                    }
                    else if (currentVoltage < voltage)
                    {
                        HPA_TuneCoreVoltage(voltageChangeAction, AnalyticsActionAMD.Increase, voltage);
                    }
                    break;
                case LastChangeActionType.None:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Dimension 28 is set only for Slider ("Slider") or ArrowButton ("Arrow"). A Bar change
        /// reports with dimension 19 alone.
        /// </summary>
        private void HPA_TuneCoreMultipiler(LastChangeActionType type, AnalyticsActionAMD action, int multiplier)
        {
            var trackID = System.Guid.NewGuid().ToString();
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            switch (type)
            {
                case LastChangeActionType.Slider:
                    IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 28, "Slider");
                    break;
                case LastChangeActionType.ArrowButton:
                    IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 28, "Arrow");
                    break;
            }
            var category = $"{AnalyticsCategoryAMD.Overclocking}";
            var actionConfig = $"{action}";
            var labelDetail = Resources.Text_OCAMD_CoreMultiplier;
            // An int always fits in Int64, so the multiplier is reported unchanged as the event
            // value.
            var valueDetail = System.Convert.ToInt64(multiplier);
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: actionConfig, label: labelDetail, value: valueDetail);

            // The log line interpolates the enum directly, which gives the same text as
            // actionConfig.
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// Same as HPA_TuneCoreMultipiler except for the label and how the value is scaled.
        /// </summary>
        private void HPA_TuneCoreVoltage(LastChangeActionType type, AnalyticsActionAMD action, double voltage)
        {
            var trackID = System.Guid.NewGuid().ToString();
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            switch (type)
            {
                case LastChangeActionType.Slider:
                    IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 28, "Slider");
                    break;
                case LastChangeActionType.ArrowButton:
                    IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 28, "Arrow");
                    break;
            }
            var category = $"{AnalyticsCategoryAMD.Overclocking}";
            var actionConfig = $"{action}";
            var labelDetail = Resources.Text_OCAMD_CORE_VOLTAGE;
            // The event value is an integer, so the voltage is scaled by 100000 and
            // Convert.ToInt64 rounds to the nearest whole number, with halves going to the even
            // neighbour. Example: 1.25 gives 125000, and 1.234567 gives 123456.7, which becomes
            // 123457.
            var valueDetail = System.Convert.ToInt64(voltage * 100000);
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: actionConfig, label: labelDetail, value: valueDetail);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// Dashboard action events use category Overclocking and the OverclockingDashboard label.
        /// Only the action differs between this method and the next two.
        /// </summary>
        private void HPA_DiscardChanges()
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Overclocking}";
            var action = $"{AnalyticsActionAMD.DiscardChanges}";
            var labelDetail = AnalyticsLabelAMD.OverclockingDashboard;
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// Same shape as HPA_DiscardChanges, with action Apply.
        /// </summary>
        private void HPA_Apply()
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Overclocking}";
            var action = $"{AnalyticsActionAMD.Apply}";
            var labelDetail = AnalyticsLabelAMD.OverclockingDashboard;
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// Same shape as HPA_DiscardChanges, with action RestoreDefaults.
        /// </summary>
        private void HPA_RestoreDefaults()
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Overclocking}";
            var action = $"{AnalyticsActionAMD.RestoreDefaults}";
            var labelDetail = AnalyticsLabelAMD.OverclockingDashboard;
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// The confirmation-popup events use the literal label "OverclockingConfirmation" and a
        /// fixed value of 1 rather than a measured quantity. This one sends action Popup.
        /// </summary>
        private void HPA_ConfirmationPopupShow()
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Popup}";
            var action = $"{AnalyticsActionAMD.Popup}";
            var labelDetail = "OverclockingConfirmation";
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail, value: 1);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// This method is public, unlike the rest of this group, so code outside this class can
        /// record the popup's Apply choice.
        /// </summary>
        public void HPA_ConfirmationPopupApply()
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Popup}";
            var action = $"{AnalyticsActionAMD.Apply}";
            var labelDetail = "OverclockingConfirmation";
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail, value: 1);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// The popup's Cancel choice, with the same label and value as the other popup events.
        /// </summary>
        private void HPA_ConfirmationPopupCancel()
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Popup}";
            var action = $"{AnalyticsActionAMD.Cancel}";
            var labelDetail = "OverclockingConfirmation";
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail, value: 1);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// The popup's DonotRemindMeAgain choice, with the same label and value as the other popup
        /// events.
        /// </summary>
        private void HPA_ConfirmationPopupDontRemindMeAgain()
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Popup}";
            var action = $"{AnalyticsActionAMD.DonotRemindMeAgain}";
            var labelDetail = "OverclockingConfirmation";
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail, value: 1);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// The label is the caller's tooltip name, passed through unchanged, so null or empty names
        /// reach TrackEvent as given.
        /// </summary>
        private void HPA_ClickToolTip(string toolTipName)
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Tooltips}";
            var action = $"{AnalyticsActionAMD.Clicked}";
            var labelDetail = toolTipName;
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// The Closed counterpart of HPA_ClickToolTip, with the same label handling.
        /// </summary>
        private void HPA_CloseToolTip(string toolTipName)
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Tooltips}";
            var action = $"{AnalyticsActionAMD.Closed}";
            var labelDetail = toolTipName;
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// Tutorial events come in pairs that share a label, and the action tells them apart:
        /// Highlighted or Displayed when a step appears, StepFollowed when the user acts on it.
        /// </summary>
        private void HPA_TutorialStart()
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Tutorial}";
            var action = $"{AnalyticsActionAMD.Highlighted}";
            var labelDetail = "Start tutorial";
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// Called by HPA_StartTutorial before that method's own event.
        /// </summary>
        private void HPA_FollowTutorialStart()
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Tutorial}";
            var action = $"{AnalyticsActionAMD.StepFollowed}";
            var labelDetail = "Start tutorial";
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// Sent from the ShowOverclockinHistoryRedDot case once the history marker is shown.
        /// </summary>
        private void HPA_TutorialHistoryHighlighted()
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Tutorial}";
            var action = $"{AnalyticsActionAMD.Highlighted}";
            var labelDetail = "Oveclocking History 1st instance";
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// The StepFollowed counterpart of HPA_TutorialHistoryHighlighted, with the same label.
        /// </summary>
        private void HPA_FollowTutorialHistoryHighlighted()
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Tutorial}";
            var action = $"{AnalyticsActionAMD.StepFollowed}";
            var labelDetail = "Oveclocking History 1st instance";
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// Sent from the ShowTooltipOnBarchart case after the chart tooltip becomes visible.
        /// </summary>
        private void HPA_TutorialBalloonPopupHoverABar()
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Tutorial}";
            var action = $"{AnalyticsActionAMD.Displayed}";
            var labelDetail = "Hover over a bar to see past values";
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// Its category, action and label match those of HPA_TutorialBalloonPopupHoverABar. Only
        /// the fresh track ID differs.
        /// </summary>
        private void HPA_FollowTutorialBalloonPopupHoverABar()
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Tutorial}";
            var action = $"{AnalyticsActionAMD.Displayed}";
            var labelDetail = "Hover over a bar to see past values";
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        /// <summary>
        /// Sent from the ShowTurnOnOmenRedDot case. The label comes from the resource string
        /// Text_OCAMD_TurnYourOMEN, and the action is StepFollowed.
        /// </summary>
        private void HPA_TutorialTurnYourOMENHighlighted()
        {
            var trackID = System.Guid.NewGuid().ToString();
            var category = $"{AnalyticsCategoryAMD.Tutorial}";
            var action = $"{AnalyticsActionAMD.StepFollowed}";
            var labelDetail = Resources.Text_OCAMD_TurnYourOMEN;
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "Overclocking_AMD");
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, category: category, action: action, label: labelDetail);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={category}, Action={action}");
        }

        #endregion
    }
}

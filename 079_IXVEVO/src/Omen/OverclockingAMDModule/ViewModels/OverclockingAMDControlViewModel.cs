/*
 * Turns UI action packets from the AMD overclocking view into view-model state changes, analytics
 * calls and steps of a tutorial. OnUIEventFired reads the packet's dynamic UpdateContent and,
 * depending on the action, copies visibility items, slider values or the OC button collection into
 * bound properties, often alongside an HPA_ method call. A TutorialState value moves forward only
 * when the user hovers the bar charts, moves the CPU slider and confirms an overclock in a fixed
 * order. Slider and bar chart items are found by their localized resource titles, so items with
 * those titles must exist.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.OverclockingAMDModule.Models;
using IXVEVO.Omen.OverclockingAMDModule.Properties;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Windows;

namespace IXVEVO.Omen.OverclockingAMDModule.ViewModels
{
    public partial class OverclockingAMDControlViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Handles one packet. Because actionData is dynamic, members such as Voltage, Multiplier
        /// or OCButtonCollection are bound at run time, and each assignment to a typed local or
        /// property converts the value at that point, so a member the packet lacks fails only when
        /// that case runs.
        /// </summary>
        void OnUIEventFired(UIActionPacket packet)
        {
            dynamic actionData = packet.UpdateContent;
            // A new GUID is made for every event; only WelcomeClick uses it, to tie the TrackView
            // call and the logger event for the same view together.
            string trafficID = Guid.NewGuid().ToString();

            switch (packet.Action)
            {
                case UserActions.NewComingFeatureTabbed:
                    NewFeatureCommingItem = actionData.NewFeatureCommingItem;
                    break;
                case UserActions.WelcomeClick:
                    RunningState = actionData.RunningState;                    
                    TutorialVisible = actionData.TutorialVisible;
                    // HPA_GetStarted runs for every welcome click, before the branch picks which
                    // view is recorded.
                    HPA_GetStarted();

                    // If the tutorial is visible, the tutorial view is recorded and
                    // HPA_TutorialStart is called; otherwise the dashboard view is recorded.
                    if (TutorialVisible.MenuVisibility)
                    {
                        AnalyticsLocator.AnalyticsService.TrackView(trafficID, AnalyticsViewAMD.overclocking_tutorial.ToString());
                        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trafficID + ", ViewData=" + AnalyticsViewAMD.overclocking_tutorial.ToString());
                        HPA_TutorialStart();
                    }
                    else
                    {
                        AnalyticsLocator.AnalyticsService.TrackView(trafficID, AnalyticsViewAMD.overclocking_dashboard.ToString());
                        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trafficID + ", ViewData=" + AnalyticsViewAMD.overclocking_dashboard.ToString());
                    }
                    break;
                case UserActions.TutorialStartClick:
                    RunningState = actionData.RunningState;
                    TutorialVisible = actionData.TutorialVisible;
                    // Starting the tutorial puts the state machine at its first step, the red dot
                    // on the overclocking history.
                    TutorialState = TutorialState.ShowOverclockinHistoryRedDot;                    

                    // The XMP description item on the memory control is closed whenever the
                    // tutorial starts.
                    if (MemoryControl.XMPDesc.MenuVisibility == true)
                    {
                        MemoryControl.XMPDesc.MenuVisibility = false;
                    }

                    // Selects the first top navigation button; the null-conditional index passes
                    // null instead of throwing when TopNavMenuCollection is null.
                    _amdModel.SetTopNavMenuButton(TopNavMenuCollection?[0], true);

                    HPA_StartTutorial();
                    break;
                case UserActions.TutorialSkipClick:
                    RunningState = actionData.RunningState;
                    TutorialVisible = actionData.TutorialVisible;
                    TutorialState = TutorialState.None;
                    HPA_SkipTutorial();
                    break;
                case UserActions.MouseOverOnBarchart:
                    // Tutorial order: ShowOverclockinHistoryRedDot, then hovering the chart gives
                    // ShowTooltipOnBarchart, MouseInABar on CPU gives ShowTurnOnOmenRedDot, moving
                    // in the slider gives ShowTooltipOnSlider, a CPU slider change gives
                    // ClickSlider, ConfirmOverclockComplete gives Show2ndOverclockinHistoryRedDot,
                    // and a second chart hover gives GreatJob.
                    if (TutorialState == TutorialState.ShowOverclockinHistoryRedDot)
                    {
                        HPA_FollowTutorialHistoryHighlighted();
                        TutorialState = TutorialState.ShowTooltipOnBarchart;
                    }
                    else if (TutorialState == TutorialState.Show2ndOverclockinHistoryRedDot)
                    {
                        HPA_FollowTutorial2ndHistoryHighlighted();
                        TutorialState = TutorialState.GreatJob;
                    }
                                        
                    // Slider info tooltips are hidden on every chart hover, whatever the tutorial
                    // state.
                    HideAllSliderInfoToolTip();
                    break;
                case UserActions.MouseMoveInSlider:
                    if(TutorialState == TutorialState.ShowTurnOnOmenRedDot)
                    {
                        HPA_FollowTutorialTurnYourOMENHighlighted();
                        TutorialState = TutorialState.ShowTooltipOnSlider;
                    }
                    break;
                case UserActions.MouseSelectABar:
                    // Selecting a bar copies its voltage and multiplier into the two sliders only
                    // while IsOCActionNoBlocked is true; otherwise the packet is ignored.
                    if (IsOCActionNoBlocked)
                    {
                        var itemCoreVoltage = GetSliderItem(Resources.Text_OCAMD_CORE_VOLTAGE);
                        var itemCoreMultiplier = GetSliderItem(Resources.Text_OCAMD_CoreMultiplier);

                        itemCoreVoltage.Value = actionData.Voltage;
                        itemCoreMultiplier.Value = actionData.Multiplier;
                    }
                    break;
                case UserActions.SliderValueChanged:
                    UIType uIType = actionData.UIType;

                    // The button collection is replaced before the switch, so it updates for every
                    // UIType, including ones with no case below.
                    OCButtonCollection = actionData.OCButtonCollection;

                    switch (uIType)
                    {
                        case UIType.CPU:
                            // Only the CPU multiplier slider moves the tutorial on; a voltage
                            // slider change just stores the value.
                            if (TutorialState == TutorialState.ShowTooltipOnSlider)
                            {
                                HPA_FollowTutorialBalloonPopupMoveASlider();
                                TutorialState = TutorialState.ClickSlider;
                            }

                            var itemCoreMultiplier = GetSliderItem(Resources.Text_OCAMD_CoreMultiplier);
                            itemCoreMultiplier.Value = actionData.Value;                            
                            break;
                        case UIType.Voltage:
                            var itemCoreVoltage = GetSliderItem(Resources.Text_OCAMD_CORE_VOLTAGE);
                            itemCoreVoltage.Value = actionData.Value;
                            break;
                    }
                    break;
                case UserActions.MouseInABar:
                    UIType uIType2 = actionData.UIType;
                    // Both chart items are looked up before the switch because each case writes to
                    // both of them.
                    var itemCoreVoltageBarChart = GetBarchartItem(Resources.Text_OCAMD_CORE_VOLTAGE);
                    var itemCoreMultiplierBarChart = GetBarchartItem(Resources.Text_OCAMD_CoreMultiplier);

                    switch (uIType2)
                    {
                        case UIType.CPU:
                            if (TutorialState == TutorialState.ShowTooltipOnBarchart)
                            {
                                TutorialState = TutorialState.ShowTurnOnOmenRedDot;
                            }

                            // In the CPU case the hovered index goes to the voltage chart and the
                            // tooltip visibility to the multiplier chart; the Voltage case swaps
                            // the two targets.
                            itemCoreVoltageBarChart.UserMouseInBarIndex = actionData.UserMouseInBarIndex;
                            itemCoreMultiplierBarChart.ToolTipItem.MenuVisibility = actionData.ToolTipVisibility;
                            break;
                        case UIType.Voltage:
                            itemCoreMultiplierBarChart.UserMouseInBarIndex = actionData.UserMouseInBarIndex;
                            itemCoreVoltageBarChart.ToolTipItem.MenuVisibility = actionData.ToolTipVisibility;
                            break;
                    }
                    HideAllSliderInfoToolTip();
                    break;
                // Cancel and Restore Defaults share this path; HPA_RestoreDefaults is called only
                // when the packet reports the restore item as visible.
                case UserActions.RestoreCancelClick:
                case UserActions.OCRestoreDefaultsClick:
                    RestoreVisibile = actionData.RestoreVisibile;
                    if (RestoreVisibile.MenuVisibility == true)
                    {
                        HPA_RestoreDefaults();
                    }
                    break;
                // The braces give this case its own scope so the next case can declare locals with
                // the same names; sections of one switch otherwise share a scope.
                case UserActions.RestoreApplyClick:
                    {
                        SliderMenuItem sliderCoreMultipliterBackup = GetSliderItem(Resources.Text_OCAMD_CoreMultiplier);
                        SliderMenuItem sliderCoreVoltageBackup = GetSliderItem(Resources.Text_OCAMD_CORE_VOLTAGE);

                        sliderCoreMultipliterBackup.Value = actionData.Multiplier;
                        sliderCoreVoltageBackup.Value = actionData.Voltage;
                        OCButtonCollection = actionData.OCButtonCollection;
                        RestoreVisibile = actionData.RestoreVisibile;
                        break;
                    }
                case UserActions.OCDiscardChangesClick:
                    {                        
                        HPA_DiscardChanges();

                        SliderMenuItem sliderCoreMultipliterBackup = GetSliderItem(Resources.Text_OCAMD_CoreMultiplier);
                        SliderMenuItem sliderCoreVoltageBackup = GetSliderItem(Resources.Text_OCAMD_CORE_VOLTAGE);
                        // One variable is pointed first at the multiplier slider and then at the
                        // voltage slider, so each gets its own value from the packet.
                        SliderMenuItem itemCurrent = sliderCoreMultipliterBackup;

                        itemCurrent.Value = actionData.Multiplier;
                        itemCurrent = sliderCoreVoltageBackup;
                        itemCurrent.Value = actionData.Voltage;

                        OCButtonCollection = actionData.OCButtonCollection;
                    }
                    break;
                case UserActions.OCApplyClick:
                    {
                        HPA_Apply();

                        WarningVisible = actionData.WarningVisible;
                        // When the warning is shown, the confirmation popup analytics is sent and
                        // the case ends without overclocking; the overclock then runs from
                        // WarningApplyClick.
                        if (WarningVisible.MenuVisibility == true)
                        {
                            HPA_ConfirmationPopupShow();
                            break;
                        }

                        LastChangeActionType multiplierChangeAction = actionData.MultiplierChangeAction;
                        LastChangeActionType voltageChangeAction = actionData.VoltageChangeAction;
                        int multiplier = actionData.Multiplier;
                        double voltage = actionData.Voltage;
                        // multiplier0 and voltage0 read the same packet fields as multiplier and
                        // voltage, so with Multiplier 40 and Voltage 1.2 HPA_DoOverclock receives
                        // 40, 40 and 1.2, 1.2.
                        int multiplier0 = actionData.Multiplier;
                        double voltage0 = actionData.Voltage;
                        HPA_DoOverclock(multiplierChangeAction, multiplier, multiplier0, voltageChangeAction, voltage, voltage0);
                        break;
                    }
                case UserActions.WarningApplyClick:
                    {
                        HPA_ConfirmationPopupApply();

                        WarningVisible = actionData.WarningVisible;

                        LastChangeActionType multiplierChangeAction = actionData.MultiplierChangeAction;
                        LastChangeActionType voltageChangeAction = actionData.VoltageChangeAction;
                        int multiplier = actionData.Multiplier;
                        double voltage = actionData.Voltage;
                        int multiplier0 = actionData.Multiplier;
                        double voltage0 = actionData.Voltage;

                        HPA_DoOverclock(multiplierChangeAction, multiplier, multiplier0, voltageChangeAction, voltage, voltage0);

                        // The "don't remind me" choice is recorded only after the overclock call,
                        // and only when the packet's NoRemindMeChecked compares equal to true.
                        if (actionData.NoRemindMeChecked == true)
                        {
                            HPA_ConfirmationPopupDontRemindMeAgain();
                        }
                        break;
                    }
                case UserActions.WarningCancelClick:
                    HPA_ConfirmationPopupCancel();
                    WarningVisible = actionData.WarningVisible;
                    // Cancelling the warning clears the "don't remind me" check, so a checked box
                    // is not kept after a cancel.
                    if (NoRemindMeAgainItem.MenuChecked == true)
                    {
                        NoRemindMeAgainItem.MenuChecked = false;
                    }
                    break;
                case UserActions.CompleteTutorialClick:
                    // Finishing the tutorial only sends analytics here; TutorialState is not
                    // changed by this case.
                    HPA_ClickedOnCool();

                    break;
                case UserActions.ConfirmOverclockComplete:
                    // A confirmed overclock moves the tutorial on only from ClickSlider, leading
                    // to the second history red dot.
                    if(TutorialState == TutorialState.ClickSlider)
                    {
                        TutorialState = TutorialState.Show2ndOverclockinHistoryRedDot;
                    }

                    OCButtonCollection = actionData.OCButtonCollection;
                    break;
                case UserActions.SliderInfoButtonClick:
                case UserActions.SliderInfoToolTipCloseButtonClick:
                    // Opening and closing an info tooltip share this path; the incoming item's
                    // MenuVisibility decides whether the click or the close analytics fires, using
                    // that item's MenuName.
                    UIType uiTypeInfoToolTip = actionData.UIType;

                    switch (uiTypeInfoToolTip)
                    {
                        case UIType.CPU:
                            var itemCoreMultiplier = GetSliderItem(Resources.Text_OCAMD_CoreMultiplier);
                            itemCoreMultiplier.InfoToolTipMenuItem = actionData.InfoToolTipMenuItem;
                            if (itemCoreMultiplier.InfoToolTipMenuItem.MenuVisibility)
                            {
                                HPA_ClickToolTip(itemCoreMultiplier.InfoToolTipMenuItem.MenuName);
                            }
                            else
                            {
                                HPA_CloseToolTip(itemCoreMultiplier.InfoToolTipMenuItem.MenuName);
                            }
                            break;
                        case UIType.Voltage:
                            var itemVoltage = GetSliderItem(Resources.Text_OCAMD_CORE_VOLTAGE);
                            itemVoltage.InfoToolTipMenuItem = actionData.InfoToolTipMenuItem;
                            if (itemVoltage.InfoToolTipMenuItem.MenuVisibility)
                            {
                                HPA_ClickToolTip(itemVoltage.InfoToolTipMenuItem.MenuName);
                            }
                            else
                            {
                                HPA_CloseToolTip(itemVoltage.InfoToolTipMenuItem.MenuName);
                            }
                            break;
                    }
                    break;
                // Any other action is ignored.
                default:
                    break;
            }
        }        
    }
}

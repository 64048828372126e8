/*
 * Builds and drives the zone lighting control for a monitor accessory. The constructor wires one
 * shared mode command, loads the zone models and layout widths from a helper, and rebuilds the
 * quick color buttons in a resource panel. Clicking a mode button sends an
 * AccessoryMonitorLightingInfo through that command to ModeTypeCommandCallback. That callback
 * publishes the info on the event aggregator and, while story onboarding is active, also publishes
 * a preview event. PlayPreview walks the zones named in SignalData and starts each model's mode
 * with half-second pauses. Each step records a trace activity and catches its own exceptions, so
 * failures are written to the trace instead of reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using Prism.Commands;
using Prism.Mvvm;

using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Views;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Logger;

using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Properties;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    /// <summary>
    /// LightingControlViewModel
    /// </summary>
    public partial class AccessoryMonitorLightingControlBaseViewModelV2 : AccessoryMonitorBaseViewModel, IOmenWindowEventAware
    {
        /// <summary>
        /// Order matters here. ModeTypeCommand must exist before AddLightingDevices hands it to
        /// each model, and InitPresetColorPath reads the helper and PresetColors that
        /// AddLightingDevices sets. Any exception skips the remaining steps and is only recorded in
        /// the trace, so construction still completes.
        /// </summary>
        public AccessoryMonitorLightingControlBaseViewModelV2()
        {
            var initModeTraceMetaData = new OmenTraceMetadata(LightingCoreConstant.LightingControlNamespace, "Construction", new OmenLogMetadata());
            var eventMessage = "null viewmodel";
            var result = true;
            var traceActivity = OmenTraceActivity.CreateActivity(releaseTraceAtDispose: true);

            try
            {
                traceActivity.Name = initModeTraceMetaData.RequestType;

                // Registers this instance for the navigation callbacks below, such as
                // OmenNavigation_ToView.
                OmenWindowEventAwareHelper.AddOmenWindowEventAware(this);
                ModeTypeCommand = new DelegateCommand<AccessoryMonitorLightingInfo>(ModeTypeCommandCallback);
                AddLightingDevices();

                // AddLightingDevices already assigns the command to each model, so this pass
                // repeats it. The null check covers the case where AddLightingDevices threw before
                // it created the collection.
                if (LightingModels != null)
                {
                    foreach (AccessoryMonitorLightingModel model in LightingModels)
                    {
                        model.ModeTypeCommand = ModeTypeCommand;
                    }
                }
                // Prism invokes the handler on a background thread, not the UI thread.
                if (EventAggregator != null)
                    EventAggregator.GetEvent<DisablePowerSaverSettingEvent.Event>().
                        Subscribe(PublishDisablePowerSaverSettingHandler, ThreadOption.BackgroundThread);

                InitPresetColorPath();
            }
            catch (Exception e)
            {
                result = false;
                eventMessage = e.Message;
            }
            finally
            {
                traceActivity.StopActivity(initModeTraceMetaData, eventMessage, result);
            }
        }

        
        /// <summary>
        /// Property initializers run before any constructor body, so this collection exists when
        /// AddLightingDevices passes it to each model. All models share this one instance.
        /// </summary>
        public override ObservableCollection<string> LightingModeAnalyticModeNames { get; set; } = new ObservableCollection<string>
                       {
                           LightingCoreConstant.LightingModeTypeAnalyticOff,
                           LightingCoreConstant.LightingModeTypeAnalyticStatic,
                           LightingCoreConstant.LightingModeTypeAnalyticAudio,
                           LightingCoreConstant.LightingModeTypeAnalyticAnimation,
                           LightingCoreConstant.LightingModeTypeAnalyticSpectrum,
                           LightingCoreConstant.LightingModeTypeAnalyticDomino,
                           LightingCoreConstant.LightingModeTypeAnalyticGame
                       };

        /// <summary>
        /// Creates a new ZoneLightingHelper with LightingType S7002 and replaces LightingModels
        /// with one model per helper monitor model. It then copies the layout sizes, grid
        /// properties, preset colors and spectrum set from the helper. InitPresetColorPath depends
        /// on this running first.
        /// </summary>
        private void AddLightingDevices()
        {
            OmenTraceMetadata addLightingDevicesTraceMetaData = new OmenTraceMetadata(LightingCoreConstant.LightingControlNamespace, "AddLightingDevices", new OmenLogMetadata());
            string eventMessage = "null viewmodel";
            bool result = true;
            OmenTraceActivity traceActivity = OmenTraceActivity.CreateActivity(releaseTraceAtDispose: true);
            try
            {
                traceActivity.Name = addLightingDevicesTraceMetaData.RequestType;
                ZoneLightingHelper = new ZoneLightingHelper() { LightingType = "S7002" };
                LightingModels?.Clear();

                int firstChildWidth = 0;
                int secondChildWidth = 0;

                // Sums the configured width of each column. Columns 0 to 3 go to the first group
                // and all later columns to the second. With 7 monitor models the loop reads col_0
                // to col_9, so 4 widths go to FirstChildWidth and 6 to SecondChildWidth.
                for (int i = 0; i < ZoneLightingHelper.MonitorModels.Count() + 3; i++)
                {
                    if (i < 4)
                    {
                        firstChildWidth += Convert.ToInt32(ZoneLightingHelper.ResourceDictionary[$"col_{i}_panel_width"]);
                    }
                    else
                    {
                        secondChildWidth += Convert.ToInt32(ZoneLightingHelper.ResourceDictionary[$"col_{i}_panel_width"]);
                    }
                }
                // Both counts are fixed values and are not taken from the loop above.
                FirstChildCount = 4;
                FirstChildWidth = firstChildWidth;

                SecondChildCount = 6;
                SecondChildWidth = secondChildWidth;

                // Falls back to 7 when the helper reports no total count.
                Count = (int)(ZoneLightingHelper?.LightingPanlesTotalCount ?? 7);
                Width = ZoneLightingHelper.PanlesTotalWidth;
                OffsetMonitorModel = ZoneLightingHelper.OffsetMonitorModel;

                // Create a new model without GridProperties here
                LightingModels = new ObservableCollection<AccessoryMonitorLightingModel>
            (ZoneLightingHelper.MonitorModels.Select(monitorModel =>
            {
                // Each model wraps one helper monitor model and receives the shared analytic mode
                // name list.
                var accessoryMonitorLightingModel = new AccessoryMonitorLightingModel(monitorModel)
                {
                    ActiveLightingModeAnalyticNames = LightingModeAnalyticModeNames
                };
                return accessoryMonitorLightingModel;
            }));

                // Assign consolidated GridProperties to the ViewModel after creating the collection
                GridProperties = ZoneLightingHelper?.LightingGridProperties;
                // During construction ModeTypeCommand is already set at this point, so every new
                // model gets the live command.
                foreach (AccessoryMonitorLightingModel model in LightingModels)
                {
                    model.ModeTypeCommand = ModeTypeCommand;
                }
                
                // LC5H
                PresetColors = ZoneLightingHelper.CssPresetColorMap;

                // LC5HV1
                SpectrumSet = ZoneLightingHelper.SpectrumSet;
            }
            catch (Exception e)
            {
                result = false;
                eventMessage = e.Message;
            }
            finally
            {
                traceActivity.StopActivity(addLightingDevicesTraceMetaData, eventMessage, result);
            }
        }

        #region IOmenWindowEventAware/BeforeToNavigateEventCom
        /// <summary>
        /// Runs on each navigation. When the target view is not the lighting control, every model
        /// is told to leave lighting control. eventMessage still holds its initial text at this
        /// test, so that part of the condition passes.
        /// </summary>
        public void OmenNavigation_ToView(string fromViewName, string toViewName, bool isCanceled, string message)
        {
            OmenTraceMetadata traceMetadata = new OmenTraceMetadata(LightingCoreConstant.LightingControlNamespace, "OmenNavigation_ToView", new OmenLogMetadata());
            string eventMessage = "null viewmodel";
            bool result = true;
            OmenTraceActivity traceActivity = OmenTraceActivity.CreateActivity(releaseTraceAtDispose: true);
            try
            {
                traceActivity.Name = traceMetadata.RequestType;
                if (toViewName != LightingConstants.LightingControlName
                        && LightingModels != null
                        && LightingModels.Count > 0
                        && eventMessage == "null viewmodel")
                {
                    foreach (var accessoryMonitorLightingModel in LightingModels)
                    {
                        accessoryMonitorLightingModel.LeaveLightingControl();
                    }
                }
                // Refreshed on every navigation, including navigation to this view. Without
                // SignalData the tab is hidden and zone reset is turned on.
                ShowRationTab = SignalData?.ShowRationTab ?? false;
                ResetZone = SignalData?.ResetZone ?? true;
            }
            catch (Exception e)
            {
                result = false;
                eventMessage = e.Message;
            }
            finally
            {
                traceActivity.StopActivity(traceMetadata, eventMessage, result);
            }
        }

        /// <summary>
        /// The badge, dropdown and panel navigation callbacks take no action in this view model.
        /// </summary>
        public void OmenNavigation_ToBadge(string fromViewName, string toViewName, bool isCanceled, string message)
        {
        }

        public void OmenNavigation_ToDropdown(string fromViewName, string toViewName, bool isCanceled, string message)
        {
        }

        public void OmenNavigation_ToPanel(string fromViewName, string toViewName, bool isCanceled, string message)
        {
        }
        #endregion

        /// <summary>
        /// Replaces every button in the quick color panel with a new LightingRadioButton. Each new
        /// button sends a Color mode command carrying the hex of one preset color. Errors inside
        /// the panel are logged, while an error reaching the resource, such as a null helper, is
        /// recorded as a trace failure.
        /// </summary>
        private void InitPresetColorPath()
        {
            OmenTraceMetadata traceMetadata = new OmenTraceMetadata(LightingCoreConstant.LightingControlNamespace, "ColorButton", new OmenLogMetadata());
            string eventMessage = "null viewmodel";
            bool result = true;
            OmenTraceActivity traceActivity = OmenTraceActivity.CreateActivity(releaseTraceAtDispose: true);
            try
            {
                traceActivity.Name = traceMetadata.RequestType;

                // If the resource is missing or is not a UserControl, the panel is left unchanged.
                var colorUserControl = ZoneLightingHelper.ResourceDictionary["panel_quickColor_menu_path"] as UserControl;
                if (colorUserControl != null)
                {
                    try
                    {
                        var colorButtonsStackPanel = colorUserControl.FindName("ColorButtonsStackPanel") as StackPanel;
                        if (colorButtonsStackPanel != null)
                        {
                            var tabIndex = colorButtonsStackPanel.Children.Count;
                            // Walks from the last child to the first, removing child i and
                            // appending the button for PresetColors[i] at the end. With three
                            // children this gives [btn2, btn1, btn0], so the panel ends up in
                            // reverse PresetColors order.
                            for (int i = tabIndex - 1; i >= 0; i--)
                            {
                                var originalBtn = colorButtonsStackPanel.Children[i] as LightingRadioButton;
                                colorButtonsStackPanel.Children.Remove(originalBtn);
                                // PresetColors needs at least as many entries as the panel had
                                // children, and each entry must be a SolidColorBrush. Otherwise
                                // the inner catch logs the error and the rebuild stops partway.
                                var dataRowView = PresetColors[i];
                                var color = ((SolidColorBrush)dataRowView).Color;

                                // Color.ToString gives #AARRGGBB, and removing two characters at
                                // index 1 drops the alpha, so #FF102030 becomes #102030.
                                var colorHex = color.ToString()
                                    .Remove(1, 2);
                                var btn = new LightingRadioButton()
                                {
                                    Style = ZoneLightingHelper.ResourceDictionary["PresetColorColorRadioButtonStyle10px"] as Style,
                                    ColorBrush = new SolidColorBrush(color),
                                    AttachedBgBrush = dataRowView,
                                    Command = ModeTypeCommand,
                                    TabIndex = 0,
                                    CommandParameter =
                                        new AccessoryMonitorLightingInfo
                                        {
                                            Mode = LightingMode.Color,
                                            Data = colorHex,
                                            Broadcaster = Broadcaster.LightingControl
                                        }
                                };
                                // The suffix is the child count taken before the loop, so with
                                // three children each button's id ends in 3.
                                AutomationProperties.SetAutomationId(btn, "QuickSelect" + tabIndex);
                                colorButtonsStackPanel.Children.Add(btn);
                            }
                            // Forces a layout pass so the new buttons are measured and arranged
                            // immediately.
                            colorUserControl.UpdateLayout();
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error($"Init preset color usercontrol fail. {ex.Message}");
                    }

                }
            }
            catch (Exception e)
            {
                result = false;
                eventMessage = e.Message;
            }
            finally
            {
                traceActivity.StopActivity(traceMetadata, eventMessage, result);
            }
        }

        /// <summary>
        /// Handles every mode button press. During story onboarding, any mode other than Off first
        /// publishes a preview event with the analytics fields for that mode. Every press then
        /// forwards the raw parameter and updates the lighting status. A null SignalData or
        /// parameter throws before anything is published, and the exception is only traced.
        /// </summary>
        protected void ModeTypeCommandCallback(AccessoryMonitorLightingInfo parameter)
        {
            var traceMetaData = new OmenTraceMetadata(LightingCoreConstant.LightingControlNamespace, "ModeTypeCommand", new OmenLogMetadata());
            var eventMessage = "null viewmodel";
            var result = true;
            var traceActivity = OmenTraceActivity.CreateActivity(releaseTraceAtDispose: true);
            try
            {
                traceActivity.Name = traceMetaData.RequestType;

                if (SignalData.z_StoryOnBoarding && parameter.Mode != LightingMode.Off)
                {
                    _logger.Debug($"LightingControlBase ModeTypeCommandCallback, storyOnBoarding is true, will publish event OnOffElementIsAnimationEvent to OmenStoryOnboarding.");
                    var eventArgs = new PreviewModeEventArgs
                    {
                        ModeType = parameter.Mode.ToString(),
                        ViewName = SignalData.OmenWindowCurrentView
                    };
                    // The preview counts as an animation exactly when the second stance is being
                    // displayed.
                    eventArgs.IsAnimation = SignalData.z_TimingData.DisplaySecondStance;
                    eventArgs.ZoneNames = new[] { LightingConstants.AllZonesLabel };
                    // Outside the second stance, every mode except Color previews with the Shuffle
                    // effect.
                    if (!SignalData.z_TimingData.DisplaySecondStance &&
                        parameter.Mode != LightingMode.Color)
                    {
                        eventArgs.AnimationEffect = "Shuffle";
                    }
                    // Audio, spectrum and game modes get play/pause preview controls.
                    if (parameter.Mode == LightingMode.CricketConnect ||
                        parameter.Mode == LightingMode.FireMusic ||
                        parameter.Mode == LightingMode.Spectrum ||
                        parameter.Mode == LightingMode.Rhythm ||
                        parameter.Mode == LightingMode.Gaming
                        )
                    {
                        eventArgs.PreviewEffectType = PreviewEffectType.PlayPause;
                    }

                    // Sending a preview turns off the base teach-me customization; ordinary
                    // presses turn it back on.
                    NeedBaseTeachMeCustomization = false;
                    switch (parameter.Mode)
                    {
                        case LightingMode.CricketConnect:
                            eventArgs.ModeTypeAnalyticName = LightingCoreConstant.LightingModeTypeAnalyticAudio;
                            break;
                        case LightingMode.Rhythm:
                            eventArgs.ModeTypeAnalyticName = LightingCoreConstant.LightingModeTypeAnalyticAudio;
                            break;
                        case LightingMode.Spectrum:
                            eventArgs.ModeTypeAnalyticName = LightingCoreConstant.LightingModeTypeAnalyticSpectrum;

                            // LC5HV1 Spectrum
                            var getDefaultSpectrumItem = SpectrumSet.Where(item => item.AnalyticsName == LightingConstants.Spectrum).FirstOrDefault();

                            // Both analytics fields are filled only when SpectrumSet contains an
                            // item whose AnalyticsName equals LightingConstants.Spectrum. A null
                            // SpectrumSet would have thrown on the line above.
                            if (getDefaultSpectrumItem != null)
                            {
                                eventArgs.AnalyticsParameter = getDefaultSpectrumItem.AnalyticsName;
                                eventArgs.AnalyticsParameterName = getDefaultSpectrumItem.AnalyticsName;
                            }
                            // Lighting V3 builds a spectrum model from SignalData with a fixed
                            // marquee id and name, while the older path copies the spectrum id and
                            // name directly.
                            if (SignalData.IsLightingV3)
                            {
                                eventArgs.SpectrumData = new LightingSpectrumModel()
                                {
                                    ColorScheme = SignalData.z_spectrumModel?.ColorScheme,
                                    Theme = SignalData.z_spectrumModel?.Theme,
                                    BrightnessLevel = SignalData.BrightnessLevel,
                                    MarqueeSpectrumId = "84",
                                    MarqueeSpectrumName = "Lightning Strike",
                                };
                            }
                            else
                            {
                                eventArgs.SpectrumId = SignalData.z_SpectrumId;
                                eventArgs.SpectrumName = SignalData.z_SpectrumName;
                            }
                            // V3 takes brightness from SignalData; older lighting takes it from
                            // the pressed button's parameter.
                            if (SignalData.IsLightingV3)
                            {
                                eventArgs.Brightness = SignalData.BrightnessLevel;
                            }
                            else
                            {
                                eventArgs.Brightness = parameter.BrighrtnessLevel;
                            }
                            break;
                        case LightingMode.FireMusic:
                            eventArgs.ModeTypeAnalyticName = LightingCoreConstant.LightingModeTypeAnalyticSpectrum;
                            break;
                        case LightingMode.Color:
                            eventArgs.ModeTypeAnalyticName = LightingCoreConstant.LightingModeTypeAnalyticStatic;
                            eventArgs.AnalyticsParameter = "Color";
                            eventArgs.AnalyticsParameterName = "Color";
                            break;
                        case LightingMode.Gaming:
                            eventArgs.ModeTypeAnalyticName = LightingCoreConstant.LightingModeTypeAnalyticGame;
                            break;
                        case LightingMode.Off:
                            eventArgs.ModeTypeAnalyticName = LightingCoreConstant.LightingModeTypeAnalyticOff;
                            break;
                        case LightingMode.Animation:
                            eventArgs.ModeTypeAnalyticName = LightingCoreConstant.LightingModeTypeAnalyticAnimation;
                            // If Data is not an AnimationInfo, all three analytics fields stay
                            // null.
                            var data = parameter.Data as AnimationInfo;
                            eventArgs.AnalyticsParameter = data?.Effect.ToString();
                            eventArgs.AnalyticsParameterName = data?.Effect.ToString();
                            eventArgs.AnalyticsRelativeTime = data?.Speed.ToString();
                            break;
                        case LightingMode.Domino:
                            eventArgs.ModeTypeAnalyticName = LightingCoreConstant.LightingModeTypeAnalyticDomino;
                            // If Data is not a RatioInfo, both ratio fields stay null.
                            var ratioInfo = parameter.Data as RatioInfo;
                            eventArgs.AnalyticsParameter = ratioInfo?.Ratio.ToString();
                            eventArgs.AnalyticsParameterName = ratioInfo?.Ratio.ToString();
                            break;
                    }
                    EventAggregator?.GetEvent<OnboardingEvents.OnboardingLightingPreviewModeEvent>().Publish(eventArgs);
                }
                else
                {
                    NeedBaseTeachMeCustomization = true;
                }

                // Runs for every press, with or without onboarding. The communicator gets the
                // parameter first, followed by onboarding, status update and the completion event,
                // in that order.
                EventAggregator?.GetEvent<AccessoryLightingCommunicator>().
                    Publish(parameter);

                TriggerLightingOnboarding(parameter.Mode);
                // Pending zone clicks are discarded before the status is updated for the new mode.
                ZoneLclicks.Clear();
                UpdateLightingStatus(parameter.Mode);

                // EventAggregator is dereferenced here without a null check. If it is null, the
                // exception is caught below after the earlier steps have already run.
                EventAggregator.GetEvent<LightingControlLoadLightingCompleteEvent.Event>().Publish(parameter.Mode);
            }
            catch (Exception e)
            {
                result = false;
                eventMessage = e.Message;
            }
            finally
            {
                traceActivity.StopActivity(traceMetaData, eventMessage, result);
            }
        }

        /// <summary>
        /// Brings the target model's per-mode layout data in line with data, then refreshes the
        /// target's checked state for parameter.ZoneName. Every key handled must already exist in
        /// target.LightingLayoutData, or a KeyNotFoundException escapes, because this method has no
        /// catch.
        /// </summary>
        private void SetZoneItemsChecked(AccessoryMonitorLightingInfo parameter,
              Dictionary<LightingMode, AccessoryMonitorLightingInfo> data, AccessoryMonitorLightingModel target)
        {
            // V3 calls CopyValues between each entry of data and the target's entry for every mode
            // except parameter.Mode. The selected mode's entry is left as it is.
            if (SignalData.IsLightingV3)
            {
                foreach (var item in data)
                {
                    if (item.Key != parameter.Mode)
                    {
                        item.Value.CopyValues(target.LightingLayoutData[item.Key]);
                    }
                }
                target.UpdateCheckedState(parameter.ZoneName);
            }
            else
            {
                // An empty target adopts the data dictionary itself, so both names then refer to
                // the same dictionary.
                if (target.LightingLayoutData.Count == 0)
                {
                    target.LightingLayoutData = data;
                    target.UpdateCheckedState(parameter.ZoneName);
                }
                else
                {
                    foreach (KeyValuePair<LightingMode, AccessoryMonitorLightingInfo> keyValue in data)
                    {
                        if (keyValue.Key != parameter.Mode)
                        {
                            keyValue.Value.CopyValues(
                            target.LightingLayoutData[keyValue.Key]);
                        }
                    }
                    // The selected mode is the only key handled with parameter instead of with
                    // data's entry.
                    target.LightingLayoutData[parameter.Mode].CopyValues(parameter);
                    target.UpdateCheckedState(parameter.ZoneName);
                }
            }
         }
        /// <summary>
        /// ModeTypeCommandCallback sets this to false when it publishes an onboarding preview and
        /// to true otherwise. The setter raises no change notification.
        /// </summary>
        private bool _needBaseTeachMeCustomization = true;
        public bool NeedBaseTeachMeCustomization
        {
            get => _needBaseTeachMeCustomization;
            set
            {
                _needBaseTeachMeCustomization = value;
            }
        }

        /// <summary>
        /// Plays the onboarding preview on the models whose zone is listed in
        /// SignalData.z_LightingZones. It blocks the calling thread with Thread.Sleep: 500 ms up
        /// front plus 500 ms per matched model, so three zones take about two seconds.
        /// </summary>
        public void PlayPreview()
        {
            OmenTraceMetadata initModeTraceMetaData = new OmenTraceMetadata(LightingCoreConstant.LightingControlNamespace, "PlayPreview", new OmenLogMetadata());
            string eventMessage = "null viewmodel";
            bool result = true;
            OmenTraceActivity traceActivity = OmenTraceActivity.CreateActivity(releaseTraceAtDispose: true);
            try
            {
                traceActivity.Name = initModeTraceMetaData.RequestType;
                bool hasValue = SignalData.z_LightingZones != null;
                if (hasValue)
                {
                    LightingZone[] lightingZones = SignalData.z_LightingZones.Value;
                    // Keeps the order of LightingModels, not the order of the zone list.
                    AccessoryMonitorLightingModel[] monitorModels = LightingModels.ToList().Where((item) =>
                    {
                        return lightingZones.Contains(item.Zone);
                    }).ToArray();
                    // zoneData
                    bool hasValue2 = SignalData.zoneData != null;
                    if (hasValue2)
                    {
                        // Marks the first matched zone with status 1. This needs at least one
                        // matched model and a status entry for that zone; otherwise the exception
                        // ends the preview and is traced.
                        SignalData.zoneData.Value.z_ZoneStatus.Where(item => item.ZoneId == (int)monitorModels[0].Zone).FirstOrDefault().status = 1;
                    }
                    Thread.Sleep(500);
                    for (int i = 0; i < monitorModels.Length; i++)
                    {
                        AccessoryMonitorLightingModel model = monitorModels[i];
                        // Any mode not listed, as well as Off, turns the model off with an empty
                        // info.
                        switch (SignalData.z_LightingMode)
                        {
                            case LightingMode.Off:
                            default:
                                model.SetModeTask(LightingMode.Off, new AccessoryMonitorLightingInfo());
                                break;
                            case LightingMode.Color:
                                model.SetModeTask(LightingMode.Color, SignalData.z_TimingData.LightingColor);
                                break;
                            case LightingMode.Domino:
                                model.SetModeTask(LightingMode.Domino, SignalData.z_TimingData.LightingRatio);
                                break;
                            case LightingMode.Rhythm:
                                model.SetModeTask(LightingMode.Rhythm, SignalData.z_TimingData.LightingAudio);
                                break;
                            case LightingMode.Spectrum:
                                model.SetModeTask(LightingMode.Spectrum, SignalData.z_TimingData.LightingSpectrum);
                                break;
                            case LightingMode.FireMusic:
                                model.SetModeTask(LightingMode.FireMusic, SignalData.z_TimingData.LightingFireMusic);
                                break;
                            case LightingMode.Gaming:
                                model.SetModeTask(LightingMode.Gaming, SignalData.z_TimingData.LightingGaming);
                                break;
                            case LightingMode.CricketConnect:
                                model.SetModeTask(LightingMode.CricketConnect, SignalData.z_TimingData.LightingCricket);
                                break;
                            case LightingMode.Animation:
                                model.SetModeTask(LightingMode.Animation, SignalData.z_TimingData.LightingAnimation);
                                break;
                        }
                        // zoneData
                        if (hasValue2)
                        {
                            // Each pass marks the current zone and all later ones with status 6.
                            // Once i reaches one of the last two indices, those models get their
                            // preview play disabled and shown as paused. With three models: i = 0
                            // changes nothing, i = 1 pauses models 1 and 2, and i = 2 pauses model
                            // 2 again.
                            int num = i;
                            for (int j = num; j < monitorModels.Length; j++)
                            {
                                SignalData.zoneData.Value.z_ZoneStatus.Where(item => item.ZoneId == (int)monitorModels[j].Zone).FirstOrDefault().status = 6;
                                if (i + 2 >= monitorModels.Length || i + 1 >= monitorModels.Length)
                                {
                                    AccessoryMonitorLightingModel preItem = monitorModels[j];
                                    preItem.PreviewPlayIsPlay = false;
                                    preItem.PreviewPlayIsEnabled = false;
                                    preItem.PreviewPlayIsPause = true;
                                }
                            }
                        }
                        Thread.Sleep(500);
                        if (SignalData.z_TimingData.DisplaySecondStance)
                        {
                            if (i == 0)
                            {
                                // The first model restarts through the token-only overload, using
                                // the static ModeCommandTokenSource token. Later models reset
                                // their boot animation and replay LightingAnimation with their own
                                // cancellation token.
                                model.SetModeTask(AccessoryMonitorLightingModel.ModeCommandTokenSource.Token);
                            }
                            else
                            {
                                model.MonitorAnimator.InitBootAnimation();
                                model.SetModeTask(LightingMode.Animation, SignalData.z_TimingData.LightingAnimation,
                                    model.ModeTaskCancellationToken);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                result = false;
                eventMessage = e.Message;
            }
            finally
            {
                traceActivity.StopActivity(initModeTraceMetaData, eventMessage, result);
            }
        }

        #region CSS
        /// <summary>
        /// Summed column widths for the first four columns and the remaining columns, set by
        /// AddLightingDevices.
        /// </summary>
        public int FirstChildWidth { get; set; }

        public int SecondChildWidth { get; set; }
        #endregion
    }
}

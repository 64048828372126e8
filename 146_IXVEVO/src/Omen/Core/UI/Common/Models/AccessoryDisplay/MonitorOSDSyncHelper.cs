/*
 * Copies a physical monitor's current on-screen settings into a stored profile. Each
 * SavePhysical*Data method first checks that the target profile key exists. It then loads the
 * stored object, overwrites only the fields for which a MonitorVCPConfiguration read returned a
 * non-null value, and writes the object back, so anything the monitor did not report keeps its
 * stored value. Private checks keyed on DisplayProductEnum decide which reads run for which model,
 * and some of them also pick an older read path. The virtual wrappers route the storage and
 * several monitor reads, so a subclass can replace them. The last three methods save and restore
 * the current profile ID and login status in the global store.
 */
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using System;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;
using LightingMode = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.LightingMode;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay
{
    /// <summary>
    /// Has no fields. Every method works only from its arguments and the static storage and VCP
    /// helpers, so one instance can serve any monitor handle and profile.
    /// </summary>
    public class MonitorOSDSyncHelper
    {
        /// <summary>
        /// Reads the picture mode and enhance level for every model, and for F27_q also reads
        /// brightness and RGB gains into the per-mode table. Nothing is written when the profile
        /// lacks the Picture/PictureMode key. Mode and enhance level are saved independently, so a
        /// failed read of one still lets the other be stored.
        /// </summary>
        public void SavePhysicalPictureData(IntPtr handle, DisplayProductEnum display, string rootName, string profileID)
        {
            if (!CheckProfileKeyExist(profileID, "Picture", "PictureMode", rootName))
            {
                return;
            }

            // The picture code comes from the model's defaults, and OldPictureModeVer sends F22_4K
            // and P27 down the older read path.
            var pictureModeData = MonitorVCPConfiguration.GetPictureData(AccessoryMonitorDefaultConfigHelper.GetPictureCode(display), handle, OldPictureModeVer(display));
            
            if (pictureModeData != null)
            {
                MonitorStorageHelper.SetValueByProfileId("Picture", "PictureMode", pictureModeData, rootName, profileID);
            }
            // OldHPEnhenceVer selects the older enhance-level read for the same two models, F22_4K
            // and P27.
            var hpEnhenceData = MonitorVCPConfiguration.GetHPEnhanceLevelData(handle, OldHPEnhenceVer(display));
            if (hpEnhenceData != null)
            {
                MonitorStorageHelper.SetValueByProfileId("Picture", "EnhanceLevel", hpEnhenceData, rootName, profileID);
            }

            // Save PictureSettings data if the model is F27-q
            if (display == DisplayProductEnum.F27_q)
            {
                // Check Profile key exist
                if (!CheckProfileKeyExist(profileID, "Picture", "PictureSettings", rootName))
                {
                    // Returning here keeps the PictureMode and EnhanceLevel values already saved
                    // above; only the per-mode table is skipped.
                    return;
                }

                // Check the picture mode 
                if (pictureModeData == null || pictureModeData == PictureModes.DBCHDR || pictureModeData == PictureModes.SDRDBCHDR || pictureModeData == PictureModes.ExternalHDR)
                {
                    // This return is reached when no mode was read or the mode is DBCHDR,
                    // SDRDBCHDR or ExternalHDR; the stored per-mode table is then left unchanged.
                    return;
                }

                // The whole per-mode table is loaded, but only the entry keyed by the current
                // picture mode is changed. The table is then written back, so other modes keep
                // their stored values. Example: the monitor is in mode M and reports brightness
                // 60, so table[M].Brightness becomes 60.
                var pictureDataInfo = GetProfileValueById<Dictionary<PictureModes, PictureDataInfo>>(profileID, "Picture", "PictureSettings", rootName, null);

                // For F27_q, brightness is stored per picture mode here, because
                // SavePhysicalSettingsData skips its brightness read for that model.
                var brightnessData = MonitorVCPConfiguration.GetBrightness(handle);
                if (brightnessData!=null)
                {
                    pictureDataInfo[pictureModeData.Value].Brightness = (int)brightnessData;
                }

                // Each gain channel is updated on its own, and a null read leaves that channel's
                // stored value in the entry.
                var gainRData = MonitorVCPConfiguration.GetGainR(handle);
                if (gainRData != null)
                {
                    pictureDataInfo[pictureModeData.Value].GainR = (int)gainRData;
                }

                var gainGData = MonitorVCPConfiguration.GetGainG(handle);
                if (gainGData != null)
                {
                    pictureDataInfo[pictureModeData.Value].GainG = (int)gainGData;
                }

                var gainBData = MonitorVCPConfiguration.GetGainB(handle);
                if (gainBData != null)
                {
                    pictureDataInfo[pictureModeData.Value].GainB = (int)gainBData;
                }

                // The table is saved even when all four reads returned null; in that case it is
                // written back as it was loaded.
                MonitorStorageHelper.SetValueByProfileId("Picture", "PictureSettings", pictureDataInfo, rootName, profileID);

                
            }
        }

        /// <summary>
        /// Save the settings data of loading from monitor
        /// To store the setting data into corresponding powergear Profile ID
        /// </summary>
        public void SavePhysicalSettingsData(IntPtr handle, DisplayProductEnum display, string rootName, string profileID)
        {
            // Check Profile key exist
            if (!CheckProfileKeyExist(profileID, "Settings", "DisplayInfo", rootName))
            {
                // The settings object is only loaded and saved when the Settings/DisplayInfo key
                // exists for the profile.
                return;
            }

            // This stored object is the base, and every field below is overwritten only on a
            // successful read.
            var displayInfo = GetProfileValueById<SettingDataInfo>(profileID, "Settings", "DisplayInfo", rootName, null);


            // F27_q is excluded because its brightness is kept per picture mode by
            // SavePhysicalPictureData.
            if (display != DisplayProductEnum.F27_q)
            {
                // Brightness
                var brightnessData = MonitorVCPConfiguration.GetBrightness(handle);
                if (brightnessData != null)
                {
                    displayInfo.DisplayBrightness = (int)brightnessData;
                }
            }

            // Contrast
            if (ContrastSupportCheck(display))
            {               
                // ContrastSupportCheck turns this off for F22_4K, Z22, P27 and F27_q; all other
                // models read contrast.
                var contrastData = MonitorVCPConfiguration.GetContrast(handle);
                if (contrastData != null)
                {
                    displayInfo.DisplayContrast = (int)contrastData;
                }
            }

            // Shadowboosting
            if (ShadowVisionSupportCheck(display))
            {
                // Only X27, P27_1, X25 and F27_q pass this check. The raw value is cast to
                // OnOffSwitch and stored as ShadowBoostingStatus.
                var shadowData = MonitorVCPConfiguration.GetShadowVision(handle);
                if (shadowData != null)
                {
                    displayInfo.ShadowBoostingStatus = (OnOffSwitch)shadowData;
                }
            }

            // EdgePrecision
            if (EdgePrecisionSupportCheck(display))
            {
                // The same four models as shadow vision; the value is stored as
                // EdgeEnhancementStatus.
                var edgeData = MonitorVCPConfiguration.GetEdgePrecision(handle);
                if (edgeData != null)
                {
                    displayInfo.EdgeEnhancementStatus = (OnOffSwitch)edgeData;
                }
            }

            // ResponseTime (except F27-q)
            if (ResponseTimeSupportCheck(display))
            {
                // False is passed as the old-version flag for every model here, unlike
                // SavePhysicalDisplayData, which passes OldResponseTimeVer.
                var responseTimeData = MonitorVCPConfiguration.GetResponseTime(handle, false);
                if (responseTimeData != null)
                {
                    displayInfo.ResponseTime = (ResponseTime)responseTimeData;
                }
            }

            // MPRT (except F27-q)
            if (MPRTSupportCheck(display))
            {
                // Every model except F27_q reads MPRT; the raw value is cast to MPRTLevel.
                var mprtData = MonitorVCPConfiguration.GetMPRT(handle);
                if (mprtData != null)
                {
                   displayInfo.MPRTValue = (MPRTLevel)mprtData;
                }
            }
            
            // Input renaming is read only for F27_q. Each of the four inputs is read and stored on
            // its own.
            if (RenameInputsSupportCheck(display))
            {
                // USBC Type
                var usbcVideoTypeData = MonitorVCPConfiguration.GetRenameInputType(InputSourceTypes.USBC, handle);
                if (usbcVideoTypeData != null)
                {
                    // A value equal to the input's own alternate-mode member is stored as None,
                    // and any other value is cast directly. Example: a USBC read returning the
                    // number of USBCAlternateMode gives USBCVideoType = None.
                    displayInfo.USBCVideoType = ((int)usbcVideoTypeData==(int)RenameInputTypes.USBCAlternateMode)? RenameInputTypes.None : (RenameInputTypes)usbcVideoTypeData;
                }
                // DisplayPort Type
                var displayPortTypeData = MonitorVCPConfiguration.GetRenameInputType(InputSourceTypes.DisplayPort, handle);
                if (displayPortTypeData != null)
                {
                    displayInfo.DisplayPortType = ((int)displayPortTypeData == (int)RenameInputTypes.DisplayPortAlternateMode)? RenameInputTypes.None : (RenameInputTypes)displayPortTypeData;
                }
                // HDMI1 Type
                var hdmi1TypeData = MonitorVCPConfiguration.GetRenameInputType(InputSourceTypes.HDMI1, handle);
                if (hdmi1TypeData != null)
                {
                    displayInfo.HDMI1Type = ((int)hdmi1TypeData == (int)RenameInputTypes.HDMI1AlternateMode)? RenameInputTypes.None : (RenameInputTypes)hdmi1TypeData;
                }
                // HDMI2 Type
                var hdmi2TypeData = MonitorVCPConfiguration.GetRenameInputType(InputSourceTypes.HDMI2, handle);
                if (hdmi2TypeData != null)
                {
                    displayInfo.HDMI2Type = ((int)hdmi2TypeData == (int)RenameInputTypes.HDMI2AlternateMode)? RenameInputTypes.None : (RenameInputTypes)hdmi2TypeData;
                }
            }

            // The object is written back even if no read succeeded, which stores the loaded values
            // unchanged.
            MonitorStorageHelper.SetValueByProfileId("Settings", "DisplayInfo", displayInfo, rootName, profileID);
        }

        /// <summary>
        /// Save the overlay data of loading from monitor
        /// To store the overlay data into corresponding powergear Profile ID
        /// </summary>
        public void SavePhysicalOverlayData(IntPtr handle, DisplayProductEnum display, string rootName, string profileID)
        {
            // Check Profile key exist
            if (!CheckProfileKeyExist(profileID, "Overlay", "DisplayInfo", rootName))
            {
                // Without the Overlay/DisplayInfo key in the profile, neither the profile nor the
                // global overlay value is touched.
                return;
            }

            // read global OverlaySubKey from Global registry
            var globalOverlayData = MonitorStorageHelper.GetGlobalValueFromREG<OverlayDataInfo>("Overlay", "DisplayInfo", rootName, null);
            // The profile copy is the base. When a global overlay value exists and the model
            // supports a game timer, its five timer fields are copied in first, so the global
            // timer state carries into this profile before monitor reads override it.
            var overlayInfo = GetProfileValueById<OverlayDataInfo>(profileID, "Overlay", "DisplayInfo", rootName, null);

            if (globalOverlayData != null)
            {
                if (GameTimerSupportCheck(display))
                {
                    // All five timer fields are copied together so the profile's timer state
                    // matches the global one as a whole.
                    overlayInfo.TimerColor = globalOverlayData.TimerColor;
                    overlayInfo.TimerMessageIndex = globalOverlayData.TimerMessageIndex;
                    overlayInfo.TimerMinute = globalOverlayData.TimerMinute;
                    overlayInfo.TimerStatus = globalOverlayData.TimerStatus;
                    overlayInfo.TimerType = globalOverlayData.TimerType;
                }
            }

            // Crosshair Status
            var crosshairStatusData = MonitorVCPConfiguration.GetCrosshairStatus(handle, false);
            // The crosshair reads in this method pass false as the old-version flag for every
            // model; SavePhysicalDisplayData passes OldCrosshairVer instead.
            if (crosshairStatusData != null)
            {
                overlayInfo.CrosshairOverlayStatus = (OnOffSwitch)crosshairStatusData;
            }

            // Crosshair Style
            var crosshairStyleData = MonitorVCPConfiguration.GetCrosshairStyle(overlayInfo.CrosshairStyleTable, handle, false);
            // GetCrosshairStyle receives the stored style table, and a non-null result replaces
            // that table.
            if (crosshairStyleData != null)
            {
                overlayInfo.CrosshairStyleTable = crosshairStyleData;
            }

            // Crosshair Color
            var crosshairColorData = GetMonitorCrosshairColor(display, handle, AccessoryMonitorDefaultConfigHelper.CrosshairColorList(display));
            // Item1 is the color (nullable) and Item2 the dynamic flag. DynamicCrosshairEnable is
            // set whenever a tuple is returned, but the color is set only when Item1 has a value.
            if (crosshairColorData != null)
            {
                overlayInfo.DynamicCrosshairEnable = crosshairColorData.Item2;
                if (crosshairColorData.Item1 != null)
                {
                    overlayInfo.CrosshairColor = (Color)crosshairColorData.Item1;
                }
             
            }
          

            // CrosshairPosition
            if (AccessoryMonitorDefaultConfigHelper.CrosshairMoveSupportCheck(display))
            {
                // The position is read only for models that CrosshairMoveSupportCheck allows; the
                // X and Y values are stored independently.
                var crosshairPosXData = MonitorVCPConfiguration.GetCrosshairPositionX(handle, false);
                if (crosshairPosXData != null)
                {
                    overlayInfo.Position_X = (int)crosshairPosXData;
                }

                var crosshairPosYData = MonitorVCPConfiguration.GetCrosshairPositionY(handle, false);
                if (crosshairPosYData != null)
                {
                    overlayInfo.Position_Y = (int)crosshairPosYData;
                }
            }
                
            // FPSCounter Status
            crosshairStatusData = GetMonitorFPSCounterStatus(display, handle);
            // crosshairStatusData is reused here to hold the FPS counter status; the crosshair
            // value was already stored above.
            if (crosshairStatusData != null)
            {
                overlayInfo.FpsCounterStatus = (OnOffSwitch)crosshairStatusData;
            }

            // FPSCounter Color
            var fpsColorData = MonitorVCPConfiguration.GetFPSCounterColor(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(display), handle);
            // The FPS counter color is matched against the model's crosshair color list.
            if (fpsColorData != null)
            {
                overlayInfo.FrameRateCounterColor = (Color)fpsColorData;
            }

            // FPSCounter Location
            var fpsLocData = MonitorVCPConfiguration.GetFPSCounterLocation(handle, false);
            // The location is read with the old-version flag set to false and cast to
            // FPSCounterLocation.
            if (fpsLocData != null)
            {
                overlayInfo.FpsCounterLocation = (FPSCounterLocation)fpsLocData;
            }

            // GameTimer Status
            if (GameTimerSupportCheck(display))
            {
                // If overlay game timeer would conflict FPS, need to check FPS status
                if (GameTimerConflictWithFPS(display) && overlayInfo.FpsCounterStatus == Core.Model.DataStructure.Enums.OnOffSwitch.On)
                {
                    // On models where the timer conflicts with the FPS counter (all except P27_1
                    // and F27_q), an active FPS counter forces the timer off. This overrides the
                    // status copied from the global value.
                    overlayInfo.TimerStatus = Core.Model.DataStructure.Enums.OnOffSwitch.Off;
                }

                // X25 skips the timer type read, so its TimerStatus and TimerType come only from
                // the global copy and the conflict rule above.
                if (display != DisplayProductEnum.X25)
                {
                    // A null result leaves TimerStatus and TimerType as they were after the steps
                    // above.
                    var timerTypeData = GetMonitorTimerType(handle);
                    if (timerTypeData != null)
                    {
                        // Off
                        if ((int)timerTypeData == (int)TimerType.None)
                        {
                            // A read type of None means the timer is off; TimerType itself is not
                            // changed in this case.
                            overlayInfo.TimerStatus = Core.Model.DataStructure.Enums.OnOffSwitch.Off;
                        }

                        else
                        {
                            // Check overlay game timeer would conflict FPS
                            if (GameTimerConflictWithFPS(display))
                            {
                                // On conflicting models the timer is switched on only while the
                                // FPS counter is not on; otherwise it stays Off as set above.
                                if (overlayInfo.FpsCounterStatus != Core.Model.DataStructure.Enums.OnOffSwitch.On)
                                {
                                    overlayInfo.TimerStatus = Core.Model.DataStructure.Enums.OnOffSwitch.On;
                                }
                            }

                            else
                            {
                                // On P27_1 and F27_q, any non-None type turns the timer on
                                // regardless of the FPS counter.
                                overlayInfo.TimerStatus = Core.Model.DataStructure.Enums.OnOffSwitch.On;
                            }

                            // TimerType is stored for any non-None read, even when TimerStatus
                            // stayed Off because of the FPS conflict.
                            overlayInfo.TimerType = (TimerType)timerTypeData;
                        }
                    }
                }
                
                // GameTimer Color
                var timerColorData = MonitorVCPConfiguration.GetTimerColor(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(display), handle);
                // The timer color is matched against the same crosshair color list as the other
                // overlay colors.
                if (timerColorData != null)
                {
                    overlayInfo.TimerColor = (Color)timerColorData;
                }

                // GameTimer Message
                var TimerMsgData = MonitorVCPConfiguration.GetTimerMessage(handle);
                if (TimerMsgData != null)
                {
                    // The message index is stored as uint, and the minute below as int.
                    overlayInfo.TimerMessageIndex = (uint)TimerMsgData;
                }

                // GameTimer Minute
                var TimerMinData = MonitorVCPConfiguration.GetTimerMinute(handle);
                if(TimerMinData != null)
                {
                    overlayInfo.TimerMinute = (int)TimerMinData;
                }
            }

            // The result is saved both to the profile and to the global value, so the next overlay
            // save for any profile starts its timer fields from this result.
            MonitorStorageHelper.SetValueByProfileId("Overlay", "DisplayInfo", overlayInfo, rootName, profileID);
            MonitorStorageHelper.SetGlobalValueToREG("Overlay", "DisplayInfo", overlayInfo, rootName);
        }

        /// <summary>
        /// Save the lighting data of loading from monitor
        /// To store the lighting data into corresponding powergear Profile ID
        /// </summary>
        public void SavePhysicalLightingData(IntPtr handle, DisplayProductEnum display, string rootName, string profileID)
        {
            // P27 and every enum value from F27_Q4 through F27HP_q get only the Ambient zone;
            // every other model gets Ambient and Bottom.
            var zoneList = LightingZoneSupportList(display);
            // Only P27 itself counts here; the flag is passed to the old-version lighting read.
            var isP27Family = display == DisplayProductEnum.P27 ? true : false;

            // Raw levels 1 to 5 paired with the five speeds. The map is passed only to
            // GetOldVerLightingData, together with the model's static color list.
            var breathingBrightnessMap = new Dictionary<uint, AnimationSpeed>() 
            { 
                { 1u, AnimationSpeed.Slowest },
                { 2u, AnimationSpeed.Slow },
                { 3u, AnimationSpeed.Medium },
                { 4u, AnimationSpeed.Fast },
                { 5u, AnimationSpeed.Fastest },
            };
            // Each zone is handled independently. A zone whose brightness key is missing is
            // skipped, while later zones are still processed.
            foreach (var zone in zoneList)
            {
                if (zone == LightingZone.Ambient || zone == LightingZone.Bottom)
                {
                    // To check profile info
                    string LightingSubKey, BrightnessSubKey;

                    // P27 uses the unsuffixed keys, and other models use per-zone keys. Example:
                    // the Bottom zone on a non-P27 model uses LightingInfoBottom and
                    // BrightnessBottom.
                    if (display == DisplayProductEnum.P27)
                    {
                        LightingSubKey = "LightingInfo";
                        BrightnessSubKey = "Brightness";
                    }
                    else
                    {
                        LightingSubKey = (zone == LightingZone.Ambient) ? "LightingInfoAmbient" : "LightingInfoBottom";
                        BrightnessSubKey = (zone == LightingZone.Ambient) ? "BrightnessAmbient" : "BrightnessBottom";
                    }

                    // The existence check is made on the brightness key, not the lighting key. If
                    // it is missing, neither the lighting nor the brightness is saved for this
                    // zone.
                    if (CheckProfileKeyExist(profileID, "Lighting", BrightnessSubKey, rootName))
                    {
                        // The stored lighting info is used below: its Data is carried over when
                        // its mode matches the mode read from the monitor.
                        var lightingData = GetProfileValueById<AccessoryMonitorLightingInfo>(profileID, "Lighting", LightingSubKey, rootName, null);

                        // lightingModeTuple = new Tuple<LightingMode,AnimationEffect>
                        // colorTuple = new Tuple<IsCustomColor,StaticColor,CustomColor>
                        // animationSpeed = AnimationSpeed
                        Tuple<LightingMode, AnimationEffect> lightingModeTuple= null; 
                        Tuple<bool, Color?, Color?> colorTuple= null; 
                        AnimationSpeed? animationSpeed = null;

                        // F22 4K and Mi22x (P27) should be directed the old VCP path, becasue it doesn't have Broading Type data. 
                        if (MonitorVCPConfiguration.OldLightingVer(display))
                        {
                            // The old path returns six items: mode, effect, custom flag, static
                            // color, custom color and speed. The mode tuple is built only when
                            // both mode and effect were read.
                            var lightingModeData = MonitorVCPConfiguration.GetOldVerLightingData(zone, isP27Family, AccessoryMonitorDefaultConfigHelper.LightingStaticColorList(display), breathingBrightnessMap, handle);
                            if(lightingModeData.Item1 != null)
                            {
                                if (lightingModeData.Item2 != null)
                                {
                                    lightingModeTuple = new Tuple<LightingMode, AnimationEffect>((LightingMode)lightingModeData.Item1, (AnimationEffect)lightingModeData.Item2);
                                }
                            }
                            // In the old path the color tuple is always built, so only a missing
                            // mode or effect can block the save below.
                            colorTuple = new Tuple<bool, Color?, Color?>(lightingModeData.Item3,lightingModeData.Item4, lightingModeData.Item5);
                            animationSpeed = lightingModeData.Item6;
                        }
                        else
                        {
                            // The newer path returns no speed here; the speed is read later
                            // according to the effect.
                            lightingModeTuple = GetMonitorLightingMode(handle, display, zone);
                            colorTuple = GetMonitorLightingStaticColor(handle, zone, AccessoryMonitorDefaultConfigHelper.LightingStaticColorList(display));
                        }

                        // Both tuples are required. Without them neither lighting nor the last
                        // static color is saved, but the brightness below is still handled.
                        if (lightingModeTuple != null && colorTuple != null)
                        {
                            var lightingSetting = new AccessoryMonitorLightingInfo();
                            // Starts from a Clone of the model's default entry for the read mode,
                            // so fields not read from the monitor take default values unless
                            // stored data replaces them.
                            lightingSetting = (AccessoryMonitorLightingInfo)AccessoryMonitorDefaultConfigHelper.LightingDefaultConfiguration(display)[lightingModeTuple.Item1].Clone();

                            if (lightingModeTuple.Item1 == LightingMode.Static)
                            {
                                // Both Static and Animation results set Broadcaster to
                                // All_Broadcaster.
                                lightingSetting.Broadcaster = Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.All_Broadcaster;
                                // When the stored mode is also Static, a clone of the stored color
                                // data replaces the default's, so stored fields the monitor does
                                // not report are kept.
                                if (lightingData.Mode == LightingMode.Static)
                                {
                                    lightingSetting.Data = (ColorDataInfo)(lightingData.Data as ColorDataInfo).Clone();
                                }
                                ((ColorDataInfo)lightingSetting.Data).IsCustomColor = (bool)colorTuple.Item1;
                                // The custom color is stored whenever it was read, whichever of
                                // the two colors is active.
                                if(colorTuple.Item3 != null)
                                {
                                    ((ColorDataInfo)lightingSetting.Data).CustomColor = (Color)colorTuple.Item3;
                                }

                                // ColorInfo takes the custom color when the custom flag is true
                                // and the static color when it is false. If that color was not
                                // read, ColorInfo keeps its stored or default value. Example: flag
                                // false and static color red gives ColorInfo = red, while
                                // CustomColor still takes any custom value read.
                                if ((bool)colorTuple.Item1)
                                {
                                    if (colorTuple.Item3 != null)
                                    {
                                        ((ColorDataInfo)lightingSetting.Data).ColorInfo = (Color)colorTuple.Item3;
                                    }
                                }

                                if(!(bool)colorTuple.Item1)
                                {
                                    if (colorTuple.Item2 != null)
                                    {
                                        ((ColorDataInfo)lightingSetting.Data).ColorInfo = (Color)colorTuple.Item2;
                                    }
                                }

                            }
                            else if (lightingModeTuple.Item1 == LightingMode.Animation)
                            {
                                // Animation mode gets the same broadcaster as Static.
                                lightingSetting.Broadcaster = Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.All_Broadcaster;

                                // As in the Static case, stored animation data is carried over
                                // only if the stored mode is also Animation; the effect from the
                                // monitor is always applied.
                                if (lightingData.Mode == LightingMode.Animation)
                                {
                                    lightingSetting.Data = (AnimationInfo)(lightingData.Data as AnimationInfo).Clone();
                                }
                                ((AnimationInfo)lightingSetting.Data).Effect = lightingModeTuple.Item2;

                                // The old path takes the speed from the six-item read. The newer
                                // path reads it per effect: Breathing uses GetBreathingSpeed,
                                // Colorful uses GetRandomColorSpeed with the model's code, and any
                                // other effect keeps the stored or default speed.
                                if (MonitorVCPConfiguration.OldLightingVer(display))
                                {
                                    if (animationSpeed != null)
                                    {
                                        ((AnimationInfo)lightingSetting.Data).Speed = (AnimationSpeed)animationSpeed;
                                    }
                                }
                                else
                                {
                                    if (lightingModeTuple.Item2 == AnimationEffect.Breathing)
                                    {
                                        var breathingSpeed = MonitorVCPConfiguration.GetBreathingSpeed(zone, handle);
                                        if (breathingSpeed != null)
                                        {
                                            ((AnimationInfo)lightingSetting.Data).Speed = (AnimationSpeed)breathingSpeed;
                                        }
                                    }
                                    else if (lightingModeTuple.Item2 == AnimationEffect.Colorful)
                                    {
                                        var speed = MonitorVCPConfiguration.GetRandomColorSpeed(zone, AccessoryMonitorDefaultConfigHelper.RandomColorSpeedCode(display), handle);
                                        if (speed != null)
                                        {
                                            ((AnimationInfo)lightingSetting.Data).Speed = (AnimationSpeed)speed;
                                        }
                                    }
                                }
                            }

                            // Save lighting data
                            MonitorStorageHelper.SetValueByProfileId("Lighting", LightingSubKey, lightingSetting, rootName, profileID);


                            // Save last static color
                            if (colorTuple.Item2 != null && display != DisplayProductEnum.P27)
                            {
                                // The key name is the prefix followed by the zone's enum name, for
                                // example LastStaticColorAmbient. The color is saved as its
                                // ToString text and is never saved for P27.
                                var regStaticKeyName = "LastStaticColor";

                                MonitorStorageHelper.SetRegistryValue($"{regStaticKeyName}{zone}", colorTuple.Item2.ToString(), rootName);
                            }
                        }

                        // To store the brightness
                        var brightnessData = GetMonitorLightingBrightness(handle, zone, display);
                        // The raw LED level is mapped into four BrightnessLevel buckets, and the
                        // old and newer paths use different bounds.
                        if (brightnessData != null)
                        {
                            BrightnessLevel? brightnessLevel =null;

                            // The bounds of each bucket are in the comments below. On the old path
                            // a raw 0 matches no bucket, so brightnessLevel stays null and nothing
                            // is saved. Example: raw 8 gives Percent100 on the old path but
                            // Percent75 on the newer one.
                            if (MonitorVCPConfiguration.OldLightingVer(display))
                            {
                                // 4k's brightness setting was different from P27.

                                // Default 25% brightness value is 1 and 2
                                if (brightnessData >= 1 && brightnessData <= 2)
                                {
                                    brightnessLevel = BrightnessLevel.Percent25;
                                }
                                // Default 50% brightness value is 3,4 and 5
                                else if (brightnessData >= 3 && brightnessData <= 5)
                                {
                                    brightnessLevel = BrightnessLevel.Percent50;
                                }
                                // Default 75% brightness value is 6 and 7
                                else if (brightnessData >= 6 && brightnessData <= 7)
                                {
                                    brightnessLevel = BrightnessLevel.Percent75;
                                }
                                // Default 100% brightness value is 8
                                else if (brightnessData >= 8)
                                {
                                    brightnessLevel = BrightnessLevel.Percent100;
                                }
                            }
                            else
                            {
                                // Default 25% brightness value is 0,1,2 and 3
                                if (brightnessData >= 0 && brightnessData <= 3)
                                {
                                    brightnessLevel = BrightnessLevel.Percent25;
                                }
                                // Default 50% brightness value is 4 and 5
                                else if (brightnessData >= 4 && brightnessData <= 5)
                                {
                                    brightnessLevel = BrightnessLevel.Percent50;
                                }
                                // Default 75% brightness value is 6,7 and 8
                                else if (brightnessData >= 6 && brightnessData <= 8)
                                {
                                    brightnessLevel = BrightnessLevel.Percent75;
                                }
                                // Default 100% brightness value is 9 and above
                                else if (brightnessData >= 9)
                                {
                                    brightnessLevel = BrightnessLevel.Percent100;
                                }
                            }

                            // Only a matched bucket is saved, under the zone's brightness key.
                            if (brightnessLevel != null)
                            {
                                MonitorStorageHelper.SetValueByProfileId("Lighting", BrightnessSubKey, (BrightnessLevel)brightnessLevel, rootName, profileID);
                            }
                        }
                    }
                }

            }

            // ApplyAll
            if (zoneList.Count > 1 && !MonitorVCPConfiguration.OldLightingVer(display))
            {
                // This runs only for models with two zones on the newer path. The apply-all status
                // is read from the Ambient zone and saved as a bool for the whole profile.
                var applyAllStatus = MonitorVCPConfiguration.GetApplyAllZonesStatus(LightingZone.Ambient, handle);
                if (applyAllStatus != null)
                {
                    MonitorStorageHelper.SetValueByProfileId("Lighting", "ApplyAllZones", (bool)applyAllStatus, rootName, profileID);
                }
            }
        }

        /// <summary>
        /// Save the audio data of loading from monitor
        /// To store the audio data into corresponding powergear Profile ID
        /// </summary>
        public void SavePhysicalAudioData(IntPtr handle, DisplayProductEnum display, string rootName, string profileID)
        {
            // Without the Audio/AudioInfo key, no audio data is read or saved.
            if (!CheckProfileKeyExist(profileID, "Audio", "AudioInfo", rootName))
            {
                return;
            }

            var audioInfo = GetProfileValueById<AudioDataInfo>(profileID, "Audio", "AudioInfo", rootName, null);

            // Only the audio mode is read; other stored audio fields are written back unchanged.
            var audioModeData = MonitorVCPConfiguration.GetAudioMode(handle);
            if (audioModeData != null)
            {
                audioInfo.AudioMode = (DisplayAudioMode)audioModeData;
            }

            MonitorStorageHelper.SetValueByProfileId("Audio", "AudioInfo", audioInfo, rootName, profileID);
        }

        /// <summary>
        /// Save the display data of loading from monitor
        /// To store the display data into corresponding powergear Profile ID
        /// </summary>
        public void SavePhysicalDisplayData(IntPtr handle, DisplayProductEnum display, string rootName, string profileID)
        {
            // This method fills the Display/DisplayInfo object, a different key from
            // Settings/DisplayInfo used by SavePhysicalSettingsData.
            if (!CheckProfileKeyExist(profileID, "Display", "DisplayInfo", rootName))
            {
                return;
            }

            var displayInfo = GetProfileValueById<DisplayDataInfo>(profileID, "Display", "DisplayInfo", rootName, null);

            // Brightness
            if (BrightnessSupportCheck(display))
            {
                // BrightnessSupportCheck excludes F22_4K, Z22 and P27.
                var brightnessData = MonitorVCPConfiguration.GetBrightness(handle);
                if (brightnessData != null)
                {
                    displayInfo.DisplayBrightness = (int)brightnessData;
                }
            }

            // Contrast
            if (ContrastSupportCheck(display))
            {
                var contrastData = MonitorVCPConfiguration.GetContrast(handle);
                if (contrastData != null)
                {
                    displayInfo.DisplayContrast = (int)contrastData;
                }
            }

            // ResponseTime
            var responseTimeData = MonitorVCPConfiguration.GetResponseTime(handle, OldResponseTimeVer(display));
            // Response time is read for every model here. OldResponseTimeVer selects the older
            // path for F22_4K and P27.
            if (responseTimeData != null)
            {
                displayInfo.ResponseTime = (ResponseTime)responseTimeData;
            }

            // AdaptiveSync
            if (AdaptiveSyncSupportCheck(display))
            {
                // Every model that passes AdaptiveSyncSupportCheck (all but F22_4K, Z22 and P27)
                // is read through the old-version adaptive sync reader.
                var syncData = MonitorVCPConfiguration.GetOldVerAdaptiveSyncStatus(handle);
                if (syncData != null)
                {
                    displayInfo.AdaptiveSyncStatus = (OnOffSwitch)syncData;
                }
            }

            // Crosshair Status
            var crosshairStatusData = MonitorVCPConfiguration.GetCrosshairStatus(handle, MonitorVCPConfiguration.OldCrosshairVer(display));

            // Unlike the overlay method, the crosshair reads here pass OldCrosshairVer, so the
            // read path depends on the model.
            if (crosshairStatusData  != null)
            {
                displayInfo.CrosshairOverlayStatus = (OnOffSwitch)crosshairStatusData;
            }

            // Crosshair Style
            var crosshairStyleData = MonitorVCPConfiguration.GetCrosshairStyle(displayInfo.CrosshairStyleTable, handle, MonitorVCPConfiguration.OldCrosshairVer(display));
            // The stored style table is passed in, and a non-null result replaces it.
            if (crosshairStyleData != null)
            {
                displayInfo.CrosshairStyleTable = crosshairStyleData;
            }

            // Crosshair Color
            var crosshairColorData = GetMonitorCrosshairColor(display, handle, AccessoryMonitorDefaultConfigHelper.CrosshairColorList(display));

            // Only the color is stored here; the dynamic flag in Item2 is not used by this method.
            if (crosshairColorData != null)
            {
                if (crosshairColorData.Item1 != null)
                {
                    displayInfo.CrosshairColor = (Color)crosshairColorData.Item1;
                }

            }

            // CrosshairPosition
            if (AccessoryMonitorDefaultConfigHelper.CrosshairMoveSupportCheck(display))
            {

                var crosshairPosXData = MonitorVCPConfiguration.GetCrosshairPositionX(handle, MonitorVCPConfiguration.OldCrosshairVer(display));
                if (crosshairPosXData != null)
                {
                    displayInfo.Position_X = (int)crosshairPosXData;
                }

                var crosshairPosYData = MonitorVCPConfiguration.GetCrosshairPositionY(handle, MonitorVCPConfiguration.OldCrosshairVer(display));
                if (crosshairPosYData != null)
                {
                    displayInfo.Position_Y = (int)crosshairPosYData;
                }
            }

            // FPSCounter Status
            crosshairStatusData = GetMonitorFPSCounterStatus(display, handle);
            // crosshairStatusData is reused for the FPS counter status, as in
            // SavePhysicalOverlayData.
            if (crosshairStatusData != null)
            {
                displayInfo.FpsCounterStatus = (OnOffSwitch)crosshairStatusData;
            }

            // FPSCounter Location
            var fpsLocData = MonitorVCPConfiguration.GetFPSCounterLocation(handle, MonitorVCPConfiguration.OldFPSVer(display));
            // OldFPSVer picks the location read path; unlike the overlay method, no FPS color is
            // read here.
            if (fpsLocData != null)
            {
                displayInfo.FpsCounterLocation = (FPSCounterLocation)fpsLocData;
            }

            // The object is saved whether or not any read succeeded.
            MonitorStorageHelper.SetValueByProfileId("Display", "DisplayInfo", displayInfo, rootName, profileID);
        }

        /// <summary>
        /// To CHECK the profileID pair to subKeys, including 'Picture', 'Display', 'Lighting', 'Settings', 'Overlay', Audio' KeyInfo
        /// </summary>
        /// <param name="profileID">input powergear profileID</param>
        /// <param name="subKey">input subKey</param>
        /// <param name="key">input key</param>
        public virtual bool CheckProfileKeyExist(string profileID, string subKey, string key, string rootName)
        {
            // Every save method except the lighting one calls this before doing anything. Lighting
            // checks the per-zone brightness key instead.
            return MonitorStorageHelper.CheckKeyExistByProfileId(profileID, subKey, key, rootName);
        }

        /// <summary>
        /// Get the PID data which need to store in monitor OSD by specific OSD key
        /// </summary>
        public virtual T GetProfileValueById<T>(string profileID, string subKey, string key, string rootName, object defaultData = null)
        {
            // Passes defaultData through to storage; every call in this class passes null.
            return MonitorStorageHelper.GetProfileValueByProfileId<T>(profileID, subKey, key, rootName, defaultData);
        }

        /// <summary>
        /// This wrapper and the five after it are virtual one-line forwards to
        /// MonitorVCPConfiguration with the arguments reordered. Overriding them changes the
        /// monitor values the Save methods see without changing their merge logic. The lighting
        /// mode wrapper is used only on the newer lighting path.
        /// </summary>
        public virtual Tuple<LightingMode, AnimationEffect> GetMonitorLightingMode(IntPtr handle, DisplayProductEnum display, LightingZone zone)
        {
            return MonitorVCPConfiguration.GetLightingMode(zone, display, handle);
        }

        public virtual Tuple<bool, Color?, Color?> GetMonitorLightingStaticColor(IntPtr handle, LightingZone zone, List<String> colorList)
        {
            // The result carries the custom flag, the static color and the custom color, matched
            // against the given color list.
            return MonitorVCPConfiguration.GetLedStaticColor(zone, colorList, handle);
        }

        public virtual uint? GetMonitorLightingBrightness(IntPtr handle, LightingZone zone, DisplayProductEnum display)
        {
            // Returns the raw LED level that SavePhysicalLightingData maps into brightness
            // buckets.
            return MonitorVCPConfiguration.GetLedBrightness(zone, display, handle);
        }

        public virtual Tuple<Color?, bool> GetMonitorCrosshairColor(DisplayProductEnum display, IntPtr handle, List<String> colorList)
        {
            // Item1 is the nullable crosshair color and Item2 the dynamic crosshair flag.
            return MonitorVCPConfiguration.GetCrosshairColor(display, colorList, handle);
        }

        public virtual TimerType? GetMonitorTimerType(IntPtr handle)
        {
            // Used only by the overlay save, and skipped for X25.
            return MonitorVCPConfiguration.GetTimerType(handle);
        }

        public virtual OnOffSwitch? GetMonitorFPSCounterStatus(DisplayProductEnum display, IntPtr handle)
        {
            // Both the overlay and display saves read the FPS counter status through this wrapper.
            return MonitorVCPConfiguration.GetFPSCounterStatus(display, handle);
        }

        /// <summary>
        /// To check the ShadowVision is support
        /// </summary>
        private bool ShadowVisionSupportCheck(DisplayProductEnum display)
        {
            // Shadow vision is reported only for X27, P27_1, X25 and F27_q.
            if (display == DisplayProductEnum.X27
                || display == DisplayProductEnum.P27_1
                || display == DisplayProductEnum.X25
                || display == DisplayProductEnum.F27_q
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// To check the EdgePrecision is support
        /// </summary>
        private bool EdgePrecisionSupportCheck(DisplayProductEnum display)
        {
            // Edge precision uses the same four models as shadow vision.
            if (display == DisplayProductEnum.X27
                || display == DisplayProductEnum.P27_1
                || display == DisplayProductEnum.X25
                || display == DisplayProductEnum.F27_q
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// To check the ResponseTime is support
        /// </summary>
        private bool ResponseTimeSupportCheck(DisplayProductEnum display)
        {
            // F27_q is the only model without a response time read in the settings save.
            if (display == DisplayProductEnum.F27_q)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// To check the MPRT is support
        /// </summary>
        private bool MPRTSupportCheck(DisplayProductEnum display)
        {
            // F27_q is the only model without an MPRT read.
            if (display == DisplayProductEnum.F27_q)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// To check the RenameInputs is support
        /// </summary>
        private bool RenameInputsSupportCheck(DisplayProductEnum display)
        {
            // Input renaming is the opposite: F27_q is the only model that reads it.
            if (display == DisplayProductEnum.F27_q)
            {
                return true;
            }

            return false;
        }

        private bool GameTimerConflictWithFPS(DisplayProductEnum display)
        {
            // Every model except P27_1 and F27_q treats the game timer and the FPS counter as
            // mutually exclusive.
            if (display == DisplayProductEnum.P27_1 || display == DisplayProductEnum.F27_q)
            {
                return false;
            }

            return true;
        }

        private bool GameTimerSupportCheck(DisplayProductEnum display)
        {
            // Returns false for any enum value from XV27i through F27_D_2019 inclusive, so the
            // result depends on the declaration order of DisplayProductEnum; a member added
            // between those two also loses timer support.
            if (display >= DisplayProductEnum.XV27i &&
                display <= DisplayProductEnum.F27_D_2019
                )
            {
                return false;
            }
            return true;
        }

        private List<LightingZone> LightingZoneSupportList(DisplayProductEnum display)
        {

            // The F27_Q4 to F27HP_q test is also an inclusive range over declaration order.
            if (display == DisplayProductEnum.P27
                || (display >= DisplayProductEnum.F27_Q4 && display <= DisplayProductEnum.F27HP_q)
                )
            {
                return new List<LightingZone>() { LightingZone.Ambient };
            }
            else
            {
                return new List<LightingZone>() { LightingZone.Ambient, LightingZone.Bottom };
            }

        }

        private bool OldHPEnhenceVer(DisplayProductEnum display)
        {
            // OldHPEnhenceVer, OldPictureModeVer and OldResponseTimeVer all select exactly F22_4K
            // and P27.
            if (display == DisplayProductEnum.F22_4K
             || display == DisplayProductEnum.P27
            )
            {
                return true;
            }
            return false;
        }

        private bool OldPictureModeVer(DisplayProductEnum display)
        {
            if (display == DisplayProductEnum.F22_4K
             || display == DisplayProductEnum.P27
            )
            {
                return true;
            }
            return false;
        }

        private bool OldResponseTimeVer(DisplayProductEnum display)
        {
            if (display == DisplayProductEnum.F22_4K
             || display == DisplayProductEnum.P27 
            )
            {
                return true;
            }
            return false;
        }

        private bool BrightnessSupportCheck(DisplayProductEnum display)
        {
            // BrightnessSupportCheck and AdaptiveSyncSupportCheck exclude the same three models;
            // ContrastSupportCheck adds F27_q to them.
            if (display == DisplayProductEnum.F22_4K
                || display == DisplayProductEnum.Z22
                || display == DisplayProductEnum.P27)
            {
                return false;
            }
            return true;
        }

        private bool ContrastSupportCheck(DisplayProductEnum display)
        {
            if (display == DisplayProductEnum.F22_4K
            || display == DisplayProductEnum.Z22
            || display == DisplayProductEnum.P27
            || display == DisplayProductEnum.F27_q
                )
            {
                return false;
            }

            return true;
        }

        private bool AdaptiveSyncSupportCheck(DisplayProductEnum display)
        {
            if (display == DisplayProductEnum.F22_4K
                || display == DisplayProductEnum.Z22
                || display == DisplayProductEnum.P27)
            {
                return false;
            }
            return true;
        }

        public void WriteProfileIDToREG(IntPtr handle, string rootName, string pID, bool loginStatus)
        {
            // The profile ID and login status go to the global value, not to a profile. The status
            // is stored as bool.ToString text ("True" or "False"), which ReadLoginStatusFromREG
            // parses back.
            MonitorStorageHelper.SetGlobalValueToREG("", "CurrentProfileID", pID, rootName);
            MonitorStorageHelper.SetGlobalValueToREG("", "ProfileLoginStatus", loginStatus.ToString(), rootName);
            // The log line records both values written.
            this.LogInfo(string.Format("Write profile ID {0} and login status {1} to REG", pID, loginStatus));
        }

        public string ReadProfileIDFromREG(IntPtr handle, string rootName)
        {
            // A stored null or empty ID falls back to the ProfileManager's current profile ID.
            string profileID = MonitorStorageHelper.GetGlobalValueFromREG<string>("", "CurrentProfileID", rootName, null);
            this.LogInfo("Read profile ID " + profileID + " from REG.");
            if (string.IsNullOrEmpty(profileID))
            {
                profileID = ProfileManager.Instance.CurrentProfile.Id;
                this.LogInfo("Return CurrentProfile.Id due to ID from REG IsNullOrEmpty.");
            }

            return profileID;
        }

        public bool ReadLoginStatusFromREG(IntPtr handle, string rootName, bool defaultValue)
        {
            // defaultValue is returned only when nothing is stored.
            bool loginStatus = defaultValue;
            string loginStatusInStr = MonitorStorageHelper.GetGlobalValueFromREG<string>("", "ProfileLoginStatus", rootName, null);
            this.LogInfo("Read login status " + loginStatusInStr + " from REG.");
            if (string.IsNullOrEmpty(loginStatusInStr))
            {
                this.LogInfo("Return login status from REG IsNullOrEmpty.");
            }
            else
            {
                // When parsing fails, bool.TryParse sets loginStatus to false, so an unparseable
                // stored value returns false rather than defaultValue. Example: a missing value
                // returns defaultValue, "True" returns true, and "yes" returns false.
                bool result = bool.TryParse(loginStatusInStr, out loginStatus);
                if(!result)
                {
                    this.LogInfo("TryParse login status fail.");
                }
            }

            return loginStatus;
        }

    }
}

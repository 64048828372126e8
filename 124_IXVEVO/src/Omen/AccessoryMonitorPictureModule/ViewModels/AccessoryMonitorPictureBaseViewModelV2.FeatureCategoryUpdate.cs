/*
 * Refreshes the monitor picture category model stored under NAME_OBJ. It resets the description
 * and the two display groups, then runs three reads in parallel as background tasks. After that it
 * rebuilds the custom-mode list in group 1 from a saved profile, from the current profile or from
 * firmware enhancement levels. Most of these paths finish by parsing the category's "Mode" value
 * and passing it to SelectedDefaultDisplayMode and SelectedCustomMode. The property-change handler
 * stays detached for the whole refresh and is attached again just before UpdateFinished is set,
 * and the resulting effects and profile models are then logged as JSON.
 */
using IXVEVO.Omen.AccessoryMonitorPictureModule.Constants;
using IXVEVO.Omen.AccessoryMonitorPictureModule.Events;
using IXVEVO.Omen.AccessoryMonitorPictureModule.Modules;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Newtonsoft.Json;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public partial class AccessoryMonitorPictureBaseViewModelV2 : AccessoryMonitorBaseViewModel
    {
        /// <summary>
        /// Declared async void, so callers cannot await it. It returns to its caller at the first
        /// await, and everything after the parallel reads runs once they complete.
        /// </summary>
        private async void FeatureCategory_UpdateAsync()
        {
            Logger?.For(AccessoryMonitorPictureGlobalConstants.LOGGER_NAME).Information($"AccessoryMonitorPicture: Start Updating ");

            // Assigning an empty string first means the next assignment is a real value change
            // even when the description already holds the EnhancementOn text.
            this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].FeatureDescription = "";
            this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].FeatureDescription = EnabledDisplayModes.EnhancementOn.GetDescription();

            // Group 0 holds the fixed modes. It gets Movie plus Standard when the mode info has
            // both keys, or Gaming alone when only Gaming is present. With none of these keys,
            // group 0 keeps whatever list it had.
            if (GetPictureModeInfo().ContainsKey(PictureModes.Movie) && GetPictureModeInfo().ContainsKey(PictureModes.Standard))
            {
                this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].DisplayGroupList[0].DisplayList = new List<OmenDisplayModeModelBase>();
                this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].DisplayGroupList[0].DisplayList.Add(new OmenDisplayModeModelBase() { DisplayName = PictureModes.Movie.GetDescription(), GroupIndex = 0 });
                this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].DisplayGroupList[0].DisplayList.Add(new OmenDisplayModeModelBase() { DisplayName = PictureModes.Standard.GetDescription(), GroupIndex = 0 });
            }
            else if (GetPictureModeInfo().ContainsKey(PictureModes.Gaming))
            {
                this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].DisplayGroupList[0].DisplayList = new List<OmenDisplayModeModelBase>();
                this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].DisplayGroupList[0].DisplayList.Add(new OmenDisplayModeModelBase() { DisplayName = PictureModes.Gaming.GetDescription(), GroupIndex = 0 });
            }

            //Prevent check CustomMode assert : this CustomMode mode defalt selected item is null
            this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].DisplayGroupList[1].DisplayList.Clear();
            SelectedCustomMode(DisplayMode.Custom, false);
            // The three reads run concurrently on thread-pool threads, and the steps below start
            // only after all of them have completed.
            var tasks = new List<Task>
            {
                Task.Run(() => ReadModeFromFirmware()),
                Task.Run(() => ReadAvailablePictureModes()),
                Task.Run(() => GetModuleService().ReadAccessoryMonitorBlackEqualizerList())
            };
            await Task.WhenAll(tasks);

            // Any earlier subscription of the handler is removed here; it is added once near the
            // end.
            this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].PropertyChangedAction -= FeatureCategory_PropertyChangedAction;
            // The as-cast yields null when the stored profile data is not a DateProfile, which
            // sends control to the no-saved-profile branches.
            IXVEVO.Omen.Core.Profiles.Model.DateProfile savedProfile = CommonService.GetCurrentProfileModel<IAccessoryMonitorPicture>().GetProfileData() as IXVEVO.Omen.Core.Profiles.Model.DateProfile;
            bool isShowSpecialAi = ShowCustomDisplaySpecialAi;
            // The special AI handling applies only when the prioritized mode list contains RTX or
            // ColorPerfect. Otherwise the saved-profile or reset logic further down runs.
            if (CorrectModePriority().Contains(PictureModes.RTX) || CorrectModePriority().Contains(PictureModes.ColorPerfect))
            {
                string category = AccessoryMonitorPictureGlobalConstants.NAME_OBJ;
                var displayMode = ((int)DisplayMode.Custom).ToString();
                // Group 1's count is taken here, before any clear and rebuild below, and the
                // DefaultModeInfo lookups later index listLengthInit - 1.
                var listLengthInit = this[category].DisplayGroupList[1].DisplayList.Count;
                // Each prioritized mode's description gets an "_AI" suffix, so a mode described as
                // "X" yields "X_AI". These names are matched against the cached custom type.
                string[] AiListInfo = CorrectModePriority().Select(x => x.GetDescription() + "_AI").ToList().ToArray();
                if (savedProfile != null)
                {
                    if (savedProfile.isCurPage == false) // not current profile
                    {
                        // When the saved profile is the lighting service's current one, this block
                        // leaves the lists and selections untouched.
                        if (CommonService.LightingEffectsService.GetCurrentProfile().ProfileInfo != savedProfile.ProfileInfo)
                        {
                            // find the specialAi info
                            if (CommonService.LightingEffectsService.Profiles.Count > 0)
                            {
                                // List.Find returns null when no profile has the same ProfileInfo,
                                // and in that case nothing is restored.
                                IProfileModel tmpSelectedProfile = CommonService.LightingEffectsService.Profiles.Find(p => p.ProfileInfo == savedProfile.ProfileInfo);
                                if (tmpSelectedProfile != null)
                                {
                                    // This is the module's "Mode" entry in that profile's preset.
                                    // Its Param bag carries EffectType, ProfileId, Mode and the
                                    // custom type.
                                    IXVEVO.Omen.Core.Profiles.Model.DateProfile tmpDateProfiles = tmpSelectedProfile.Preset.Modules[AccessoryMonitorPictureGlobalConstants.NAME_OBJ]["Mode"] as IXVEVO.Omen.Core.Profiles.Model.DateProfile;
                                    // The cached custom name is reused only when three things
                                    // hold. The entry's EffectType or ProfileId must differ from
                                    // the copies in Param, its Mode parameter, stored as a string
                                    // and converted with Convert.ToInt32, must equal Custom, and
                                    // group 1 must already have an entry to rename.
                                    if ((tmpDateProfiles.EffectType != (Guid)tmpDateProfiles.Param["EffectType"] || tmpDateProfiles.ProfileId != (Guid)tmpDateProfiles.Param["ProfileId"]) &&
                                        (Convert.ToInt32((string)tmpDateProfiles.Param["Mode"]) == (int)SupportedMode.Custom) && this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].DisplayGroupList[1].DisplayList.Count > 0)
                                    {
                                        string cachedMode = (string)tmpDateProfiles.Param[AccessoryMonitorPictureGlobalConstants.CUSTOM_TYPE];
                                        isShowSpecialAi = AiListInfo.Contains(cachedMode);
                                        // Only the first custom entry is renamed, so the list
                                        // length stays the same.
                                        this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].DisplayGroupList[1].DisplayList[0].DisplayName = cachedMode;
                                        Logger?.For(AccessoryMonitorPictureGlobalConstants.LOGGER_NAME).Information($"selected list{string.Join(",", this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].DisplayGroupList[1].DisplayList.Select(x => x.DisplayName))}");
                                    }
                                    else
                                    {
                                        // Otherwise group 1 is emptied. When special AI display is
                                        // on, it is refilled from the AI names starting at index
                                        // 0, and the default name is read from the rebuilt list.
                                        string objectName = AccessoryMonitorPictureGlobalConstants.NAME_OBJ;
                                        this[objectName].DisplayGroupList[1].DisplayList.Clear();

                                        if (ShowCustomDisplaySpecialAi)
                                        {
                                            string[] specialAiInfo = CorrectModePriority().Select(x => x.GetDescription() + "_AI").ToList().ToArray();
                                            GetAccessoryMonitorBaseDisplayList(category, displayMode, specialAiInfo, 0);
                                            this[objectName].DisplayGroupList[1].DefaultModeInfo = this[category].DisplayGroupList[1].DisplayList[listLengthInit - 1].DisplayName;
                                        }
                                    }
                                    GetPictureModeInfo();
                                    // Enum.Parse accepts the stored "Mode" string either as a
                                    // member name or as its numeric text. The parsed mode then
                                    // drives the default and custom selections.
                                    DisplayMode originDisplay = (DisplayMode)Enum.Parse(typeof(DisplayMode), this[category]["Mode"]);
                                    SelectedDefaultDisplayMode(originDisplay);
                                    SelectedCustomMode(DisplayMode.Custom, false);
                                }
                            }
                        }
                    }
                    else
                    {
                        // For the current page the list is kept as it is and only the selections
                        // are applied again.
                        GetPictureModeInfo();
                        DisplayMode originDisplay = (DisplayMode)Enum.Parse(typeof(DisplayMode), this[category]["Mode"]);
                        SelectedDefaultDisplayMode(originDisplay);
                        SelectedCustomMode(DisplayMode.Custom, false);
                    }
                }
                else // no saved profile info
                {
                    // Without saved data, group 1 is rebuilt from the AI names only when special
                    // AI display is on. Either way the selections are applied again afterwards.
                    if (ShowCustomDisplaySpecialAi)
                    {
                        // if the specialAi info doesn't exist, set the default
                        string[] specialAiInfo = CorrectModePriority().Select(x => x.GetDescription() + "_AI").ToList().ToArray();
                        string objectName = AccessoryMonitorPictureGlobalConstants.NAME_OBJ;
                        this[objectName].DisplayGroupList[1].DisplayList.Clear();
                        GetAccessoryMonitorBaseDisplayList(category, displayMode, specialAiInfo, 0);
                        this[objectName].DisplayGroupList[1].DefaultModeInfo = this[category].DisplayGroupList[1].DisplayList[listLengthInit - 1].DisplayName;
                    }
                    GetPictureModeInfo();
                    DisplayMode originDisplay = (DisplayMode)Enum.Parse(typeof(DisplayMode), this[category]["Mode"]);
                    SelectedDefaultDisplayMode(originDisplay);
                    SelectedCustomMode(DisplayMode.Custom, false);
                }
            }
            else if (savedProfile != null)
            {
                if (savedProfile.isCurPage == false) // not current profile
                {
                    if (CommonService.LightingEffectsService.GetCurrentProfile().ProfileInfo != savedProfile.ProfileInfo)
                    {
                        if (CommonService.LightingEffectsService.Profiles.Count > 0)
                        {
                            IProfileModel tmpSelectedProfile = CommonService.LightingEffectsService.Profiles.Find(p => p.ProfileInfo == savedProfile.ProfileInfo);
                            if (tmpSelectedProfile != null)
                            {
                                IXVEVO.Omen.Core.Profiles.Model.DateProfile tmpDateProfiles = tmpSelectedProfile.Preset.Modules[AccessoryMonitorPictureGlobalConstants.NAME_OBJ]["Mode"] as IXVEVO.Omen.Core.Profiles.Model.DateProfile;
                                if ((tmpDateProfiles.EffectType != (Guid)tmpDateProfiles.Param["EffectType"] || tmpDateProfiles.ProfileId != (Guid)tmpDateProfiles.Param["ProfileId"]) &&
                                    (Convert.ToInt32((string)tmpDateProfiles.Param["Mode"]) == (int)SupportedMode.Custom) && this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].DisplayGroupList[1].DisplayList.Count > 0)
                                {
                                    string cachedMode = (string)tmpDateProfiles.Param[AccessoryMonitorPictureGlobalConstants.CUSTOM_TYPE];
                                    this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].DisplayGroupList[1].DisplayList[0].DisplayName = cachedMode;
                                    Logger?.For(AccessoryMonitorPictureGlobalConstants.LOGGER_NAME).Information($"selected list  : {string.Join(",", this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].DisplayGroupList[1].DisplayList.Select(x => x.DisplayName))}");
                                }
                                else
                                {
                                    this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].DisplayGroupList[1].DisplayList.Clear();

                                    if (ShowCustomDisplaySpecialAi)
                                    {
                                        string category = AccessoryMonitorPictureGlobalConstants.NAME_OBJ;
                                        var displayMode = ((int)DisplayMode.Custom).ToString();
                                        string[] specialAiInfo = CorrectModePriority().Select(x => x.GetDescription() + "_AI").ToList().ToArray();
                                        GetAccessoryMonitorBaseDisplayList(category, displayMode, specialAiInfo, 0);
                                        // Here the count is taken after the rebuild, so
                                        // DefaultModeInfo becomes the name of the last entry
                                        // added.
                                        var listLengthInit = this[category].DisplayGroupList[1].DisplayList.Count;
                                        this[category].DisplayGroupList[1].DefaultModeInfo = this[category].DisplayGroupList[1].DisplayList[listLengthInit - 1].DisplayName;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    //reset DisplayList
                    if (GetPictureModeInfo().ContainsKey(PictureModes.Movie) && GetPictureModeInfo().ContainsKey(PictureModes.Standard))
                    {
                        // The custom type recorded in the current profile's data decides the
                        // rebuild. When that data is not a DateProfile, the custom type stays an
                        // empty string and matches neither Movie nor Standard.
                        var currPictureMode = ToPictureMode(DisplayMode.Custom);
                        var customType = CommonService.LightingEffectsService.GetCurrentProfile().GetProfileData() as IXVEVO.Omen.Core.Profiles.Model.DateProfile;
                        string customTypeData = "";
                        if (customType != null)
                        {
                            customTypeData = (string)customType.Param[AccessoryMonitorPictureGlobalConstants.CUSTOM_TYPE];
                        }

                        // Suppose firmware reports enhancement on for the current custom picture
                        // mode and the custom type is neither Movie nor Standard. Then the list is
                        // rebuilt with the first picture mode whose firmware level is Off, and
                        // FirstOrDefault yields the enum's default value if none is Off. When
                        // enhancement is Off and the type is neither, nothing is added.
                        if ((HPEnhanceLevel)Enum.Parse(typeof(HPEnhanceLevel), GetPictureModeInfo()[currPictureMode].HPEnhanceLevelFirmware) != HPEnhanceLevel.Off && customTypeData != PictureModes.Movie.GetDescription() &&
                            customTypeData != PictureModes.Standard.GetDescription())
                        {
                            var tmpDefaultMode = GetPictureModeInfo().Where(pair => pair.Value.HPEnhanceLevelFirmware == HPEnhanceLevel.Off.ToString()).Select(pair => pair.Key).ToList().FirstOrDefault();
                            GetAccessoryMonitorBaseDisplayList(AccessoryMonitorPictureGlobalConstants.NAME_OBJ, ((int)DisplayMode.Custom).ToString(), new List<string> { tmpDefaultMode.GetDescription() }, 0);
                        }
                        else if (customTypeData == PictureModes.Movie.GetDescription() || customTypeData == PictureModes.Standard.GetDescription())
                        {
                            // A Movie or Standard custom type is kept as the single rebuilt entry.
                            GetAccessoryMonitorBaseDisplayList(AccessoryMonitorPictureGlobalConstants.NAME_OBJ, ((int)DisplayMode.Custom).ToString(), new List<string> { customTypeData }, 0);
                        }

                        GetPictureModeInfo();
                    }
                    else if (GetPictureModeInfo().ContainsKey(PictureModes.Gaming))
                    {
                        var currPictureMode = ToPictureMode(DisplayMode.Custom);
                        // On Gaming-only monitors the custom entry is set to Gaming only while
                        // firmware enhancement for the current custom mode is not Off.
                        if ((HPEnhanceLevel)Enum.Parse(typeof(HPEnhanceLevel), GetPictureModeInfo()[currPictureMode].HPEnhanceLevelFirmware) != HPEnhanceLevel.Off)
                        {
                            GetAccessoryMonitorBaseDisplayList(AccessoryMonitorPictureGlobalConstants.NAME_OBJ, ((int)DisplayMode.Custom).ToString(), new List<string> { PictureModes.Gaming.GetDescription() }, 0);
                        }

                        GetPictureModeInfo();
                    }
                    DisplayMode originDisplay = (DisplayMode)Enum.Parse(typeof(DisplayMode), this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ]["Mode"]);
                    SelectedDefaultDisplayMode(originDisplay);
                    SelectedCustomMode(DisplayMode.Custom, false);
                }
            }

            // A current profile named "Unavailable" skips the Off check and only calls OnUpdate.
            if (CommonService.LightingEffectsService.GetCurrentProfile().Name == "Unavailable")
            {
                OnUpdate(AccessoryMonitorPictureGlobalConstants.NAME_OBJ);
            }
            else
            {
                // The common Off mode value decides what happens next. Only an explicit false
                // leads to the rebuild and OnUpdate, while null or true sets the Off description
                // and skips OnUpdate.
                object commonProfileModeOff = CommonService.LightingEffectsService.GetCurrentProfile().GetCommonModeValue((short)ProfileMode.Off);
                Logger?.For(AccessoryMonitorPictureGlobalConstants.LOGGER_NAME).Information("commonProfileModeOffValue: " + commonProfileModeOff);
                if (commonProfileModeOff != null && (bool)commonProfileModeOff == false)
                {
                    // These are the same rebuild rules as the reset branch above, applied here for
                    // the current profile.
                    if (GetPictureModeInfo().ContainsKey(PictureModes.Movie) && GetPictureModeInfo().ContainsKey(PictureModes.Standard))
                    {
                        var currPictureMode = ToPictureMode(DisplayMode.Custom);
                        var customType = CommonService.LightingEffectsService.GetCurrentProfile().GetProfileData() as IXVEVO.Omen.Core.Profiles.Model.DateProfile;
                        string customTypeData = "";
                        if (customType != null)
                        {
                            customTypeData = (string)customType.Param[AccessoryMonitorPictureGlobalConstants.CUSTOM_TYPE];
                        }

                        if ((HPEnhanceLevel)Enum.Parse(typeof(HPEnhanceLevel), GetPictureModeInfo()[currPictureMode].HPEnhanceLevelFirmware) != HPEnhanceLevel.Off && customTypeData != PictureModes.Movie.GetDescription() &&
                            customTypeData != PictureModes.Standard.GetDescription())
                        {
                            var tmpDefaultMode = GetPictureModeInfo().Where(pair => pair.Value.HPEnhanceLevelFirmware == HPEnhanceLevel.Off.ToString()).Select(pair => pair.Key).ToList().FirstOrDefault();
                            GetAccessoryMonitorBaseDisplayList(AccessoryMonitorPictureGlobalConstants.NAME_OBJ, ((int)DisplayMode.Custom).ToString(), new List<string> { tmpDefaultMode.GetDescription() }, 0);
                        }
                        else if (customTypeData == PictureModes.Movie.GetDescription() || customTypeData == PictureModes.Standard.GetDescription())
                        {
                            GetAccessoryMonitorBaseDisplayList(AccessoryMonitorPictureGlobalConstants.NAME_OBJ, ((int)DisplayMode.Custom).ToString(), new List<string> { customTypeData }, 0);
                        }

                        GetPictureModeInfo();
                        DisplayMode originDisplay = (DisplayMode)Enum.Parse(typeof(DisplayMode), this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ]["Mode"]);
                        SelectedDefaultDisplayMode(originDisplay);
                        SelectedCustomMode(DisplayMode.Custom, false);
                    }
                    else if (GetPictureModeInfo().ContainsKey(PictureModes.Gaming))
                    {
                        var currPictureMode = ToPictureMode(DisplayMode.Custom);
                        if ((HPEnhanceLevel)Enum.Parse(typeof(HPEnhanceLevel), GetPictureModeInfo()[currPictureMode].HPEnhanceLevelFirmware) != HPEnhanceLevel.Off)
                        {
                            GetAccessoryMonitorBaseDisplayList(AccessoryMonitorPictureGlobalConstants.NAME_OBJ,
                                                               ((int)DisplayMode.Custom).ToString(), new List<string> { PictureModes.Gaming.GetDescription() }, 0);
                        }

                        GetPictureModeInfo();
                        DisplayMode originDisplay = (DisplayMode)Enum.Parse(typeof(DisplayMode), this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ]["Mode"]);
                        SelectedDefaultDisplayMode(originDisplay);
                        SelectedCustomMode(DisplayMode.Custom, false);
                    }

                    OnUpdate(AccessoryMonitorPictureGlobalConstants.NAME_OBJ);
                }
                else
                {
                    string objectName = AccessoryMonitorPictureGlobalConstants.NAME_OBJ;
                    this[objectName].FeatureDescription = EnabledDisplayModes.Off.GetDescription();
                }
            }

            // Empty picture mode info forces the Off description, whatever the branches above set.
            if (GetPictureModeInfo().Count == 0)
            {
                this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].FeatureDescription = EnabledDisplayModes.Off.GetDescription();
            }

            // The handler is attached only after all the assignments above, so
            // FeatureCategory_PropertyChangedAction does not run for the refresh's own changes.
            // The removal at the start keeps it from being attached twice.
            this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].PropertyChangedAction += FeatureCategory_PropertyChangedAction;
            // UpdateFinished is set last, after the handler is attached again.
            this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ].UpdateFinished = true;
            // The effects and profile models are serialized with Json.NET only for logging.
            Logger?.For(AccessoryMonitorPictureGlobalConstants.LOGGER_NAME).Information("Current Effects Model: " + JsonConvert.SerializeObject(((IModuleModelMapping)this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ]).GetEffectsModel()));
            Logger?.For(AccessoryMonitorPictureGlobalConstants.LOGGER_NAME).Information("Current Profile Model: " + JsonConvert.SerializeObject(((IModuleModelMapping)this[AccessoryMonitorPictureGlobalConstants.NAME_OBJ]).GetProfileModel()));
            Logger?.For(AccessoryMonitorPictureGlobalConstants.LOGGER_NAME).Information($"AccessoryMonitorPicture: End Updating");
        }
    }
}

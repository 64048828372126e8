/*
 * Drives the monitor picture-mode page: it builds the mode menu, shows each mode's title,
 * description and preview image, and decides whether the Reset menu is enabled. SetModeSelection
 * is the central path. It unchecks every menu item, checks the one whose MenuData matches the
 * mode, then calls ShowModeDetail and SetCommonButtonStatus. GetModeDisplayContent has to run
 * before any selection, because ShowModeDetail reads the dictionaries it fills. RefreshSetting
 * applies a mode, an enhance level and per-mode values together, with the _isRefreshing flag
 * raised while it does.
 */
using IXVEVO.Omen.AccessoryMonitorPictureModule.Models;
using IXVEVO.Omen.AccessoryMonitorPictureModule.Properties;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public partial class AccessoryMonitorPictureBaseViewModelV2 : AccessoryMonitorBaseViewModel
    {
        #region override protected function

        /// <summary>
        /// Set the status of [Reset], [Set As] and [Save] button
        /// </summary>
        protected virtual void SetCommonButtonStatus()
        {
            bool commonMenuEnable = false;
            if (_model.SupportDataByEachMode)
            {
                // Both the default and the applied settings for the applied mode are serialized to
                // JSON and compared as strings, so a difference in any serialized field enables
                // Reset; since the flag starts false, the |= acts as a plain assignment.
                commonMenuEnable |= (string)JsonConvert.SerializeObject(_model.GetDefaultSettingsData()[_appliedData]) != JsonConvert.SerializeObject(_appliedSettingsData[_appliedData]);
                // For HP_ENHANCE, any enhance level other than LOW also enables Reset, even when
                // the serialized data matches the defaults.
                if (_appliedData == PictureModes.HP_ENHANCE)
                {
                    commonMenuEnable = commonMenuEnable || (EnhanceLevel != HPEnhanceLevel.LOW);
                }
            }
            else
            {
                // Without per-mode data only the mode itself is compared: Reset is enabled when
                // the model's default mode differs from the applied one.
                commonMenuEnable = _model.GetDefaultData(_appliedData) != _appliedData;
            }


            CommonButtonDataContext.ResetButton.MenuEnabled = commonMenuEnable;
        }

        protected virtual void ShowModeDetail(PictureModes mode)
        {
            // The indexers throw KeyNotFoundException for a mode missing from the tables. The base
            // tables cover only the seven standard modes, so any other mode shown here needs
            // entries added to them.
            ModeDescriptionTitleText = _modeDescriptionTitleTable[mode];
            ModeDescriptionText = _modeDescriptionTable[mode];
            if (mode == PictureModes.HP_ENHANCE)
            {
                // The HP_ENHANCE preview is chosen by the current EnhanceLevel rather than by the
                // mode, so the picture follows the slider level.
                PreviewImage = _enhancePreviewImageTable[EnhanceLevel];
            }
            else
            {
                PreviewImage = _modePreviewImageTable[mode];
            }

            EnhanceSliderVisible = mode == PictureModes.HP_ENHANCE;
            // Only GamingCustom3 gets the custom detail panel; every other mode shows the normal
            // one.
            ShowCustomDetail = mode == PictureModes.GamingCustom3;
            ShowNormalDetail = !ShowCustomDetail;

            // User-defined modes (numeric value 100 or more) hide the custom settings and the
            // Reset menu; the early return keeps the lines below from showing them again.
            if (IsUserDefinedMode(mode))
            {
                CustomSettingsVisible = false;
                CommonButtonDataContext.ResetButton.MenuVisibility = false;
                return;
            }
            CustomSettingsVisible = true;
            CommonButtonDataContext.ResetButton.MenuVisibility = true;
        }

        protected virtual void SetModeSelection(PictureModes selectMode)
        {
            // NONE returns before anything is cleared, so the current checks and details stay as
            // they were.
            if (selectMode == PictureModes.NONE)
            {
                return;
            }

            //Clear all selection
            foreach (IMenuItem menu in ModeMenuCollection)
            {
                menu.MenuChecked = false;
            }

            //Select target mode
            ModeMenuCollection.Where(i => i.MenuData.ToString() == selectMode.ToString()).First().MenuChecked = true;

            // The match above compares MenuData with the enum name that GetModeMenu stored. First
            // throws InvalidOperationException when no menu item carries the mode. Details and
            // button status are refreshed only after the new check is set.
            ShowModeDetail(selectMode);
            SetCommonButtonStatus();
        }

        /// <summary>
        /// The base version does nothing and completes at once; derived classes supply the click
        /// behaviour.
        /// </summary>
        protected virtual async System.Threading.Tasks.Task ModeMenuClick(string obj)
        {
            await Task.CompletedTask;
        }

        protected virtual ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            // The list order is the order in which the seven standard modes appear in the menu.
            return new ObservableCollection<IMenuItem>
            {
                GetModeMenu(Resources.Text_Standard,PictureModes.STANDARD),
                GetModeMenu(Resources.Text_Gaming,PictureModes.GAMING),
                GetModeMenu(Resources.Text_Cinema,PictureModes.CINEMA),
                GetModeMenu(Resources.Text_Vivid,PictureModes.VIVID),
                GetModeMenu(Resources.Text_Warm,PictureModes.WARM),
                GetModeMenu(Resources.Text_Cool,PictureModes.COOL),
                GetModeMenu(Resources.Text_LowBlueLight,PictureModes.LOW_BLUE_LIGHT),
            };
        }
        protected MenuItem GetModeMenu(string name, PictureModes mode)
        {
            // Every mode item shares this group name, which places them in one menu group.
            var group = "DisplayPictureModeGroup";
            var MenuVisibility = true;
            // A user-defined mode still gets a menu item, but the item is created hidden.
            if (IsUserDefinedMode(mode))
            {
                MenuVisibility = false;
            }
            // MenuData holds the enum name as a string, which SetModeSelection later matches
            // against selectMode.ToString().
            var menu = new MenuItem()
            {
                MenuName = name,
                MenuCommand = ModeMenuClickCommand,
                MenuData = mode.ToString(),
                MenuStyle = AccessoryMonitorPictureResourceHelper.ResourceDictionary["DisplayModeMenuButtonStyle"] as Style,
                MenuGroupName = group,
                MenuVisibility = MenuVisibility

            };
            return menu;
        }

        protected virtual void GetModeDisplayContent()
        {
            _modeDescriptionTitleTable = new Dictionary<PictureModes, string>
            {
                {PictureModes.STANDARD, Resources.Text_StandardMode },
                { PictureModes.GAMING,Resources.Text_GamingMode },
                { PictureModes.CINEMA,Resources.Text_CinemaMode },
                { PictureModes.VIVID,Resources.Text_VividMode },
                { PictureModes.WARM,Resources.Text_WarmMode },
                { PictureModes.COOL,Resources.Text_CoolMode },
                { PictureModes.LOW_BLUE_LIGHT, Resources.Text_LowBlueLightMode}
            };

            _modeDescriptionTable = new Dictionary<PictureModes, string>
            {
                {PictureModes.STANDARD,Resources.Text_StandardDescription },
                { PictureModes.GAMING,Resources.Text_GamingDescription },
                {  PictureModes.CINEMA,Resources.Text_CinemaDescription},
                { PictureModes.VIVID,Resources.Text_VividModeDescription },
                {PictureModes.WARM,Resources.Text_WarmDescription },
                { PictureModes.COOL,Resources.Text_CoolDescription },
                { PictureModes.LOW_BLUE_LIGHT, Resources.Text_LowBlueLightDescription}
            };
            // These are WPF pack URIs pointing to image resources in this assembly's Assets
            // folder, keyed by the same seven modes as the text tables.
            _modePreviewImageTable = new Dictionary<PictureModes, string>()
            {
                {PictureModes.STANDARD, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png" },
                {PictureModes.GAMING, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_gaming mode@3x.png" },
                {PictureModes.CINEMA, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_movie mode@3x.png" },
                {PictureModes.VIVID, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_vivid mode@3x.png" },
                { PictureModes.WARM, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_warm mode@3x.png" },
                { PictureModes.COOL, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_cool mode@3x.png" },
                { PictureModes.LOW_BLUE_LIGHT, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_low blue light mode@3x.png" }
            };

        }
        protected void RefreshSetting(PictureModes mode, HPEnhanceLevel level,
            Dictionary<PictureModes, PictureDataInfo> pictureDataInfo)
        {
            _isRefreshing = true;
            // The selection runs before EnhanceLevel is assigned, so ShowModeDetail and
            // SetCommonButtonStatus read the previous level during this call.
            SetModeSelection(mode);
            EnhanceLevel = level;
            // Per-mode brightness and RGB gains are copied only when the model keeps data per mode
            // and a dictionary is given; the dictionary must contain the selected mode or the
            // indexer throws.
            if (_model.SupportDataByEachMode && (pictureDataInfo != null))
            {
                DisplayBrightness = pictureDataInfo[mode].Brightness;
                DisplayGainR = pictureDataInfo[mode].GainR;
                DisplayGainG = pictureDataInfo[mode].GainG;
                DisplayGainB = pictureDataInfo[mode].GainB;
            }
            _isRefreshing = false;
        }

        protected override void ReceivedHDRStatusEvent(Dictionary<IntPtr, OnOffSwitch> dictionary)
        {
            base.ReceivedHDRStatusEvent(dictionary);

            // After the base class processes the event, the blocking page is shown exactly when
            // HDR is reported on.
            HDRBlockPageVisible = HDREnable.Value;
        }
        /// <summary>
        /// Does nothing and completes at once.
        /// </summary>
        private async System.Threading.Tasks.Task MouseUp(object obj)
        {
            await Task.CompletedTask;
        }
        #endregion

        #region virtual protected function
        /// <summary>
        /// Check the input mode is user defined mode or not
        /// </summary>
        /// <param name="mode"></param>
        /// <returns>
        /// true:User defined mode
        /// false:Others
        /// </returns>
        protected virtual bool IsUserDefinedMode(PictureModes mode)
        {
            // A mode counts as user-defined by numeric value alone: for example, 99 returns false
            // and 100 returns true.
            if((int)mode >= 100)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The base check does nothing and completes at once.
        /// </summary>
        protected virtual async Task UserDefinedModeExistCheck()
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// Refreshes the page frame after a reload: every binding of this page reads its value
        /// again.
        /// </summary>
        protected virtual void RefreshFrame(object obj)
        {
            RaisePropertyChanged(string.Empty);
        }
        #endregion
    }
}

/*
 * Drives the shared Reset, Save, Apply, Cancel and Exit buttons of the accessory monitor lighting
 * page, and keeps the Reset button and the brightness control in line with the applied lighting
 * mode. CommonButtonClick first closes the stacked windows and then acts on the button's text.
 * Confirmation boxes call CommonButtonClick again with a follow-up command. RefreshSetting writes
 * the applied lighting state on the UI dispatcher. UpdateBreathingPreviewColor seeds a breathing
 * zone's preview colour from a value stored in the current user's registry.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using Prism.Mvvm;
using Prism.Events;
using Prism.Ioc;
using Microsoft.Win32;
using IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Logger;
using LanguagePack = IXVEVO.Omen.AccessoryMonitorLightingModule.Properties.Resources;


namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    public partial class AccessoryMonitorLightingControlBaseViewModelV2 : AccessoryMonitorBaseViewModel, IOmenWindowEventAware
    {
        private void UpdateBreathingPreviewColor(LightingZone zone, AccessoryMonitorLightingInfo info)
        {
            // Only a Breathing animation takes a preview colour here; any other data or effect
            // leaves the zone's preview untouched.
            if (info.Data is AnimationInfo animationInfo && animationInfo.Effect == AnimationEffect.Breathing)
            {
                String profileName = "#FFFFFFFF";
                String profileRootName;
                // CreateSubKey opens the per-product key under the current user and creates it if
                // it is missing, so a first run falls back to the default below.
                using (dynamic _storageKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\" + _model.GetProfileRootName(_displayProduct)))
                {
                    // The value name is per zone, so each zone keeps its own last static colour. A
                    // missing value yields the opaque white default string.
                    profileRootName = _storageKey.GetValue("LastStaticColor" + zone.ToString(), profileName) as string;
                    LightingInfoDataSet[zone].SetLightingPreviewColor((Color)ColorConverter.ConvertFromString(profileRootName));
                    _storageKey.Close();
                }
            }
        }

        public virtual async Task CommonButtonClick(Object obj)
        {
            // Every stacked window except the action panel is closed before any command runs,
            // including for unknown commands that match no case.
            foreach (var w in ViewHelper.GetWindowStackOrderByZIndex())
            {
                if (!(w is AccessoryMonitorActionPanel))
                {
                    w.Close();
                }
            }
            switch (obj.ToString())
            {
                case "Reset":
                    BrightnessChangeEnable = false;
                    CommonButtonDataContext.ResetButton.MenuEnabled = false;
                    // GameResponse forces the apply-all flag to true even when it is currently
                    // off. needNavigate is false, so breathing data is kept as is.
                    RefreshSetting(AppliedLightingInfo[AppliedMode], ApplyAllZonesLighting || AppliedMode == LightingMode.GameResponse, false);
                    // If the user confirms, the box's action feeds "Reset" back into this method.
                    AccessoryMonitorMessageBox.Show(
                        action: (x) => CommonButtonClick("Reset"),
                        title: LanguagePack.ResetAccessoryMonitorSettingsDescription1,
                        content: LanguagePack.ResetAccessoryMonitorSettingsDescription2,
                        buttonStyle: AccessoryMonitorMessageBoxStyle.YesNo,
                        defaultResult: AccessoryMonitorMessageBoxResult.No);
                    break;
                case "Save":
                    SavePageSettings();
                    break;
                case "Apply":
                    // The confirmation only appears after ApplyPageSettings has finished.
                    await ApplyPageSettings();
                    string exitDesc1 = LanguagePack.ApplyAccessoryMonitorChangesDescription1.Replace("2030 M", "2030 m");
                    AccessoryMonitorMessageBox.Show(
                        title: exitDesc1,
                        content: LanguagePack.ApplyAccessoryMonitorChangesDescription2,
                        buttonStyle: AccessoryMonitorMessageBoxStyle.OK);
                    break;
                case "Cancel":
                    // Confirming cancel routes to "Exit", which closes the application's main
                    // window.
                    AccessoryMonitorMessageBox.Show(
                        action: (x) => CommonButtonClick("Exit"),
                        title: LanguagePack.CancelAccessoryMonitorChangesDescription1,
                        content: LanguagePack.CancelAccessoryMonitorChangesDescription2,
                        buttonStyle: AccessoryMonitorMessageBoxStyle.YesNo,
                        defaultResult: AccessoryMonitorMessageBoxResult.No);
                    break;
                case "Exit":
                    SystemCommands.CloseWindow(Application.Current.MainWindow);
                    break;
            }
        }

        protected virtual void ShowCommonButton()
        {
            // Reset is enabled when the applied info for the current mode differs from the model's
            // default for that mode, or whenever apply-all is on.
            CommonButtonDataContext.ResetButton.MenuEnabled = (!AppliedLightingInfo[AppliedMode].Equals(_model.GetDefaultLightingInfo()[AppliedMode]) || ApplyAllZonesLighting);
            CommonButtonDataContext.ResetButton.MenuVisibility = (AppliedMode == LightingMode.Breath || AppliedMode == LightingMode.Static);
            BrightnessChangeEnable = (AppliedMode != LightingMode.GameResponse);
        }

        protected virtual async Task RefreshSetting(AccessoryMonitorLightingInfo info, bool applyAllZonesStatus, bool needNavigate = false)
        {
            // Changes to bound properties are marshalled onto the UI thread; awaiting the
            // operation waits until the delegate has run.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (needNavigate == true && info.Mode == LightingMode.Breath)
                {
                    // This replaces the Data of the caller's own info object, so a breathing
                    // effect is switched off before navigation.
                    info.Data = new AnimationInfo { Effect = AnimationEffect.Off };
                }
                // The info is stored under AppliedMode, not under info.Mode.
                AppliedLightingInfo[AppliedMode] = info;
                ApplyAllZonesLighting = applyAllZonesStatus;
            }));
        }
    }
}

using IXVEVO.Omen.AccessoryMonitorDisplayModule.Models;
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Views;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorSettingControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        #region Browsable Items
        /// <summary>
        /// Builds the rename selector for the USB-C video input. MenuData "USBCVideo" identifies
        /// the input to RenameInputsSelectedChangeCommand, and each item's MenuData is the
        /// RenameInputTypes name, so the item order and names must stay in step with that enum's
        /// parsing.
        /// </summary>
        protected virtual IMenuItem GetUSBCVideoComboBox()
        {
            ComboBoxMenuItem comboBoxMenuItem = new ComboBoxMenuItem()
            {
                MenuStyle = Application.Current == null ? null : AccessoryMonitorDisplayHelper.ResourceDictionary["DisplayComboBoxStyle"] as Style,
                MenuItemContainerStyle = Application.Current == null ? null : Application.Current == null ? null : Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = RenameInputsSelectedChangeCommand,
                MenuData = "USBCVideo",
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                        {
                            new MenuItem() { MenuName = Resources.Text_Default, MenuData = RenameInputTypes.Default.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Desktop1, MenuData = RenameInputTypes.DeskTop1.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Desktop2, MenuData = RenameInputTypes.DeskTop2.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Laptop, MenuData = RenameInputTypes.Laptop.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Windows, MenuData = RenameInputTypes.Windows.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Linux, MenuData = RenameInputTypes.Linux.ToString()},
                            new MenuItem() { MenuName = Resources.Text_MacOS, MenuData = RenameInputTypes.macOS.ToString()},
                        }
            };
            return comboBoxMenuItem;
        }

        /// <summary>
        /// Same seven choices as the USB-C selector; MenuData "DisplayPort" tags the input.
        /// </summary>
        protected virtual IMenuItem GetDisplayPortComboBox()
        {
            ComboBoxMenuItem comboBoxMenuItem = new ComboBoxMenuItem()
            {
                MenuStyle = Application.Current == null ? null : AccessoryMonitorDisplayHelper.ResourceDictionary["DisplayComboBoxStyle"] as Style,
                MenuItemContainerStyle = Application.Current == null ? null : Application.Current == null ? null : Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = RenameInputsSelectedChangeCommand,
                MenuData = "DisplayPort",
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                        {
                            new MenuItem() { MenuName = Resources.Text_Default, MenuData = RenameInputTypes.Default.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Desktop1, MenuData = RenameInputTypes.DeskTop1.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Desktop2, MenuData = RenameInputTypes.DeskTop2.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Laptop, MenuData = RenameInputTypes.Laptop.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Windows, MenuData = RenameInputTypes.Windows.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Linux, MenuData = RenameInputTypes.Linux.ToString()},
                            new MenuItem() { MenuName = Resources.Text_MacOS, MenuData = RenameInputTypes.macOS.ToString()},
                        }
            };
            return comboBoxMenuItem;
        }

        /// <summary>
        /// Same seven choices; MenuData "HDMI1" tags the input.
        /// </summary>
        protected virtual IMenuItem GetHDMI1ComboBox()
        {
            ComboBoxMenuItem comboBoxMenuItem = new ComboBoxMenuItem()
            {
                MenuStyle = Application.Current == null ? null : AccessoryMonitorDisplayHelper.ResourceDictionary["DisplayComboBoxStyle"] as Style,
                MenuItemContainerStyle = Application.Current == null ? null : Application.Current == null ? null : Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = RenameInputsSelectedChangeCommand,
                MenuData = "HDMI1",
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                        {
                            new MenuItem() { MenuName = Resources.Text_Default, MenuData = RenameInputTypes.Default.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Desktop1, MenuData = RenameInputTypes.DeskTop1.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Desktop2, MenuData = RenameInputTypes.DeskTop2.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Laptop, MenuData = RenameInputTypes.Laptop.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Windows, MenuData = RenameInputTypes.Windows.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Linux, MenuData = RenameInputTypes.Linux.ToString()},
                            new MenuItem() { MenuName = Resources.Text_MacOS, MenuData = RenameInputTypes.macOS.ToString()},
                        }
            };

            return comboBoxMenuItem;
        }

        /// <summary>
        /// Same seven choices; MenuData "HDMI2" tags the input.
        /// </summary>
        protected virtual IMenuItem GetHDMI2ComboBox()
        {
            ComboBoxMenuItem comboBoxMenuItem = new ComboBoxMenuItem()
            {
                MenuStyle = Application.Current == null ? null : AccessoryMonitorDisplayHelper.ResourceDictionary["DisplayComboBoxStyle"] as Style,
                MenuItemContainerStyle = Application.Current == null ? null : Application.Current == null ? null : Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = RenameInputsSelectedChangeCommand,
                MenuData = "HDMI2",
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                        {
                            new MenuItem() { MenuName = Resources.Text_Default, MenuData = RenameInputTypes.Default.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Desktop1, MenuData = RenameInputTypes.DeskTop1.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Desktop2, MenuData = RenameInputTypes.DeskTop2.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Laptop, MenuData = RenameInputTypes.Laptop.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Windows, MenuData = RenameInputTypes.Windows.ToString()},
                            new MenuItem() { MenuName = Resources.Text_Linux, MenuData = RenameInputTypes.Linux.ToString()},
                            new MenuItem() { MenuName = Resources.Text_MacOS, MenuData = RenameInputTypes.macOS.ToString()},
                        }
            };

            return comboBoxMenuItem;
        }
        #endregion

#if OTHER_VERSION_042 // newer version: needs AccessoryMonitorService, DeviceInfo, FeatureEnum, ProfileExistsAsync, which no file holds; the current model reads RenameInputsSupport/ProfileSupport itself, so SetFeatureStatus reruns the MPRT/intensity/HDR check of .DeviceChangedAndFeatureLimitation.cs
        /// <summary>
        /// Both calls dereference DeviceInfo, so they need a selected device; the null-forgiving
        /// operator only silences the warning and a null DeviceInfo still throws.
        /// </summary>
        protected async Task SetFeatureStatus()
        {
            RenameInputsSupport = await AccessoryMonitorService.GetFeatureStatus(DeviceInfo!.ProductId, DeviceInfo.KeyboardId, FeatureEnum.RenameInputs);
            ProfileSupport = await ProfileExistsAsync(DeviceInfo!.ProductId);
        }
#else
        protected Task SetFeatureStatus() => FeatureLimitationCheck();
#endif
        protected void ShowCommonButton()
        {
            // Reset is enabled only while the applied settings differ from the model's defaults,
            // compared with Equals on the data object.
            CommonButtonDataContext.ResetButton.MenuEnabled = !_appliedDataInfo.Equals(_model.DefaultSettingData);
        }

        protected virtual void RefreshSetting(SettingDataInfo dataInfo)
        {
            // The update is posted to the UI dispatcher rather than run inline, because callers
            // such as DeviceChanged reach this method after an await that may not resume on the UI
            // thread. Application.Current must be non-null here, unlike in the combo box builders.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Raised for the whole batch of assignments below so that property setters can
                // tell a reload from a user edit; it is cleared only at the end of this delegate,
                // so an exception part way through leaves it set.
                _isRefreshing = true;

                ResponseTime = dataInfo.ResponseTime;
                DisplayBrightness = dataInfo.DisplayBrightness;
                DisplayContrast = dataInfo.DisplayContrast;
                ShadowBoostingSwitch = dataInfo.ShadowBoostingStatus;
                // Each ON/OFF switch value is mirrored into its checkbox flag, so the two always
                // agree after a refresh: ON gives true, and any other value gives false.
                IsCheckedShadowVision = ShadowBoostingSwitch == OnOffSwitch.ON;
                EdgeEnhancementSwitch = dataInfo.EdgeEnhancementStatus;
                IsCheckedEdgePrecision = EdgeEnhancementSwitch == OnOffSwitch.ON;
                MPRTValue = dataInfo.MPRTValue;
                AdaptiveSyncSwitch = dataInfo.AdaptiveSyncStatus;
                IsCheckedAdaptiveSync = AdaptiveSyncSwitch == OnOffSwitch.ON;
                // The four rename combo boxes are only updated when the model reports rename
                // support; otherwise they keep whatever selection they already had.
                if (_model.RenameInputsSupport)
                {
                    // The casts assume the four combo box properties hold ComboBoxMenuItem
                    // instances, as the Get*ComboBox builders create; a different IMenuItem from
                    // an override would throw InvalidCastException here.
                    UpdateRenameInputComboBox((ComboBoxMenuItem)USBCVideoComboBox, dataInfo.USBCVideoType);
                    UpdateRenameInputComboBox((ComboBoxMenuItem)DisplayPortComboBox, dataInfo.DisplayPortType);
                    UpdateRenameInputComboBox((ComboBoxMenuItem)HDMI1ComboBox, dataInfo.HDMI1Type);
                    UpdateRenameInputComboBox((ComboBoxMenuItem)HDMI2ComboBox, dataInfo.HDMI2Type);
                }

                _isRefreshing = false;
            }));
        }

#if OTHER_VERSION_042 // newer version: needs LoadState, _model_PropertyChanged, LoadingEnabled, which no file holds; built sibling: DeviceChanged in .DeviceChangedAndFeatureLimitation.cs
        /// <summary>
        /// Device change entry point. Feature support is awaited first so that the model's support
        /// flags are set before either refresh path reads them. Any exception, including one from
        /// the awaits, is logged instead of escaping the async void method.
        /// </summary>
        protected override async void DeviceChanged(DeviceChangeEventObject obj)
        {
            try
            {
                base.DeviceChanged(obj);
                await SetFeatureStatus();
                // The handler is removed before it is added, so repeated device changes leave a
                // single subscription.
                _model.PropertyChanged -= new PropertyChangedEventHandler(_model_PropertyChanged);
                _model.PropertyChanged += new PropertyChangedEventHandler(_model_PropertyChanged);
                // If the settings already loaded, the loading overlay is hidden and the loaded
                // data is shown. Otherwise the keyboard data is shown first, and saved parameters
                // are fetched afterwards.
                if (_model.RequestLoadSettingResult == LoadState.Success)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        LoadingStyleChange(false);
                        RefreshSetting(_model.RequestLoadSettingData);
                    }));
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                    {
                        RefreshSetting(_model.RequestLoadSettingKeyboardDataInfo);
                        // The loading indicator is only switched on for an active page whose
                        // device supports profiles; the saved-parameter fetch runs either way.
                        if(_model.IsActive && _model.ProfileSupport)
                        LoadingEnabled = true;
                        try
                        {
                            await _model.GetSavedParametersTask();
                        }
                        catch (Exception ex)
                        {
                            this.LogError(ex.ToString());
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                this.LogError(ex.ToString());
            }
        }
#endif

        protected override void OnProfileChanged()
        {
            this.LogInfo($@"----------[SETTING] OnProfileChanged----------");
            // The loading style is only shown when this page is active and profiles are supported,
            // so a profile change while the page is hidden does not show the overlay.
            if (IsActive && _model.ProfileSupport)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    LoadingStyleChange(true);
                }));
            }
        }
    }
}

/*
 * Presents the chassis lighting modes as a fixed menu of eleven items and reports the one the user
 * picks. Each item carries its mode's enum name in MenuData and shares one command. A click parses
 * that name back into ArgbGen2ChassisLightingMode, stores it in _currentMode and publishes it
 * through ArgbGen2ChassisLightingModeEvent. On navigation, the mode passed in the "LightingMode"
 * parameter becomes _currentMode and the matching item is marked checked. Because
 * IsNavigationTarget always returns true, the same instance and menu are reused across
 * navigations.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.Common.Events;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.Snowball
{
    public class SnowballChassisLightingControlViewModel : BindableBase, INavigationAware
    {
        private ObservableCollection<IMenuItem> _modeMenuCollection;
        private DelegateCommand<string> _modeMenuClickCommand;
        /// <summary>
        /// Holds the last mode set by a click or by navigation, and is the value
        /// UpdateModeCheckedStatus matches against.
        /// </summary>
        private ArgbGen2ChassisLightingMode _currentMode;

        public SnowballChassisLightingControlViewModel()
        {
            // At this point _currentMode still holds the enum's default value. The item checked
            // during construction is therefore the one whose mode has that underlying value, if
            // any.
            _modeMenuCollection = GetModeMenuCollection();
        }

        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get => _modeMenuCollection;
            set => SetProperty(ref _modeMenuCollection, value);
        }

        /// <summary>
        /// Compares each item's MenuData string with the current mode's name and sets MenuChecked
        /// on matches only. It never sets an item back to false, so earlier checks stay unless
        /// something else clears them.
        /// </summary>
        private void UpdateModeCheckedStatus(ObservableCollection<IMenuItem> menuItems)
        {
            foreach (var menu in menuItems)
            {
                if (menu.MenuData == _currentMode.ToString())
                {
                    menu.MenuChecked = true;
                }
            }
        }

        /// <summary>
        /// Built on first access and then shared by every menu item, so all eleven items call
        /// ModeMenuClick with their own MenuData as the argument.
        /// </summary>
        private DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(ModeMenuClick));
        
        private void ModeMenuClick(string obj)
        {
            // The argument is a name produced by ToString on an enum value, so it parses back to
            // the same mode; a string that is not a member name makes Enum.Parse throw. For
            // example, the Wave item passes "WAVE", which becomes ArgbGen2ChassisLightingMode.WAVE
            // and is published as such.
            _currentMode = (ArgbGen2ChassisLightingMode)Enum.Parse(typeof(ArgbGen2ChassisLightingMode), obj);
            // Checked state is not touched here; only _currentMode and the published event change
            // on a click.
            ArgbGen2ChassisLightingModeEvent.Instance.Publish(_currentMode);
        }
        
        private ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            ObservableCollection<IMenuItem> menuItems = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    // Items differ only in icon, label, mode and style. The OMEN item maps to
                    // VALVARA and is the only one that also sets a pressed image. The Custom item
                    // is the only one that uses the ArgbGen2LightingModeStyleV2 style. Each style
                    // lookup uses "as Style", so a resource that is not a Style leaves MenuStyle
                    // null.
                    MenuImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Snowball/Icon_OMEN.png",
                    MenuImagePressed = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Snowball/Icon_OMEN.png",
                    MenuName = Resources.Text_OMEN.ToUpper(),
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = ArgbGen2ChassisLightingMode.VALVARA.ToString(),
                    MenuEnabled = true,
                    MenuVisibility = true,
                    MenuStyle = Application.Current.Resources["ArgbGen2LightingModeStyle"] as Style,
                    MenuGroupName = "SnowballChassisNaviMode" },
                new MenuItem
                {
                    MenuImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Snowball/Icon_ColorCycle.png",
                    MenuName = Resources.Text_ColorCycle.ToUpper(),
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = ArgbGen2ChassisLightingMode.COLOR_CYCLE.ToString(),
                    MenuStyle = Application.Current.Resources["ArgbGen2LightingModeStyle"] as Style,
                    MenuEnabled = true,
                    MenuVisibility = true, 
                    MenuGroupName = "SnowballChassisNaviMode"},
                new MenuItem
                {
                    MenuImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Snowball/Icon_Breathing.png",
                    MenuName = Resources.Text_Breathing.ToUpper(),
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = ArgbGen2ChassisLightingMode.BREATHING.ToString(),
                    MenuStyle = Application.Current.Resources["ArgbGen2LightingModeStyle"] as Style,
                    MenuEnabled = true,
                    MenuVisibility = true,
                    MenuGroupName = "SnowballChassisNaviMode"},
                new MenuItem
                {
                    MenuImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Snowball/Icon_Blinking.png",
                    MenuName = Resources.Text_Blinking.ToUpper(),
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = ArgbGen2ChassisLightingMode.BLINKING.ToString(),
                    MenuStyle = Application.Current.Resources["ArgbGen2LightingModeStyle"] as Style,
                    MenuEnabled = true,
                    MenuVisibility = true, 
                    MenuGroupName = "SnowballChassisNaviMode"},
                new MenuItem
                {
                    MenuImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Snowball/Icon_Music.png",
                    MenuName = Resources.Text_Music.ToUpper(),
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = ArgbGen2ChassisLightingMode.MUSIC.ToString(),
                    MenuStyle = Application.Current.Resources["ArgbGen2LightingModeStyle"] as Style,
                    MenuEnabled = true,
                    MenuVisibility = true, 
                    MenuGroupName = "SnowballChassisNaviMode"},
                new MenuItem
                {
                    MenuImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Snowball/Icon_Spiral.png",
                    MenuName = Resources.Text_Spiral.ToUpper(),
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = ArgbGen2ChassisLightingMode.SPIRAL.ToString(),
                    MenuStyle = Application.Current.Resources["ArgbGen2LightingModeStyle"] as Style,
                    MenuEnabled = true,
                    MenuVisibility = true, 
                    MenuGroupName = "SnowballChassisNaviMode"},
                new MenuItem
                {
                    MenuImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Snowball/Icon_Wave.png",
                    MenuName = Resources.Text_Wave.ToUpper(),
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = ArgbGen2ChassisLightingMode.WAVE.ToString(),
                    MenuStyle = Application.Current.Resources["ArgbGen2LightingModeStyle"] as Style,
                    MenuEnabled = true,
                    MenuVisibility = true, 
                    MenuGroupName = "SnowballChassisNaviMode"},
                new MenuItem
                {
                    MenuImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Snowball/Icon_SystemVitals.png",
                    MenuName = Resources.Text_SystemVitals.ToUpper(),
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = ArgbGen2ChassisLightingMode.SYSTEM_VITALS.ToString(),
                    MenuStyle = Application.Current.Resources["ArgbGen2LightingModeStyle"] as Style,
                    MenuEnabled = true,
                    MenuVisibility = true, 
                    MenuGroupName = "SnowballChassisNaviMode"},
                new MenuItem
                {
                    MenuImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Snowball/Icon_Static.png",
                    MenuName = Resources.Text_Static.ToUpper(),
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = ArgbGen2ChassisLightingMode.STATIC.ToString(),
                    MenuStyle = Application.Current.Resources["ArgbGen2LightingModeStyle"] as Style,
                    MenuEnabled = true,
                    MenuVisibility = true, 
                    MenuGroupName = "SnowballChassisNaviMode"},
                new MenuItem
                {
                    MenuImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Snowball/Icon_Custom.png",
                    MenuName = Resources.Text_Custom.ToUpper(),
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = ArgbGen2ChassisLightingMode.CUSTOM.ToString(),
                    MenuStyle = Application.Current.Resources["ArgbGen2LightingModeStyleV2"] as Style,
                    MenuEnabled = true,
                    MenuVisibility = true, 
                    MenuGroupName = "SnowballChassisNaviMode"},
                new MenuItem
                {
                    MenuImage = "/IXVEVO.Omen.ArticunoLightingModule;component/Assets/Snowball/Icon_Off.png",
                    MenuName = Resources.Text_Off.ToUpper(),
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = ArgbGen2ChassisLightingMode.OFF.ToString(),
                    MenuStyle = Application.Current.Resources["ArgbGen2LightingModeStyle"] as Style,
                    MenuEnabled = true,
                    MenuVisibility = true, 
                    MenuGroupName = "SnowballChassisNaviMode"}
            };

            // Marks the item for the current mode before the collection is returned and assigned
            // to the backing field.
            UpdateModeCheckedStatus(menuItems);
            return menuItems;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Navigation must supply "LightingMode" boxed as this enum; a missing or differently
            // typed value makes the cast throw before the menu is touched.
            _currentMode = (ArgbGen2ChassisLightingMode)navigationContext.Parameters["LightingMode"];
            // Works on the existing collection rather than rebuilding it, so an item checked on an
            // earlier visit keeps MenuChecked set alongside the new one.
            UpdateModeCheckedStatus(ModeMenuCollection);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this instance for any navigation to its view, so
            // OnNavigatedTo runs on the existing menu instead of on a new view model.
            return true;
        }

        /// <summary>
        /// Nothing is saved on leaving; _currentMode keeps its value until the next click or
        /// OnNavigatedTo overwrites it.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}

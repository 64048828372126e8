/*
 * ARGB indicator lighting view model that exposes three zones, ARGB_1 to ARGB_3, on top of the
 * shared lighting base class. It replaces the base color pickers with a horizontal static picker
 * and a vertical animation picker, and wires their change events back to the handlers. The
 * animation picker offers only Right and Left directions and a fixed effect list. Animation
 * changes pass through an override that toggles the direction setting before the base handler
 * runs. UI refresh requests are answered by publishing the three zones on the Articuno lighting
 * event, with the zone combo box always shown.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.ArticunoLightingModule.Views;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Events;
using IXVEVO.Omen.OrisaLightingModule.ViewModels;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;
namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels
{
    /// <summary>
    /// ViewModel representing the lighting control for ARGB Indicators of the chassis.
    /// Inherits from the LightingControlBaseViewModel.
    /// </summary>
    public class CustomARGBLightingControlViewModel : LightingControlBaseViewModel
    {
        /// <summary>
        /// Constructor for the CustomARGBLightingControlViewModel.
        /// </summary>
        /// <param name="model">The IArticunoLightingControlModel representing the model.</param>
        /// <param name="eventAggregator">The IEventAggregator representing the event aggregator.</param>
        public CustomARGBLightingControlViewModel(IArticunoLightingControlModel model, IEventAggregator eventAggregator)
            : base(model, eventAggregator)
        {
        }

        /// <summary>
        /// Retrieves the collection of zone buttons.
        /// </summary>
        /// <returns>The collection of zone buttons.</returns>
        protected override ObservableCollection<IMenuItem> GetZoneButtonCollection()
        {
            // Unlike the chassis view model, styles come from the module's Models helper with
            // fixed keys. The three buttons share one group, and only ARGB_1 starts checked;
            // MenuData carries the zone enum name as text for ZoneButtonClickCommand.
            const string GROUPNAME = "zoneButton";
            ObservableCollection<IMenuItem> zoneButtonCollection = new ObservableCollection<IMenuItem>
            {
                new MenuItem { MenuName = "1", MenuCommand = ZoneButtonClickCommand, MenuData = LightingZone.ARGB_1.ToString(), MenuStyle = ArticunoLightingHelper.ResourceDictionary["ARGB1ButtonStyle"] as Style, MenuEnabled = true, MenuGroupName = GROUPNAME, MenuChecked = true, MenuVisibility = true,MenuAutomationId= "LightingARGBZones1" },
                new MenuItem { MenuName = "2", MenuCommand = ZoneButtonClickCommand, MenuData = LightingZone.ARGB_2.ToString(),MenuStyle=ArticunoLightingHelper.ResourceDictionary["ARGB2ButtonStyle"] as Style, MenuEnabled = true, MenuGroupName = GROUPNAME, MenuVisibility = true,MenuAutomationId= "LightingARGBZones2" },
                new MenuItem { MenuName = "3", MenuCommand = ZoneButtonClickCommand, MenuData = LightingZone.ARGB_3.ToString(), MenuStyle=ArticunoLightingHelper.ResourceDictionary["ARGB3ButtonStyle"] as Style, MenuEnabled = true, MenuGroupName = GROUPNAME,MenuVisibility = true,MenuAutomationId= "LightingARGBZones3" }
            };
            return zoneButtonCollection;
        }


        protected override void InitializeColorPicker()
        {
            // The picker key joins a prefix with the lighting type's name, so each lighting type
            // gets its own key string, for example ArticunoStatic followed by the type name.
            ColorPickerVM = new StaticColorPickerViewModel("ArticunoStatic" + _lightingType, Orientation.Horizontal)
            {
                BasicBorderHeight = 30
            };
            ColorPickerVM.ColorChangedEvent += ColorPickerVM_ColorChangedEvent;
            AniColorPickerVM = new ArticunoAnimationColorPickerViewModel("ArticunoLightingAni" + _lightingType, Orientation.Vertical);
            AniColorPickerVM.ColorPickerBasicColorLabel = null;
            AniColorPickerVM.BorderHeight = 13;
            AniColorPickerVM.BasicBorderHeight = 10;
            // Only two directions are offered, in this order: Right, then Left.
            AniColorPickerVM.CreateDirectionItems(new List<LedDirections>() { LedDirections.Right, LedDirections.Left });
            // Keys are the localized effect names and values are automation ids. Because a
            // collection initializer calls Add, two effect names that localize to the same text
            // would throw an ArgumentException here.
            AniColorPickerVM.CreateEffectComboBoxItems(new Dictionary<string, string>()
            {
                {IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Breathing,"LightingAnimationDropdownlistBreathing" },
                {IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_ColorCycle,"LightingAnimationDropdownlistColorCycle" },
                {IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Blinking,"LightingAnimationDropdownlistBlinking" },
                {IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_AudioPulse,"LightingAnimationDropdownlistAudioPulse" },
                {IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_SystemVitals,"LightingAnimationDropdownlistSystemVitals" },
                {IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Wave ,"LightingAnimationDropdownlistWave" },
                {IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Spiral,"LightingAnimationDropdownlistSpiral" }
            });

            // AniDataChangedEvent reaches the override below, which runs the direction check
            // before the base handling.
            AniColorPickerVM.AniDataChangedEvent += ColorPickerVM_AniDataChangedEvent;
            AniColorPickerVM.AniSelectedEffectChangedEvent += ColorPickerVM_AniSelectedEffectChangedEvent;
        }

        /// <summary>
        /// Handles the AniDataChangedEvent event of the ColorPickerVM class.
        /// </summary>
        /// <param name="obj">The LightingAnimationData object representing the data of the dynamic color picker.</param>
        protected override void ColorPickerVM_AniDataChangedEvent(LightingAnimationData obj)
        {
            // The direction setting is shown only for effect values 5 and 6 and hidden for every
            // other value. It is updated before the base handler runs, so the picker's visibility
            // already reflects the new effect during base processing.
            bool isDirection = obj.Effect == 5 || obj.Effect == 6;
            AniColorPickerVM.DirectionSettingVisible = isDirection;

            base.ColorPickerVM_AniDataChangedEvent(obj);
        }


        /// <summary>
        /// Ignores its argument and publishes the three ARGB zones with the current lighting type.
        /// Unlike the chassis view model, the combo box is shown regardless of wake/sleep mode.
        /// </summary>
        protected override void UpdateUIConfiguration(LightingChangedData obj)
        {
            ObservableCollection<IMenuItem> menuItems = new()
            {
                new MenuItem { MenuData = LightingZone.ARGB_1.ToString(), MenuVisibility = true },
                new MenuItem { MenuData = LightingZone.ARGB_2.ToString(), MenuVisibility = true },
                new MenuItem { MenuData = LightingZone.ARGB_3.ToString(), MenuVisibility = true }

            };

            ArticunoLightingEvent<LightingChangedData>.Instance.Publish(new LightingChangedData
            {
                UpdateUIConfiguration = true,
                ComboBoxItemSource = menuItems,
                LightingType = _lightingType,
                ComboBoxVisible = true,
                BrightnessVisible = true,
                Broadcaster = Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.LightingTabChanged
            });
        }
    }
}

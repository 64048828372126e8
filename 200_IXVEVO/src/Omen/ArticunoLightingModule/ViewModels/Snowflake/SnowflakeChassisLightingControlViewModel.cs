/*
 * Lighting screen for a chassis that has a single logo zone, built on the shared lighting control
 * base. The base class calls the overrides here to build one checked logo zone button, an empty
 * top menu and a two-entry animation picker. When the user picks an animation, the combo box index
 * is mapped to an effect number, the zone's effect data is found or cloned from defaults, and the
 * picker and data handlers are refreshed. Resetting to defaults sets the logo to effect 2. A UI
 * configuration event with only the logo, and with no combo box or brightness, is published
 * whenever a configuration update is requested.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.ArticunoLightingModule.Views.Snowflake.Chassis;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.OrisaLightingModule.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using Prism.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using LightingMode = IXVEVO.Omen.Core.Model.DataStructure.Enums.LightingMode;
using ArticunoLightingHelper = IXVEVO.Omen.ArticunoLightingModule.Models.ArticunoLightingHelper;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.Snowflake
{
    public class SnowflakeChassisLightingControlViewModel : LightingControlBaseViewModel
    {
        /// <summary>
        /// Starts with a perspective view instance, so the chassis area has content before anything
        /// assigns it.
        /// </summary>
        private UIElement _chassisControl = new PerspectiveView();
        public UIElement ChassisControl
        {
            get => _chassisControl;
            set => SetProperty(ref _chassisControl, value);
        }

        public bool IsBlackCase => SnowflakeLightingHelper.IsBlack;

        public LightingZoneItem LogoZoneItem => _lightingZoneItems[LightingZone.Logo];

        /// <summary>
        /// Maps animation combo box index to effect number: 0 gives effect 0 and 1 gives effect 2.
        /// Only two items are created below, so the entry for 2 is unused by that list.
        /// </summary>
        readonly Dictionary<int, int> AniEffectMapping = new Dictionary<int, int>
        {
            {0, 0},
            {1, 2},
            {2, 2},
        };

        /// <summary>
        /// Maps effect number back to the picker index, the reverse of the mapping above, so effect
        /// 2 selects the second picker entry.
        /// </summary>
        readonly Dictionary<int, int> ColorPickerIndexMapping = new Dictionary<int, int>
        {
            {0, 0},
            {2, 1},
        };

        public SnowflakeChassisLightingControlViewModel(IArticunoLightingControlModel model, IEventAggregator eventAggregator) : base(model, eventAggregator)
        {
        }

        protected override ObservableCollection<IMenuItem> GetZoneButtonCollection()
        {
            var menuGroupName = "zoneButton";
            // A single logo button that is checked from the start, so the logo is the selected
            // zone without any click.
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = $"1",
                    MenuCommand = ZoneButtonClickCommand,
                    MenuData = LightingZone.Logo.ToString(),
                    MenuStyle = ArticunoLightingHelper.ResourceDictionary["NoctaliSingleButtonStyle"] as Style,
                    MenuEnabled = true,
                    MenuGroupName = menuGroupName,
                    MenuChecked = true,
                    MenuVisibility = true
                }
            };
        }

        protected override ObservableCollection<IMenuItem> GetTopNavMenuCollection()
        {
            return new ObservableCollection<IMenuItem>();
        }

        protected override void InitializeColorPicker()
        {
            base.InitializeColorPicker();
            //Animation combobox
            var aniEffectItems = new List<string>
            {
                Resources.Text_Breathing,
                Resources.Text_Blinking
            };
            // Item order matters: the combo box index of each text is the key used in the effect
            // mapping.
            AniColorPickerVM.CreateEffectComboBoxItems( aniEffectItems);
            AniColorPickerVM.AniSelectedEffectChangedEvent += ColorPickerVM_AniSelectedEffectChangedEvent;
        }

        /// <summary>
        /// Example: idx 1 gives effect 2. If effect 2 is missing from the zone's list, a clone of
        /// its default is added. The picker is then set to index 1, and the data changed handler is
        /// raised. An index with no mapping throws here and is only logged.
        /// </summary>
        protected override void ColorPickerVM_AniSelectedEffectChangedEvent(int idx)
        {
            try
            {
                var effect = AniEffectMapping[idx];
                LightingAnimationData aniItem = null;
                if (SelectedZoneData.EffectList.ContainsKey(effect))
                {
                    aniItem = SelectedZoneData.EffectList[effect];
                }
                else
                {
                    // Cloned so later edits to the zone's data leave the default entry unchanged.
                    aniItem = SelectedZoneData.DefaultEffectList[effect].Clone();
                    SelectedZoneData.EffectList.Add(aniItem.Effect, aniItem);
                }
                SelectedZoneData.Effect = effect;

                var idxSaveToPicker = ColorPickerIndexMapping[effect];
                AniColorPickerVM.SetSelectedIndex(idxSaveToPicker, aniItem);
                ColorPickerVM_AniDataChangedEvent(aniItem);
            }
            catch (Exception ex)
            {
                this.LogError($"ColorPickerVM_AniSelectedEffectChangedEvent exception = {ex.Message}", nameof(ColorPickerVM_AniSelectedEffectChangedEvent));
            }
        }

        /// <summary>
        /// Runs the base reset first, then puts the logo zone into effect mode with effect 2 from a
        /// cloned default.
        /// </summary>
        protected override void ResetToDefaultData(Dictionary<LightingZone, LightingZoneData> lightingDataSet)
        {
            base.ResetToDefaultData(lightingDataSet);
            var zone = LightingZone.Logo;
            var effect = 2;
            var defaultAni = lightingDataSet[zone].DefaultEffectList[effect].Clone();
            lightingDataSet[zone].Mode = LightingMode.Effect;
            lightingDataSet[zone].Effect = effect;
            lightingDataSet[zone].EffectList.Add(effect, defaultAni);
        }

        /// <summary>
        /// Ignores the incoming data and publishes a fixed configuration that lists only the logo.
        /// </summary>
        protected override void UpdateUIConfiguration(LightingChangedData obj)
        {
            var comboBoxItemSource = new ObservableCollection<IMenuItem>
            {
                new MenuItem { MenuData = "Logo", MenuVisibility = true }
            };
            ArticunoLightingEvent<LightingChangedData>.Instance.Publish(new LightingChangedData { UpdateUIConfiguration = true, ComboBoxItemSource = comboBoxItemSource, LightingType = _lightingType, ComboBoxVisible = false, BrightnessVisible = false, Broadcaster = Broadcaster.Device });
        }
    }
}

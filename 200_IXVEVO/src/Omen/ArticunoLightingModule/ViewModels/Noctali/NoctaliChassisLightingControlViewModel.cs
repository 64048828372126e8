/*
 * Drives the lighting panel for a chassis that exposes only the Logo zone. It offers one zone
 * button, no top navigation menu, and an animation picker limited to Breathing and Blinking. A
 * picker index goes through AniEffectMapping to an effect key. The zone's entry for that key is
 * fetched, or cloned from its defaults, and ColorPickerIndexMapping turns the effect back into a
 * picker index. Resetting to defaults puts the Logo zone into animation mode with effect 2.
 * UpdateUIConfiguration publishes a fixed configuration with the combo box and brightness hidden.
 */
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.ArticunoLightingModule.Views.Noctali.Chassis;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.OrisaLightingModule.ViewModels;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using LightingMode = IXVEVO.Omen.Core.Model.DataStructure.Enums.LightingMode;
using ArticunoLightingHelper = IXVEVO.Omen.ArticunoLightingModule.Models.ArticunoLightingHelper;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.Noctali
{
    public class NoctaliChassisLightingControlViewModel : LightingControlBaseViewModel
    {
        #region LightingControlBaseViewModel
        /// <summary>
        /// View bound for the chassis picture. The setter raises property change through
        /// SetProperty, and until something assigns it the value is the PerspectiveView created in
        /// the field initializer.
        /// </summary>
        public UIElement ChassisControl
        {
            get { return _chassisControl; }
            set { SetProperty(ref _chassisControl, value); }
        }

        /// <summary>
        /// Maps a picker effect index to the key used in the zone's EffectList and
        /// DefaultEffectList. Index 0 (Breathing) gives effect 0, while index 1 (Blinking) and
        /// index 2 both give effect 2.
        /// </summary>
        private readonly Dictionary<int, int> AniEffectMapping = new Dictionary<int, int>
        {
            { 0, 0 },
            { 1, 2 },
            { 2, 2 }
        };

        /// <summary>
        /// Goes the other way, from effect key to picker index, so effect 2 selects picker entry 1.
        /// Only effects 0 and 2 have entries; any other effect makes the lookup throw, and the
        /// handler's catch block logs it.
        /// </summary>
        private readonly Dictionary<int, int> ColorPickerIndexMapping = new Dictionary<int, int>
        {
            {0, 0},
            {2, 1},
        };

        public LightingZoneItem LogoZoneItem => _lightingZoneItems[LightingZone.Logo];

        UIElement _chassisControl = new PerspectiveView();

        public NoctaliChassisLightingControlViewModel(IArticunoLightingControlModel model, IEventAggregator eventAggregator) : base(model, eventAggregator)
        {
        }

        protected override ObservableCollection<IMenuItem> GetZoneButtonCollection()
        {
            var groupName = "zoneButton";
            // The single Logo button starts checked, so it is the selected zone when the panel
            // opens.
            var collection = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = "1",
                    MenuCommand = ZoneButtonClickCommand,
                    MenuData = LightingZone.Logo.ToString(),
                    MenuStyle = ArticunoLightingHelper.ResourceDictionary["NoctaliSingleButtonStyle"] as Style,
                    MenuEnabled = true,
                    MenuGroupName = groupName,
                    MenuChecked = true,
                    MenuVisibility = true,
                }
            };
            return collection;
        }

        protected override ObservableCollection<IMenuItem> GetTopNavMenuCollection()
        {
            return new ObservableCollection<IMenuItem>();
        }

        protected override void InitializeColorPicker()
        {
            base.InitializeColorPicker();
            // Item order fixes the indices the picker reports: Breathing is 0 and Blinking is 1,
            // which AniEffectMapping turns into effects 0 and 2.
            AniColorPickerVM.CreateEffectComboBoxItems(new List<string>
            {
                Resources.Text_Breathing,
                Resources.Text_Blinking
            });
            // Subscribed after the base setup and the item list are in place; each call to this
            // method adds one more subscription.
            AniColorPickerVM.AniSelectedEffectChangedEvent += ColorPickerVM_AniSelectedEffectChangedEvent;
        }

        protected override void ColorPickerVM_AniSelectedEffectChangedEvent(int idx)
        {
            try
            {
                // Example: choosing Blinking sends idx 1, which gives effect 2. An index missing
                // from the map throws here and ends in the catch block with nothing changed.
                var effect = AniEffectMapping[idx];
                LightingAnimationData aniData = null;
                // Reuses the zone's existing entry so earlier edits to that effect are kept; only
                // a missing effect is seeded from the defaults.
                if (SelectedZoneData.EffectList.ContainsKey(effect))
                {
                    aniData = SelectedZoneData.EffectList[effect];
                }
                else
                {
                    // Cloned so later edits change the zone's own copy and not the default entry;
                    // the clone is stored under its own Effect value.
                    aniData = SelectedZoneData.DefaultEffectList[effect].Clone();
                    SelectedZoneData.EffectList.Add(aniData.Effect, aniData);
                }
                // Set before the picker and the data-changed handler run, so both act on the
                // zone's new effect.
                SelectedZoneData.Effect = effect;
                var pickerIndex = ColorPickerIndexMapping[effect];
                AniColorPickerVM.SetSelectedIndex(pickerIndex, aniData);
                // Passes the selected data on to the handler the picker uses when animation data
                // changes.
                ColorPickerVM_AniDataChangedEvent(aniData);
            }
            catch (Exception ex)
            {
                this.LogError("ColorPickerVM_AniSelectedEffectChangedEvent exception = " + ex.Message);
            }
        }

        protected override void ResetToDefaultData(Dictionary<LightingZone, LightingZoneData> lightingDataSet)
        {
            // The base reset runs first, and the lines below then override the Logo zone's values
            // in the same set.
            base.ResetToDefaultData(lightingDataSet);

            var zone = LightingZone.Logo;
            // Effect 2 is the one the picker shows as Blinking at index 1.
            var effect = 2;
            var defaultEffect = lightingDataSet[zone].DefaultEffectList[effect].Clone();
            lightingDataSet[zone].Mode = LightingMode.Animation;
            lightingDataSet[zone].Effect = effect;
            // Dictionary.Add throws if key 2 is already in EffectList, so this relies on the base
            // reset leaving no entry under that key.
            lightingDataSet[zone].EffectList.Add(effect, defaultEffect);
        }
        #endregion

        protected override void UpdateUIConfiguration(LightingChangedData obj)
        {
            // The obj argument is not read; the configuration sent is fixed and holds one Logo
            // entry.
            var combox = new ObservableCollection<IMenuItem> { new MenuItem { MenuData = "Logo", MenuVisibility = true } };

            // Published with ComboBoxVisible and BrightnessVisible false. Broadcaster is set to
            // OrisaChassis, the same value the Orisa chassis view model sends.
            OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance
    .Publish(new LightingChangedData
    {
        UpdateUIConfiguration = true,
        ComboBoxItemSource = combox,
        LightingType = _lightingType,
        ComboBoxVisible = false,
        BrightnessVisible = false,
        Broadcaster = Broadcaster.OrisaChassis
    });
        }
    }
}

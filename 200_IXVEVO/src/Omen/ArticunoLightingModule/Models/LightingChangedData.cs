/*
 * Carries one lighting change: the zone index, lighting type and mode, brightness level, wake or
 * sleep state and a Broadcaster. It also holds flags for blocking settings, updating the UI
 * configuration and showing the combo box and brightness controls, plus the combo box items.
 */
namespace IXVEVO.Omen.ArticunoLightingModule.Models
{
    using System.Collections.ObjectModel;
    using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
    using IXVEVO.Omen.Core.Model.DataStructure.Enums;
    using IXVEVO.Omen.Core.Model.DataStructure.Enums.Lighting.McuChassis;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using LightingMode = IXVEVO.Omen.Core.Model.DataStructure.Enums.LightingMode;

    public class LightingChangedData
    {
        /// <summary>
        /// Index starts at -1 and LightingMode at the value -1, so a new instance differs from one
        /// set to index 0 or to the enum member numbered 0.
        /// </summary>
        private int _index = -1;
        private LightingMode _lightingMode = (LightingMode)(-1);
        private LightingType _lightingType;
        private bool _blockSettings;
        private bool _updateUIConfiguration;
        /// <summary>
        /// The collection starts empty rather than null, so ComboBoxItemSource can be enumerated on
        /// a new instance; its setter replaces the whole collection.
        /// </summary>
        public ObservableCollection<IMenuItem> _comboBoxItemSource = new ObservableCollection<IMenuItem>();
        private bool _comboBoxVisible;
        private bool _brightnessVisible;
        private WakeSleepMode _wakeSleepMode;

        public LightingType LightingType { get => _lightingType; set => _lightingType = value; }
        public int Index { get => _index; set => _index = value; }
        public Broadcaster Broadcaster { get; set; }
        public LightingMode LightingMode { get => _lightingMode; set => _lightingMode = value; }
        public LEDBrightnessLevel BrightnessLevel { get; set; }
        public bool BlockSetting { get => _blockSettings; set => _blockSettings = value; }
        public bool UpdateUIConfiguration { get => _updateUIConfiguration; set => _updateUIConfiguration = value; }
        public WakeSleepMode WakeSleepMode { get => _wakeSleepMode; set => _wakeSleepMode = value; }
        public ObservableCollection<IMenuItem> ComboBoxItemSource { get => _comboBoxItemSource; set => _comboBoxItemSource = value; }
        public bool ComboBoxVisible { get => _comboBoxVisible; set => _comboBoxVisible = value; }
        public bool BrightnessVisible { get => _brightnessVisible; set => _brightnessVisible = value; }
    }
}

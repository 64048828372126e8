using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessorySetting.Keyboard
{
    /// <summary>
    /// Per-accessory factory defaults; an accessory type missing from a dictionary has no default
    /// here, so indexing it throws.
    /// </summary>
    public static class FactorySettings
    {
        // Keyboard_30002_ is the Winston keyboard: it is the only keyboard with game mode and key
        // encryption (224 SettingController), and every reader (010, 224) asks for Keyboard_Winston.
        /// <summary>
        /// Gets the GameMode settings neede by the keyboard page viewmodel.
        /// </summary>
        public static readonly Dictionary<AccessoryType, OnOffSwitch>
            GameMode = new Dictionary<AccessoryType, OnOffSwitch>
            {
                {AccessoryType.Keyboard_Winston, OnOffSwitch.Off}
            };

        /// <summary>
        /// Gets the Key encryption 
        /// </summary>
        public static readonly Dictionary<AccessoryType, OnOffSwitch>
            KeyEncryption = new Dictionary<AccessoryType, OnOffSwitch>
            {
                {AccessoryType.Keyboard_Winston, OnOffSwitch.On}
            };
    }
}

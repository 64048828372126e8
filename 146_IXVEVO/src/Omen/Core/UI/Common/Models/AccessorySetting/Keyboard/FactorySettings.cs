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
        /// <summary>
        /// Gets the GameMode settings neede by the keyboard page viewmodel.
        /// </summary>
        public static readonly Dictionary<AccessoryType, OnOffSwitch>
            GameMode = new Dictionary<AccessoryType, OnOffSwitch>
            {
                {AccessoryType.Keyboard_30002_, OnOffSwitch.Off}
            };

        /// <summary>
        /// Gets the Key encryption 
        /// </summary>
        public static readonly Dictionary<AccessoryType, OnOffSwitch>
            KeyEncryption = new Dictionary<AccessoryType, OnOffSwitch>
            {
                {AccessoryType.Keyboard_30002_, OnOffSwitch.On}
            };
    }
}

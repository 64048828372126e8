using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro
{
    public static class FactorySettings
    {
        /// <summary>
        /// Lists only the OMEN-key keyboards Winston and Woody2 (MouseV8, MouseV9; 037 and 224 ask by these names). Indexing with any other type throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<AccessoryType, OmenKeyOptions> OmenKeyOption = new Dictionary<AccessoryType, OmenKeyOptions>
        {
            {AccessoryType.Keyboard_Winston, OmenKeyOptions.OmenKey }, // MouseV8
            {AccessoryType.Keyboard_Woody2, OmenKeyOptions.OmenKey }, // MouseV9
        };
    }
}

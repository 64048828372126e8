using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro
{
    public static class FactorySettings
    {
        /// <summary>
        /// Lists only MouseV8 and MouseV9. Indexing with any other type throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<AccessoryType, OmenKeyOptions> OmenKeyOption = new Dictionary<AccessoryType, OmenKeyOptions>
        {
            {AccessoryType.MouseV8, OmenKeyOptions.OmenKey },
            {AccessoryType.MouseV9, OmenKeyOptions.OmenKey },
        };
    }
}

/*
 * Value type holding a mode number, a keyboard language and a list of static-mode color entries;
 * copies of it share one list.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.Generic;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    public struct KBStaticModeData
    {
        /// <summary>
        /// mode
        /// </summary>
        public int Mode;

        public LightingConsts.KeyboardLang Language;

        public List<KBStaticModeColorData> ModeDataList;
    }
}

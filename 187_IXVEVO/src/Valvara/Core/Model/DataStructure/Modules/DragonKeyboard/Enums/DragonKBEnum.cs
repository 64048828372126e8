/*
 * Tags a keyboard message as carrying lighting (0) or macros (1) data.
 */
using System;

namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.DragonKeyboard.Enums
{
    [Serializable]
    public enum DragonKBEnum
    {
        Lighting,
        Macros
    }
}

using System;

namespace IXVEVO.Valvara.Core.Model.DataStructure.Modules.DragonKeyboard.Enums
{
    /// <summary>
    /// Marked [Serializable] so it can be carried inside MessageDragonKB.
    /// </summary>
    [Serializable]
    public enum DragonKBEnum
    {
        Lighting,
        Macros
    }
}

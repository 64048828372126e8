/*
 * Serializable message pairing a DragonKBEnum tag with a payload typed as object, so a reader must
 * cast KBData to the type the tag implies.
 */
using IXVEVO.Omen.Core.Model.DataStructure.Modules.DragonKeyboard.Enums;
using System;
using System.Windows;

namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.DragonKeyboard.Structs
{
    [Serializable]
    public struct MessageDragonKB
    {
        public DragonKBEnum KBEnum;
        public object KBData;
    }
}

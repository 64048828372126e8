/*
 * Value type wrapping one field typed as object, so it can hold any value.
 */
using System.Windows;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    public struct StaticBasicColorData
    {
        public object Data;
    }
}

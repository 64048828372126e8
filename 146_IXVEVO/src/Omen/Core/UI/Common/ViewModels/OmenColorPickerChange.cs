/*
 * A generic delegate taking one value of type T, for color picker change callbacks.
 */
namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public delegate void OmenColorPickerChange<T>(T obj);
}

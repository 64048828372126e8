/*
 * Channel indexes for red, green and blue, used to address the RGB value arrays.
 */
namespace OMENOverlay.ViewModels
{
    public class CommonColorPickerConsts
    {
        public const int Red = 0;
        public const int Green = 1;
        public const int Blue = 2;
    }
}

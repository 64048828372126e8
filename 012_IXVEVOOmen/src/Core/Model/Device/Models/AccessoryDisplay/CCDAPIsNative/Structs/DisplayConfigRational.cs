/*
 * Fraction used for rates: the value is Numerator divided by Denominator, so 60000/1000 gives 60
 * Hz.
 */
using System.Runtime.InteropServices;


namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Structs
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DisplayConfigRational
    {
        public uint Numerator;
        public uint Denominator;
    }
}

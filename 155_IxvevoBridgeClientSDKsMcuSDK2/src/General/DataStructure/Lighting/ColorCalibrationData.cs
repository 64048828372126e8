/*
 * Carries color calibration input: a flag that defaults to true, plus D65White and the CIE red,
 * green and blue reference colors.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure.Lighting;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure.Lighting
{
    public class ColorCalibrationData
    {
        public bool FWDoing = true;
        public Color D65White;
        public Color CIERed;
        public Color CIEGreen;
        public Color CIEBlue;
    }
}

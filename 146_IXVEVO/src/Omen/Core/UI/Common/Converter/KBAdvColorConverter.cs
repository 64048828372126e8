/*
 * Converts colours between HSL and six-digit hex RGB for lighting controls. Both conversions write
 * their working values into the same static fields (tmpR/G/B, rgbR/G/B, H, S, L), so each call
 * overwrites what the previous one left there. ConvertRGBtoHSL computes all three components but
 * returns only the one chosen by the SharedLightingConsts.HSL argument.
 */
using System;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    public class KBAdvColorConverter
    {
        public static BrushConverter conv = new BrushConverter ();
        public static double Svalue = 1.0;

        /// <summary>
        /// Takes H in degrees 0 to 360 and S, L as fractions 0 to 1, and returns hex without a
        /// leading '#'. Example: H=0, S=1, L=0.5 gives C=1, X=0, m=0, so "FF0000".
        /// </summary>
        public static string ConvertHSLtoRGB (double H, double S, double L)
        {
            double C = (1 - (Math.Abs ((2 * L) - 1))) * S;
            double X = C * (1 - Math.Abs (((H / 60) % 2) - 1));
            double m = L - (C / 2);


            // Range ends overlap, so the first matching branch wins; at H=60 both C and X equal C.
            // An H outside 0 to 360 matches no branch and the channel values left from the
            // previous call are used.
            if (0 <= H && H <= 60)
            {
                tmpR = C;
                tmpG = X;
                tmpB = 0;
            }
            else if (60 <= H && H <= 120)
            {
                tmpR = X;
                tmpG = C;
                tmpB = 0;
            }
            else if (120 <= H && H <= 180)
            {
                tmpR = 0;
                tmpG = C;
                tmpB = X;
            }
            else if (180 <= H && H <= 240)
            {
                tmpR = 0;
                tmpG = X;
                tmpB = C;
            }
            else if (240 <= H && H <= 300)
            {
                tmpR = X;
                tmpG = 0;
                tmpB = C;
            }
            else if (300 <= H && H <= 360)
            {
                tmpR = C;
                tmpG = 0;
                tmpB = X;
            }

            // Adding m lifts the chroma triple to the requested lightness before scaling to 0 to
            // 255.
            rgbR = (int) Math.Round (((tmpR + m) * 255), 0);
            rgbG = (int) Math.Round (((tmpG + m) * 255), 0);
            rgbB = (int) Math.Round (((tmpB + m) * 255), 0);

            string hex = string.Format ("{0:X2}{1:X2}{2:X2}", rgbR, rgbG, rgbB);
            return hex;
        }

        private static double tmpR = 0, tmpG = 0, tmpB = 0;
        private static int rgbR = 0, rgbG = 0, rgbB = 0;
        private static double H = 0, S = 0, L = 0;

        /// <summary>
        /// Takes channels 0 to 255. Returns the hue as whole degrees, brightness as a whole
        /// percent, or saturation as a fraction to two decimals. Example: 255,0,0 gives max 1, min
        /// 0, hue 0, L 0.5, S 1/(2-1-0)=1, so hue 0, brightness 50, saturation 1.
        /// </summary>
        public static double ConvertRGBtoHSL (double R, double G, double B, SharedLightingConsts.HSL HSL)
        {
            double RetValue = 0.0;
            tmpR = R / 255.0;
            tmpG = G / 255.0;
            tmpB = B / 255.0;

            double tmpMax = Math.Max (Math.Max (tmpR, tmpG), tmpB);
            double tmpMin = Math.Min (Math.Min (tmpR, tmpG), tmpB);
            double tmpDiv = tmpMax - tmpMin;

            // For a grey input tmpDiv is 0, so the hue is taken as 0.
            if (tmpDiv == 0)
            {
                H = 0;
            }
            else if (tmpMax == tmpR)
            {
                // When blue exceeds green this is negative, e.g. -30, and adding 360 turns it into
                // 330.
                H = 60 * ((tmpG - tmpB) / tmpDiv);
                if (H < 0)
                {
                    H += 360;
                }
            }
            else if (tmpMax == tmpG)
            {
                H = 60 * (((tmpB - tmpR) / tmpDiv) + 2);
            }
            else if (tmpMax == tmpB)
            {
                H = 60 * (((tmpR - tmpG) / tmpDiv) + 4);
            }

            L = (tmpMax + tmpMin) / 2;

            if (tmpDiv == 0)
            {
                S = 0;
            }
            else if (L >= 0.5)
            {
                S = tmpDiv / (2 - tmpMax - tmpMin);
            }
            else if (L < 0.5)
            {
                S = tmpDiv / (tmpMax + tmpMin);
            }

            // A saturation of 0, as for any grey input, is reported as 1, that is 100 percent.
            S = (S == 0) ? 1 : S;

            // 0~100
            S = S * 100;
            L = L * 100;
            H = (int) Math.Round (H, 0);

            if (HSL == SharedLightingConsts.HSL.Brightness)
            {
                RetValue = (int) Math.Round (L, 0);
            }
            else if (HSL == SharedLightingConsts.HSL.Hue)
            {
                RetValue = (int) Math.Round (H, 0);
            }
            else if (HSL == SharedLightingConsts.HSL.Saturation)
            {
                // Example: S of 0.456 becomes 45.6, rounds to 46 and is returned as 0.46.
                RetValue = Math.Round (S, 0) / 100;
            }
            return RetValue;
        }
    }
}

using System;

namespace SystemCleanerLib.CommonUtilities
{
    public static class SizeCaculateUtility
    {
        private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// Expresses a byte count in the largest unit (powers of 1024) that keeps the value at
        /// least 1, rounded to the given number of decimals.
        /// </summary>
        public static SizeObject ConvertSizePresent(this long size, int decimals = 2)
        {
            double value = size;
            int unit = 0;
            while (Math.Abs(value) >= 1024 && unit < Units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            value = Math.Round(value, decimals);
            return new SizeObject(size, value, Units[unit], value.ToString("0.##") + " " + Units[unit]);
        }
    }
}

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

        /// <summary>
        /// Reads a size text of the form ConvertSizePresent writes ("1.5 GB") back as whole
        /// megabytes, rounded. Text that is no such size (e.g. "-") gives 0.
        /// </summary>
        public static long ConvertStringToMB(string sizeText)
        {
            string[] parts = (sizeText ?? string.Empty).Trim().Split(' ');
            if (parts.Length != 2 || !double.TryParse(parts[0], out double value))
            {
                return 0;
            }
            int unit = Array.IndexOf(Units, parts[1].ToUpperInvariant());
            if (unit < 0)
            {
                return 0;
            }
            return (long)Math.Round(value * Math.Pow(1024, unit) / (1024 * 1024));
        }
    }
}

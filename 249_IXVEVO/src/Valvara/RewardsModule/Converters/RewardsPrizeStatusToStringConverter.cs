/*
 * Maps a RewardsPrizeStatus to fixed English text for display in bindings. The mapping is one-way
 * only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using IXVEVO.Omen.RewardsCommonLib.Enums;

namespace IXVEVO.Omen.RewardsModule.Converters
{
    /// <summary>
    /// Provides a converter that converts a <see cref="RewardsPrizeStatus"/> value into a string.
    /// </summary>
    public sealed class RewardsPrizeStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Gives a status string only when the binding asks for a string. A status bound to a
            // target of another type, such as object, gets "Invalid".
            if (value != null && targetType == typeof(string) && value is RewardsPrizeStatus prizeStatus)
            {
                switch (prizeStatus)
                {
                    case RewardsPrizeStatus.New:
                        return "New";
                    case RewardsPrizeStatus.InProgress:
                        return "In Progress";
                    case RewardsPrizeStatus.Won:
                        return "Won";
                    case RewardsPrizeStatus.Lost:
                        return "Lost";
                    default:
                        // Reached by enum values outside the four named statuses.
                        return "Invalid";
                }
            }

            return "Invalid";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any binding that tries to write back through this converter throws.
            throw new NotSupportedException("Conversion from string to RewardsPrizeStatus is not supported.");
        }
    }
}

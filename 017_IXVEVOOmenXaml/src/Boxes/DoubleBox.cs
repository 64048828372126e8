/*
 * Shares boxed instances for NaN, zero and one and boxes every other double afresh; FromObject
 * spots the shared instances by reference and unboxes anything else.
 */
namespace IXVEVO.Omen.Xaml.Boxes
{
    public static class DoubleBox
    {
        public static double FromObject(object value)
        {
            if (value == NotANumber)
            {
                return double.NaN;
            }
            else if (value == Zero)
            {
                return 0d;
            }
            else if (value == One)
            {
                return 1d;
            }
            else
            {
                return (double)value;
            }
        }

        public static object FromValue(in double value)
        {
            // NaN is tested with IsNaN because NaN never compares equal to itself, so `value ==
            // double.NaN` would always be false.
            if (double.IsNaN(value))
            {
                return NotANumber;
            }
            else if (value == 0)
            {
                return Zero;
            }
            else if (value == 1)
            {
                return One;
            }
            else
            {
                return value;
            }
        }

        public static object NotANumber { get; } = double.NaN;

        public static object Zero { get; } = 0d;

        public static object One { get; } = 1d;
    }
}

/*
 * Chooses between the two DPI converters per binding. values[0] is the value text and values[1] is
 * the parameter string: a non-empty parameter selects the parameterised converter, otherwise the
 * fixed one. The parameter is kept in a field, so ConvertBack reuses whatever the latest Convert
 * on this instance saw. Back-conversion writes the slider result as text to the first source only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    public class SliderToDpiMultiConverter : IMultiValueConverter
    {
        SliderToDpiConverter _converterV1 = new SliderToDpiConverter();
        SliderToDpiConverterV2 _converterV2 = new SliderToDpiConverterV2();
        private string _converterParam;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A non-string first value becomes null. The fixed converter then returns null,
                // and the parameterised one throws internally and returns 0.
                string value = values[0] as string;
                _converterParam = values[1] as string;
                if (!string.IsNullOrEmpty(_converterParam))
                {
                    return _converterV2.Convert(value, null, _converterParam, null);
                }

                return _converterV1.Convert(value, null, null, null);
            }
            catch (Exception) { }

            // Reached only when the try throws, for example when fewer than two values are bound.
            return 0;
        }

        /// <summary>
        /// Converts back with the last converter parameter: if that parameter exists, converter version 2 is used,
        /// otherwise version 1.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            double sliderValue = 0;

            try
            {
                if (value != null)
                {
                    if (!string.IsNullOrEmpty(_converterParam))
                    {
                        // On their own failures both converters return a boxed int 0, and unboxing
                        // that as double throws here. The catch then leaves sliderValue at 0.
                        sliderValue = (double)_converterV2.ConvertBack(value, null, _converterParam, null);
                    }
                    else
                    {
                        sliderValue = (double)_converterV1.ConvertBack(value, null, null, null);
                    }
                }
            }
            catch (Exception) { }

            // The result goes back as text to match the string read in Convert, and
            // Binding.DoNothing leaves the parameter's source untouched.
            return new object[] { sliderValue.ToString(), Binding.DoNothing };
        }
    }
}

/*
 * WPF validation rule that rejects a null or empty name and accepts any other text.
 */
using System.Globalization;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Models
{
    public class OMENDataNameValidateRule : ValidationRule
    {
        const string errorContent = "Name can't Empty!";
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Names made only of whitespace pass, and a value that is not a string makes the cast
            // throw.
            if (string.IsNullOrEmpty((string)value))
            {
                return new ValidationResult(false, errorContent);
            }

            return new ValidationResult(true, null);
        }
    }
}

/*
 * Accepts any value: Validate returns a successful result with no error content.
 */
using System.Globalization;
using System.Windows.Controls;

namespace OmenFeedback.Validators
{
    public class FilesValidator : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return new ValidationResult(true, null);
        }
    }
}

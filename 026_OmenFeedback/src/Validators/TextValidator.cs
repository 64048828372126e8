/*
 * Requires bound text to be non-empty. When given a BindingExpression, it reads the text from the
 * binding source through reflection. A null source value passes; only an empty string fails. The
 * error text is the comment message when Type is "Comment", and the name message otherwise.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using OmenFeedback.Properties;

namespace OmenFeedback.Validators
{
    public class TextValidator : ValidationRule
    {
        /// <summary>
        /// Set from the binding markup and used only to pick the error message.
        /// </summary>
        public string Type { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult validationResult = new ValidationResult(true, null);
            string inputText;

            BindingExpression bindingExpression = value as BindingExpression;
            if (bindingExpression != null)
            {
                inputText = bindingExpression.ResolvedSource.GetType().GetProperty(bindingExpression.ResolvedSourcePropertyName).GetValue(bindingExpression.ResolvedSource, null)?.ToString();
            }
            else
            {
                inputText = value.ToString();
            }

            // A null value returns the valid result, so a field that was never set shows no error
            // until it holds an empty string.
            if (inputText == null)
            {
                return validationResult;
            }

            if (string.IsNullOrEmpty(inputText))
            {
                validationResult = new ValidationResult(false, GetValidationErrorByType());
            }
            return validationResult;
        }

        private string GetValidationErrorByType()
        {
            // The comparison is exact and case-sensitive, so "comment" falls through to the name
            // message.
            if(!string.IsNullOrEmpty(Type) && Type.Equals("Comment"))
            {
                return Resources.Error_Comment;
            }
            return Resources.Error_Name;
        }
    }
}

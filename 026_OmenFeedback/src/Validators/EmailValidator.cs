/*
 * Checks an email address for a WPF binding. Validate reads the text from the binding source
 * through reflection, or takes it from the raw value. IsValidEmail then requires all four tests to
 * pass: the main pattern, no two dots in a row, at most 254 characters, and no hyphen directly
 * after the @ or directly before a later dot. A failure carries the localized Error_Email text.
 */
using OmenFeedback.Properties;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Data;

namespace OmenFeedback.Validators
{
    public class EmailValidator : ValidationRule
    {
        /// <summary>
        /// Requires at least one dot after the @, so a domain such as "mail.example.com" also
        /// matches.
        /// </summary>
        private readonly string EmailRegEx = @"^[A-Za-z0-9.$&'+=_-]{1,249}@[A-Za-z0-9-]{1,249}(?:\.[A-Za-z0-9-]{1,249})*\.[A-Za-z0-9]{2,249}$";
        private readonly string TwoPeriodsRegEx = @".*\.\..*";
        private readonly string DomainStartsWithHyphenRegex = @"^.*@-.+\..*$";
        private readonly string DomainEndsWithHyphenRegex = @"^.*@.+-\..*$";
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string inputEmail;

            BindingExpression bindingExpression = value as BindingExpression;
            if (bindingExpression != null)
            {
                // Reads the bound property from the source directly; a null value is treated as
                // an empty address.
                inputEmail = bindingExpression.ResolvedSource.GetType().GetProperty(bindingExpression.ResolvedSourcePropertyName).GetValue(bindingExpression.ResolvedSource, null)?.ToString() ?? string.Empty;
            }
            else
            {
                inputEmail = value.ToString();
            }

            if (IsValidEmail(inputEmail))
                return ValidationResult.ValidResult;
            else
                return new ValidationResult(false, Resources.Error_Email);
        }

        private bool IsValidEmail(string value)
        {
            bool matchesEmailRegex = Regex.IsMatch(value, EmailRegEx);
            bool noTwoPeriodsInARow = !Regex.IsMatch(value, TwoPeriodsRegEx);
            // Each part of the pattern may reach 249 characters, so this separate check is what
            // caps the whole address at 254.
            bool noMoreThan254Chars = value.Length <= 254;
            // For example, "a@-x.com" fails the start check and "a@x-.com" fails the end check,
            // although the main pattern allows hyphens in both places.
            bool DomainNameNotStartingOrEndingWithHyphen = !Regex.IsMatch(value, DomainEndsWithHyphenRegex) && !Regex.IsMatch(value, DomainStartsWithHyphenRegex);
            return matchesEmailRegex && noTwoPeriodsInARow && noMoreThan254Chars && DomainNameNotStartingOrEndingWithHyphen;
        }
    }
}

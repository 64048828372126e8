/*
 * WPF validation rule that checks a first-name value with the shared AccountInfoValidator. The
 * rule accepts either a BindingExpression, whose source property is read by reflection, or a plain
 * value turned into a string.
 */
using System.Windows.Controls;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Login.Management.Utilities
{
    public class FirstNameValidator : ValidationRule
    {
        public bool ValidationIndexV2 { get; set; }
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string FirstName;
            if (value is System.Windows.Data.BindingExpression)
            {
                BindingExpression exp = (BindingExpression)value;
                FirstName = exp.ResolvedSource.GetType().GetProperty(exp.ResolvedSourcePropertyName).GetValue(exp.ResolvedSource, null).ToString();
            }
            else
            {
                FirstName = value.ToString();
            }

            // An empty string gives the field-required message. More than 256 characters gives the
            // name-too-long message.
            string errMessage = AccountInfoValidator.Instance.CheckFieldsValueIsValid(AccountInfoFields.FirstName, FirstName);

            // An empty message means the value passed.
            if (errMessage.Length > 0)
            {
                return new ValidationResult(false, errMessage);
            }
            else
            {
                return ValidationResult.ValidResult;
            }
        }
    }
}

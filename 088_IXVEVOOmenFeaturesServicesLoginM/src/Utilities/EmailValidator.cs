using System.Windows.Controls;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Login.Management.Utilities
{
    /// <summary>
    /// Any non-empty message from the shared validator makes the result invalid.
    /// </summary>
    public class EmailValidator : ValidationRule
    {

        public bool ValidationIndexV2 { get; set; }
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string Email;
            if (value is System.Windows.Data.BindingExpression)
            {
                BindingExpression exp = (BindingExpression)value;
                // For a BindingExpression, the value is read back from the source property by
                // reflection. A null property value stays null and is reported as invalid.
                Email = exp.ResolvedSource.GetType().GetProperty(exp.ResolvedSourcePropertyName).GetValue(exp.ResolvedSource, null)?.ToString();
            }
            else
            {
                Email = value.ToString();
            }

            string errMessage = AccountInfoValidator.Instance.CheckFieldsValueIsValid(AccountInfoFields.Email, Email);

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

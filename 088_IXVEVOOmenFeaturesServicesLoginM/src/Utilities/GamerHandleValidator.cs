/*
 * WPF validation rule that checks a gamer handle with the shared AccountInfoValidator singleton.
 * The rule accepts either a BindingExpression, read by reflection, or a plain value.
 */
using System.Windows.Controls;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Login.Management.Utilities
{
    class GamerHandleValidator : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string GamerHandle;
            if (value is System.Windows.Data.BindingExpression)
            {
                BindingExpression exp = (BindingExpression)value;
                GamerHandle = exp.ResolvedSource.GetType().GetProperty(exp.ResolvedSourcePropertyName).GetValue(exp.ResolvedSource, null).ToString();
            }
            else
            {
                GamerHandle = value.ToString();
            }
        
            // More than 20 characters fails. Otherwise any backend error string already set on the
            // singleton is returned, even for a short handle.
            string errMessage = AccountInfoValidator.Instance.CheckFieldsValueIsValid(AccountInfoFields.GamerHandle, GamerHandle);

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

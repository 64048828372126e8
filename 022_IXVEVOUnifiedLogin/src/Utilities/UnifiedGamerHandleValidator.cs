/*
 * WPF validation rule that turns a gamer handle field's value into a ValidationResult by
 * delegating to the shared UnifiedAccountInfoValidator.
 */
using System.Windows.Controls;
using System.Windows.Data;
using IXVEVO.UnifiedLogin.ViewModels;

namespace IXVEVO.UnifiedLogin.Utilities
{
    internal class UnifiedGamerHandleValidator : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string errorMsg;
            string str = "";

            if (value is BindingExpression bindingExpr)
            {
                // When the rule receives the binding expression instead of the value, the current
                // source property is read by reflection. A null property value gives a null
                // string, which the validator rejects as "InvalidEntry".
                str = bindingExpr.ResolvedSource.GetType().GetProperty(bindingExpr.ResolvedSourcePropertyName).GetValue(bindingExpr.ResolvedSource, null)?.ToString();
            }
            else
            {
                str = value.ToString();
            }
            
            errorMsg = UnifiedAccountInfoValidator.Instance.CheckFieldsValueIsValid(UnifiedAccountInfoFields.GamerHandle, str);
            
            // Any non-empty message, including a stored server error, marks the field invalid and
            // becomes the error content.
            if (errorMsg.Length > 0)
            {
                return new ValidationResult(false, errorMsg);
            }
            else
            {
                return ValidationResult.ValidResult;
            }
        }
  
    }
}

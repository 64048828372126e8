/*
 * This WPF validation rule accepts only text that parses as a byte, 0 through 255. Null or empty
 * input fails first. Any other value that is out of range or not numeric, such as "256" or "abc",
 * fails parsing and reports "Parse Failed".
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{
    public class NumericValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string strValue = Convert.ToString(value);
            if (string.IsNullOrEmpty(strValue))
            {
                return new ValidationResult(false, "Value cannot be coverted to string.");
            }

            bool ret = false;
            string errmsg = string.Empty;
            byte val = 0;
            // Parsing uses the current culture, not the cultureInfo argument.
            if (byte.TryParse(strValue, out val))
            {
                if (val >= 0x00 && val <= 0xFF)
                {
                    ret = true;
                }
                else
                {
                    errmsg = "The input value is out of range";
                }
            }
            else
            {
                errmsg = "Parse Failed";
            }

            if (!ret)
            {
                return new ValidationResult(false, errmsg);
            }

            return new ValidationResult(true, null);
        }
    }
}

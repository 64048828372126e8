/*
 * Type converter that shows enum values by their Description attribute text when converting to
 * string, falling back to the member name when that text is missing or empty.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    public class EnumDescriptionTypeConverter : EnumConverter
    {
        public EnumDescriptionTypeConverter(Type type) : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (null != value)
                {
                    // Finds the enum field named by the value's text. A value with no single
                    // matching field, such as an undefined number or a combined flags value, gets
                    // no field and falls through to the empty string.
                    FieldInfo fi = value.GetType().GetField(value.ToString());
                    if (null != fi)
                    {
                        var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                        // if there is no description or description is null or empty
                        // return the enum value itself
                        return ((attributes.Length > 0) && (!String.IsNullOrEmpty(attributes[0].Description))) ? attributes[0].Description : value.ToString();
                    }
                }
                // This is also the result for a null value.
                return string.Empty;
            }
            // Other target types use EnumConverter's own behaviour.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

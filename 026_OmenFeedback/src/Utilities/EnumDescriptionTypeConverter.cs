/*
 * Type converter that turns enum values into display strings. It uses a member's
 * DescriptionAttribute text when that text is not empty, and the member name otherwise. Subclasses
 * such as LocalizedDescriptionAttribute also count.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OmenFeedback.Utilities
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
                if (value != null)
                {
                    // Looks up the field named by the value. A null value, or one whose text names
                    // no single field, such as an undefined number or combined flags, falls
                    // through to an empty string.
                    var fi = value.GetType().GetField(value.ToString());
                    if (fi != null)
                    {
                        var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                        return ((attributes.Length > 0) && (!string.IsNullOrEmpty(attributes[0].Description))) ? attributes[0].Description : value.ToString();
                    }
                }

                return string.Empty;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

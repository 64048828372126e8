/*
 * XAML markup extension that supplies every value of an enum type, for use as an items source.
 * Setting EnumType checks that it is an enum or a nullable enum. ProvideValue returns the enum's
 * values directly, or, for a nullable enum, a typed array that starts with a null entry.
 */
using System;
using System.Windows.Markup;
using System.Collections.Generic;

namespace OmenFeedback.Utilities
{
    public sealed class EnumerateExtension : MarkupExtension
    {
        private Type _enumType;

        public Type EnumType
        {
            get => _enumType;
            set
            {
                if (value != _enumType)
                {
                    if (null != value)
                    {
                        // Nullable<T> is unwrapped so that a nullable enum passes the check; null
                        // itself is accepted here and rejected only later, by ProvideValue.
                        Type enumType = Nullable.GetUnderlyingType(value) ?? value;
                        if (!enumType.IsEnum)
                            throw new ArgumentException("Type must be for an Enum.");
                    }

                    _enumType = value;
                }
            }
        }

        public EnumerateExtension()
        {
        }

        public EnumerateExtension(Type enumType)
        {
            EnumType = enumType;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (null == _enumType)
                throw new InvalidOperationException("The EnumType must be specified.");

            Type actualEnumType = Nullable.GetUnderlyingType(_enumType) ?? _enumType;
            Array enumValues = Enum.GetValues(actualEnumType);

            if (actualEnumType == _enumType)
                return enumValues;

            // Slot 0 is left null, as the empty choice. For A=0, B=1 the result is [null, A,
            // B].
            Array tempArray = Array.CreateInstance(_enumType, enumValues.Length + 1);
            for (int i = 0; i < enumValues.Length; i++)
                tempArray.SetValue(enumValues.GetValue(i), i + 1);
            return tempArray;
        }
    }
}

using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace IXVEVO.Omen.Xaml.Markup.Themes;

/// <summary>
/// Lets XAML writers serialize a <see cref="DynamicThemeResourceExtension" /> through its resource key constructor.
/// </summary>
public sealed class DynamicThemeResourceExtensionConverter : TypeConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destinationType) =>
        destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);

    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor) && value is DynamicThemeResourceExtension dynamicThemeResourceExtension)
        {
            return new InstanceDescriptor(typeof(DynamicThemeResourceExtension).GetConstructor(new[] { typeof(object) }), new[] { dynamicThemeResourceExtension.ResourceKey });
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}

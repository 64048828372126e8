using System;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Markup;
using IXVEVO.Omen.Xaml.Exceptions;
using IXVEVO.Omen.Xaml.Markup.Fonts;

namespace IXVEVO.Omen.Xaml.Markup;

/// <summary>
///     Markup extension that enables a font binding relative to a theme or application's dynamic font palette (e.g.
///     <c>{Binding Source={x:Static Theme:FontPalette.Primary}, Path=FontFamily}</c>).
/// </summary>
/// <seealso cref="DynamicThemeResourceExtension" />
[MarkupExtensionReturnType(typeof(BindingExpression))]
public sealed class DynamicFontExtension : MarkupExtension
{
    private FontOption _fontOption;

    /// <summary>Initializes a new instance of the <see cref="DynamicFontExtension" /> class.</summary>
    /// <param name="fontOption">The font option.</param>
    public DynamicFontExtension(FontOption fontOption)
        : this(in fontOption, FontPaletteBindingSingleton.Instance)
    {
    }

    internal DynamicFontExtension(in FontOption fontOption, IFontPaletteBinding fontPaletteSource)
    {
        // The option is kept in a field so that the settable FontOption property, which XAML uses
        // for property syntax, can replace the constructor argument.
        _fontOption = fontOption;
        FontPaletteSource = fontPaletteSource;
    }

    /// <summary>Gets the font option.</summary>
    /// <value>The font option.</value>
    [ConstructorArgument("fontOption")]
    [DefaultValue(FontOption.Primary)]
    public FontOption FontOption { get => _fontOption; set => _fontOption = value; }

    #region Markup Extension Implementation

    private IFontPaletteBinding FontPaletteSource
    {
        get;
    }

    /// <summary>Returns a value that is set on the binding target property.</summary>
    /// <param name="serviceProvider">A service provider for the markup extension, if it is needed.</param>
    /// <returns>The value that is set on the binding target property.</returns>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        serviceProvider.ThrowIfNull(nameof(serviceProvider));

        var targetType = serviceProvider.GetProvideValueTarget()?.TargetObject?.GetType();
        // When the target object is a Binding, the extension is nested inside another binding, for
        // example as its Source. A BindingExpression cannot be set there, so the raw palette value
        // is returned instead. Anywhere else, a live binding is returned so that fonts follow
        // palette changes.
        var dynamicFontExtensionBinding = targetType == typeof(Binding) ?
            FontPaletteSource.GetValue(_fontOption) :
            FontPaletteSource.GetBinding(_fontOption).ProvideValue(serviceProvider);
        return dynamicFontExtensionBinding;
    }

    #endregion
}

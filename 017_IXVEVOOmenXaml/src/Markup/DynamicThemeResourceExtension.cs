/*
 * Resolves a resource key to a theme resource that the target can follow through theme changes.
 * ProvideValue first needs a key, then searches three places in order and stops at the first hit:
 * the ambient dictionaries and styles on the XAML parse stack (following BasedOn chains), the
 * application's resource lookup, and the theme service's ThemeResources. The dictionary that was
 * found is wrapped with the key and theme service in a DynamicThemeResource. A Binding target gets
 * that resource's Value; any other target gets the result of a binding built over it. If no place
 * has the key, DependencyProperty.UnsetValue is returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xaml;
using IXVEVO.Omen.Xaml.Exceptions;
using IXVEVO.Omen.Xaml.Markup.Themes;
using IXVEVO.Omen.Xaml.Themes.Infrastructure;
using IXVEVO.Omen.Xaml.Themes.Interfaces;

namespace IXVEVO.Omen.Xaml.Markup;

/// <summary>
///     Markup extension that enables a resource to be bound that has the ability to be dynamically updated during
///     theme change operations (e.g. <c>{Theme:DynamicThemeResource TextBoxBackgroundBrush}</c>).
/// </summary>
/// <seealso cref="DynamicFontExtension" />
[MarkupExtensionReturnType(typeof(BindingExpression))]
[TypeConverter(typeof(DynamicThemeResourceExtensionConverter))]
public sealed class DynamicThemeResourceExtension : MarkupExtension
{
    /// <summary>
    /// Comes from ThemeServiceSingleton unless the internal constructor supplies it, and its
    /// ThemeResources is the last place searched.
    /// </summary>
    private readonly IThemeService _themeService;

    /// <summary>
    /// The parameterless constructor leaves this null, so XAML must set ResourceKey before
    /// ProvideValue runs.
    /// </summary>
    private object _resourceKey;

    /// <summary>Initializes a new instance of the <see cref="DynamicThemeResourceExtension" /> class.</summary>
    public DynamicThemeResourceExtension()
        : this(ThemeServiceSingleton.Instance, null!)
    {
    }

    /// <summary>Initializes a new instance of the <see cref="DynamicThemeResourceExtension" /> class.</summary>
    /// <param name="resourceKey">The resource key.</param>
    public DynamicThemeResourceExtension(object resourceKey)
        : this(ThemeServiceSingleton.Instance, resourceKey)
    {
    }

    internal DynamicThemeResourceExtension(IThemeService themeService, object resourceKey)
    {
        _themeService = themeService;
        _resourceKey = resourceKey;
    }

    /// <summary>Gets or sets the resource key.</summary>
    /// <value>The resource key.</value>
    /// <exception cref="ArgumentNullException">value</exception>
    [ConstructorArgument("resourceKey")]
    public object ResourceKey
    {
        get => _resourceKey;
        set
        {
            // Null is refused here, per the documented ArgumentNullException, so only the
            // parameterless constructor can leave the key null.
            value.ThrowIfNull(nameof(value));

            _resourceKey = value;
        }
    }

    #region Markup Extension Implementation

    /// <summary>Returns a value that is set on the binding target property.</summary>
    /// <param name="serviceProvider">A service provider for the markup extension, if it is needed.</param>
    /// <returns>The value that is set on the binding target property.</returns>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        // This catches a parameterless construction whose ResourceKey was never set.
        ResourceKey.ThrowIfNull(nameof(ResourceKey));

        var result = DependencyProperty.UnsetValue;
        // Short-circuit order sets precedence: a key in a nearby element or style dictionary hides
        // the same key in the application resources, which in turn hides the one in the theme
        // resources.
        if (FindResourceDictionary(serviceProvider, out var resourceDictionary) ||
            FindResourceInAppOrSystem(out resourceDictionary) ||
            FindResourceInThemeResources(out resourceDictionary))
        {
            var targetType = serviceProvider.GetProvideValueTarget()?.TargetObject?.GetType();
            var dynamicThemeResource = new DynamicThemeResource(resourceDictionary, ResourceKey, _themeService);
            // The same service provider goes to the inner binding, so it resolves against the same
            // target object and property.
            return targetType == typeof(Binding) ?
                dynamicThemeResource.Value :
                DynamicThemeResourceHelper.CreateDynamicThemeResourceBinding(dynamicThemeResource)
                    .ProvideValue(serviceProvider);
        }

        return result;
    }

    #endregion

    #region Resource Dictionary Lookup

    /// <summary>
    /// Searches the style's own Resources, then each BasedOn ancestor in turn. For example, if
    /// style B is BasedOn A and only A.Resources holds the key, the result is A.Resources.
    /// </summary>
    private static bool FindStyleResourceDictionary(Style style, object resourceKey,
        out ResourceDictionary? resourceDictionary)
    {
        // The out value is set before the check so a hit can return at once, and it is reset to
        // null at the end of the chain.
        resourceDictionary = style.Resources;
        var result = resourceDictionary.Contains(resourceKey);
        if (result)
        {
            return result;
        }

        if (style.BasedOn is not null)
        {
            return FindStyleResourceDictionary(style.BasedOn, resourceKey, out resourceDictionary);
        }

        resourceDictionary = null;
        return false;
    }

    private static IEnumerable<AmbientPropertyValue> GetAmbientResourcesPropertyValues(XamlSchemaContext xamlSchemaContext,
        IAmbientProvider ambientProvider)
    {
        // ResourceDictionary is asked for as an ambient type, so dictionaries on the parse stack
        // are returned as well as the listed Resources properties.
        var types = new[] { xamlSchemaContext.GetXamlType<ResourceDictionary>() };
        var xamlType = xamlSchemaContext.GetXamlType(typeof(Style));
        var properties = new[]
        {
            xamlSchemaContext.GetXamlMember<FrameworkElement>(nameof(FrameworkElement.Resources)),
            xamlSchemaContext.GetXamlMember<FrameworkContentElement>(nameof(FrameworkElement.Resources)),
            xamlType.GetMember(nameof(Style.Resources)),
            xamlType.GetMember(nameof(Style.BasedOn)),
            xamlSchemaContext.GetXamlMember<FrameworkTemplate>(nameof(FrameworkTemplate.Resources)),
            xamlSchemaContext.GetXamlMember<System.Windows.Application>(nameof(FrameworkTemplate.Resources))
        };
        // Passing null for the ceiling types means no ancestor type stops the search, and false
        // means values beyond the live parse stack are searched too.
        var containingAmbientPropertyValues =
            ambientProvider.GetAllAmbientValues(null, false, types!, properties);
        return containingAmbientPropertyValues;
    }

    private bool FindResourceDictionary(IServiceProvider serviceProvider,
        out ResourceDictionary? resourceDictionary)
    {
        // Both services are required, so ProvideValue fails with InvalidOperationException outside
        // a XAML parse context that offers them.
        if (ServiceProviderExtensions.GetService<IXamlSchemaContextProvider>(serviceProvider) is not
            { } xamlSchemaContextProvider)
        {
            throw new InvalidOperationException(
                $"Markup extension '{nameof(DynamicThemeResourceExtension)}' requires '{nameof(IXamlSchemaContextProvider)}' be implemented in the IServiceProvider for ProvideValue.");
        }

        if (ServiceProviderExtensions.GetService<IAmbientProvider>(serviceProvider) is not
            { } ambientProvider)
        {
            throw new InvalidOperationException(
                $"Markup extension '{nameof(DynamicThemeResourceExtension)}' requires '{nameof(IAmbientProvider)}' be implemented in the IServiceProvider for ProvideValue.");
        }

        foreach (var ambientPropertyValues in GetAmbientResourcesPropertyValues(xamlSchemaContextProvider.SchemaContext,
            ambientProvider))
        {
            // Ambient values that are neither a dictionary nor a style, such as unset properties,
            // match no case and are skipped.
            switch (ambientPropertyValues.Value)
            {
                case ResourceDictionary rd:
                    if (!rd.Contains(ResourceKey))
                    {
                        continue;
                    }

                    resourceDictionary = rd;
                    return true;
                // A Style arrives here through Style.BasedOn, and the search walks its whole
                // BasedOn chain.
                case Style s:
                    if (!FindStyleResourceDictionary(s, ResourceKey, out resourceDictionary))
                    {
                        continue;
                    }

                    return true;
            }
        }

        resourceDictionary = null;
        return false;
    }

    private bool FindResourceInAppOrSystem(out ResourceDictionary? resourceDictionary)
    {
        // Application.Current is null when no application is running, and then the search falls
        // through to the theme resources.
        var app = System.Windows.Application.Current;
        var result = app?.TryFindResource(ResourceKey);
        if (result is not null)
        {
            // Whatever part of the application lookup held the key, the application's own
            // Resources is the dictionary that gets wrapped.
            resourceDictionary = app?.Resources;
            return true;
        }

        resourceDictionary = null;
        return false;
    }

    private bool FindResourceInThemeResources(out ResourceDictionary? resourceDictionary)
    {
        resourceDictionary = _themeService.ThemeResources.Contains(ResourceKey)
            ? _themeService.ThemeResources
            : null;
        var result = resourceDictionary is not null;
        return result;
    }

    #endregion
}

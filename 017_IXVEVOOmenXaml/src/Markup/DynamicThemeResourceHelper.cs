using System.Windows.Data;
using IXVEVO.Omen.Xaml.Themes.Infrastructure;

namespace IXVEVO.Omen.Xaml.Markup;

/// <summary>
/// Creates theme resources and bindings that follow theme changes.
/// </summary>
public static class DynamicThemeResourceHelper
{
    /// <summary>
    /// Creates a resource for a key of the theme service's resources.
    /// </summary>
    public static DynamicThemeResource CreateDynamicThemeResource(object resourceKey) =>
        new DynamicThemeResource(ThemeServiceSingleton.Instance.ThemeResources, resourceKey, ThemeServiceSingleton.Instance);

    /// <summary>
    /// Creates a one-way binding to the resource's value.
    /// </summary>
    public static Binding CreateDynamicThemeResourceBinding(DynamicThemeResource dynamicThemeResource) =>
        new Binding(nameof(DynamicThemeResource.Value)) { Source = dynamicThemeResource, Mode = BindingMode.OneWay };
}

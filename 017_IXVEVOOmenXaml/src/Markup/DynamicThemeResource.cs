using System.Windows;
using IXVEVO.Omen.Xaml.Observables;
using IXVEVO.Omen.Xaml.Themes.EventArgs;
using IXVEVO.Omen.Xaml.Themes.Interfaces;

namespace IXVEVO.Omen.Xaml.Markup;

/// <summary>
/// A resource of a dictionary, whose <see cref="Value" /> is reported again every time the theme service applies a theme.
/// </summary>
public sealed class DynamicThemeResource : ObservableObject
{
    private readonly ResourceDictionary _resourceDictionary;

    internal DynamicThemeResource(ResourceDictionary resourceDictionary, object resourceKey, IThemeService themeService)
    {
        _resourceDictionary = resourceDictionary;
        ResourceKey = resourceKey;
        // The service outlives the resources, so it only holds them weakly.
        WeakEventManager<INotifyThemeApplied, ThemeAppliedEventArgs>.AddHandler(themeService, nameof(INotifyThemeApplied.ThemeApplied), OnThemeApplied);
    }

    public object ResourceKey { get; }

    public object Value => _resourceDictionary[ResourceKey];

    private void OnThemeApplied(object sender, ThemeAppliedEventArgs themeAppliedEventArgs) => OnPropertyChanged(nameof(Value));
}

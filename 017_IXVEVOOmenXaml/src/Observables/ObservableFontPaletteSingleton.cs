using IXVEVO.Omen.Xaml.Localization;
using IXVEVO.Omen.Xaml.Observables.Internal;

namespace IXVEVO.Omen.Xaml.Observables;

/// <summary>
/// Provides a singleton instance of <see cref="ObservableFontPalette"/>, ensuring that only one instance of the class exists throughout the application.
/// This singleton also depends on a culture observable, allowing it to reflect font changes according to the culture settings.
/// </summary>
public sealed class ObservableFontPaletteSingleton : AbstractSingleton<ObservableFontPaletteSingleton, IObservableFontPalette>
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ObservableFontPaletteSingleton"/> class.
	/// This constructor sets up a single shared instance of an observable font palette,
	/// ensuring that it is globally accessible throughout the application and used consistently
	/// across different parts of the application that require font management based on cultural changes.
	/// </summary>
	public ObservableFontPaletteSingleton() : base(new ObservableFontPalette(ObservableCultureSingleton.Instance))
	{

	}
}

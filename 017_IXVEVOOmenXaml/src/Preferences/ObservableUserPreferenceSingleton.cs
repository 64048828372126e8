namespace IXVEVO.Omen.Xaml.Preferences;

/// <summary>
/// Represents a singleton instance of <see cref="ObservableUserPreference"/>.
/// The singleton pattern ensures that only one instance of this class is created,
/// and it provides a global point of access to that instance.
/// </summary>
internal sealed class ObservableUserPreferenceSingleton : AbstractSingleton<ObservableUserPreferenceSingleton, IObservableUserPreference>
{
	/// <summary>
	/// Provides a singleton instance of the <see cref="ObservableUserPreference"/> class,
	/// ensuring that only one instance of this class exists throughout the application.
	/// </summary>
	/// <remarks>
	/// The singleton pattern is useful in scenarios where a single instance of a class needs
	/// to be shared across different parts of the application, such as in preferences management.
	/// </remarks>
	public ObservableUserPreferenceSingleton() : base(new ObservableUserPreference())
	{

	}
}

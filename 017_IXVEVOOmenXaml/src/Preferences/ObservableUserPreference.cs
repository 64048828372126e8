using Microsoft.Win32;

namespace IXVEVO.Omen.Xaml.Preferences;

/// <summary>
/// Provides an implementation for observing changes in user preferences within the system.
/// This class is sealed to prevent further inheritance and ensure its specific functionality.
/// </summary>
internal sealed class ObservableUserPreference : IObservableUserPreference
{
	/// <summary>
	/// Represents an event that is raised after a user preference or system setting has been changed.
	/// This event allows components of the system to react to changes in preferences,
	/// such as updating configurations or UI elements based on new preference values.
	/// </summary>
	public event UserPreferenceChangedEventHandler UserPreferenceChanged
	{
		// Handlers attach to the static SystemEvents event, which keeps each subscriber reachable
		// until it is removed. Every add needs a matching remove.
		add => SystemEvents.UserPreferenceChanged += value;
		// Removal only detaches a delegate equal to the one added, meaning the same method on the
		// same target.
		remove => SystemEvents.UserPreferenceChanged -= value;
	}

	/// <summary>
	/// Event that is triggered just before a user preference or system setting is
	/// about to be changed. This allows for actions to be taken in response
	/// to imminent changes in user preferences, such as adjusting user interface
	/// elements based on the new settings.
	/// </summary>
	public event UserPreferenceChangingEventHandler UserPreferenceChanging
	{
		// This uses the same forwarding as UserPreferenceChanged. The static event keeps
		// subscribers reachable until they are removed.
		add => SystemEvents.UserPreferenceChanging += value;
		remove => SystemEvents.UserPreferenceChanging -= value;
	}
}

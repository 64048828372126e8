using Microsoft.Win32;

namespace IXVEVO.Omen.Xaml.Preferences;

/// <summary>
/// Reports changes of the system user preferences.
/// </summary>
internal interface IObservableUserPreference
{
	event UserPreferenceChangedEventHandler UserPreferenceChanged;

	event UserPreferenceChangingEventHandler UserPreferenceChanging;
}

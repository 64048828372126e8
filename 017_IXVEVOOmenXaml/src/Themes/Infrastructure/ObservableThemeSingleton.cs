using IXVEVO.Omen.Xaml.Preferences;
using IXVEVO.Omen.Xaml.Themes.Interfaces;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure
{
    /// <summary>
    /// Provides a thread-safe singleton implementation of <see cref="IObservableTheme" /> which reports themes for both system (os) and application changes.
    /// Also provides the ability to listen for changes in the system theme via the <see cref="INotifySystemThemeChanged"/> and <see cref="INotifySystemThemeChanging"/>interfaces.
    /// </summary>
    public sealed class ObservableThemeSingleton : AbstractSingleton<ObservableThemeSingleton, IObservableTheme>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableThemeSingleton"/> class.
        /// </summary>
        public ObservableThemeSingleton() : base(new ObservableTheme(ObservableUserPreferenceSingleton.Instance, new SystemThemeReader()))
        {
        }
    }
}

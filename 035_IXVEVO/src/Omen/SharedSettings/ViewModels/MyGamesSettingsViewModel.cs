namespace IXVEVO.Omen.SharedSettings.ViewModels
{
    using IXVEVO.Omen.SharedSettings.Events;
    using IXVEVO.Omen.SharedSettings.Prism;
    using IXVEVO.Omen.SharedSettings.Registry;
    using global::Prism.Events;

    /// <summary>
    /// Class defines backing properties for the my games settings property page.
    /// </summary>
    public class MyGamesSettingsViewModel : BindableBase
    {
        private readonly IOmenRegistry _omenRegistry;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Initializes a new instance of <see cref="MyGamesSettingsViewModel"/>.
        /// </summary>
        /// <param name="omenRegistry">An class that allows access to HKEY_CURRENT_USER registry values.</param>
        /// <param name="eventAggregator">An instance of <see cref="IEventAggregator"/>.</param>
        public MyGamesSettingsViewModel(
            IOmenRegistry omenRegistry,
            IEventAggregator eventAggregator)
        {
            _omenRegistry = omenRegistry;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Return whether the IsGameTimeOn is set
        /// </summary>
        public bool IsGameTimeOnRegistryKey
        {
            get
            {
                // An absent value counts as 1, so tracking is on by default; the cast throws if
                // the stored value is not an int.
                return (int)_omenRegistry.GetValue(Utilities.Constants.GAME_TIME_PERMISSION_GRANTED, 1) == 1;
            }
            set
            {
                // Stored as 1 or 0 to match the getter's comparison.
                _omenRegistry.SetValue(Utilities.Constants.GAME_TIME_PERMISSION_GRANTED, value ? 1 : 0);
                // Published after the write, so subscribers reading the registry see the new
                // value; the setter raises no PropertyChanged.
                _eventAggregator.GetEvent<GameTimeTrackingToggled>().Publish(value);
            }
        }
    }
}

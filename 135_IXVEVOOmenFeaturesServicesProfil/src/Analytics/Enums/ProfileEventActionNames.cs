namespace IXVEVO.Omen.Features.Services.Profiles.Module.Analytics.Enums
{
    /// <summary>
    /// Possible Event Actions for profiles
    /// </summary>
    public enum ProfileEventActionNames
    {
        /// <summary>
        /// Button: Load icon. Eventlabel: OSC, Profile
        /// </summary>  
        Launch = 22,

        /// <summary>
        /// Create a profile
        /// </summary>
        CreateProfile = 28,

        /// <summary>
        /// Profile deletion by user
        /// </summary>
        DeleteProfile,

        /// <summary>
        /// Edit the name of a profile
        /// </summary>
        EditProfile,

        /// <summary>
        /// Assign a game to a profile
        /// </summary>
        AssignGameToProfile = 33,

        /// <summary>
        /// Change profile - button from PrimeBar BackDrop click
        /// Eventlabel: step
        /// </summary>
        ChangeProfile,

        /// <summary>
        /// Change profile to Auto mode
        /// </summary>
        ChangeToAutoMode,

        /// <summary>
        /// Change profile to Manual mode.Eventlabel: step
        /// </summary>
        ChangeToManualMode,

        /// <summary>
        /// Cloud profile sync toggle
        /// </summary>
        ToggleCloudProfileSync,

        /// <summary>
        /// Automatic profile change
        /// </summary>
        AutoChangeProfile,
    }
}

namespace IXVEVO.Omen.Features.Services.Games.Module.Enums
{
    /// <summary>
    /// Defines the different sources (globally vs. individually) that can trigger OMEN AI Toggling
    /// </summary>
    public enum OmenAIToggleSource
    {
        /// <summary>
        /// Triggered when toggling the setting in My Games Home Page
        /// </summary>
        /// <remarks>This source changes the registry settings and the Toggling for all games</remarks>
        Global,
        /// <summary>
        /// Triggered in All Games or Omen AI widget
        /// </summary>
        /// <remarks>This source only changes the Toggling stored in My Game Object</remarks>
        Individual,
    }
}

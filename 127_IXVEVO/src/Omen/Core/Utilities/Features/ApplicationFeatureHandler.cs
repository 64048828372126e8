using IXVEVO.Omen.Core.Utilities.Settings;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Enabled state is a Task, so callers await it rather than reading it at once.
    /// </summary>
    public interface IIsFeatureEnabled
    {
        Task<bool> IsEnabledTask { get; }
    }

    /// <summary>
    /// Adds a separate check that the country code is supported, also awaited.
    /// </summary>
    public interface IIsFirmwareUpdateEnabled : IIsFeatureEnabled
    {
        Task<bool> IsCountryCodeSupportedTask { get; }
    }

    /// <summary>
    /// Evaluates whether a feature is disabled or not
    /// </summary>
    public interface IIsGloballyDisabledFeatureHandler : IIsFeatureEnabledHandler
    {
        /// <summary>
        /// Gets a value that indicates whether a feature is disabled or not
        /// </summary>
        /// <param name="featureName">Name of the feature</param>
        /// <param name="isDisabledDefault">returned when the Name can't be found or the values aren't valid</param>
        /// <param name="isDisabledForProduction">returned when the Name can be found and the environment is production</param>
        /// <returns>true the feature should not be shown, otherwise false</returns>
        bool GetIsGloballyDisabledFeatureOrDefault(string featureName, bool isDisabledDefault = true, bool isDisabledForProduction = false);
    }

    /// <summary>
    /// Unlike the task members, this support flag is read synchronously.
    /// </summary>
    internal interface IIsLightStudioSupport : IIsFeatureEnabled
    {
        bool IsLightStudioSupport { get; }
    }

    /// <summary>
    /// Base of the handlers that decide whether a feature is enabled.
    /// </summary>
    public interface IIsFeatureEnabledHandler
    {
    }

    /// <summary>
    /// Enabled state of game awareness; game profiles depend on it.
    /// </summary>
    public interface IIsGameAwarenessEnabled : IIsFeatureEnabled
    {
    }

    /// <summary>
    /// Enabled state of the game launcher; game profiles depend on it.
    /// </summary>
    public interface IIsGameLauncherEnabled : IIsFeatureEnabled
    {
    }
}

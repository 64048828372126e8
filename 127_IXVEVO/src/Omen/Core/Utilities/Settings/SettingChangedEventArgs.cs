using System;
using IXVEVO.Omen.Core.Utilities.Enums;

namespace IXVEVO.Omen.Core.Utilities.Settings
{
    /// <summary>
    /// Event Arguments for the SettingChanged event
    /// </summary>
    /// <remarks>
    /// Initializes a new instance of the <see cref="SettingChangedEventArgs" /> class.
    /// </remarks>
    /// <param name="settingKey">Changed Setting Key</param>
    /// <param name="settingGroup">Subkey Group the Setting Key Value is in</param>
    /// <param name="settingChangeType">Type of change</param>
    public class SettingChangedEventArgs(string settingKey, string settingGroup, SettingChangeType settingChangeType) : EventArgs
    {
        /// <summary>
        /// Gets the Key to the setting that got changed
        /// </summary>
        public string SettingKey { get; } = settingKey;

        /// <summary>
        /// Gets the Key Group that the Setting Key value is in
        /// </summary>
        public string SettingGroup { get; } = settingGroup;

        /// <summary>
        /// Gets the Setting Change Type that it is
        /// </summary>
        public SettingChangeType SettingChangeType { get; } = settingChangeType;
    }
}

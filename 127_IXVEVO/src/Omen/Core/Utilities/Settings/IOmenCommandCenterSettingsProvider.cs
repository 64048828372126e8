using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Utilities.Settings
{
    /// <summary>
    /// Typed access to app settings by key, with an optional group; a null group is the default.
    /// </summary>
    public interface IOmenCommandCenterSettingsProvider
    {
        /// <summary>
        /// Raised when a setting changes; the args carry the change type.
        /// </summary>
        event EventHandler<SettingChangedEventArgs> SettingChangedEvent;

        /// <summary>
        /// Deletes a setting
        /// </summary>
        /// <param name="key">Key of setting to delete</param>
        /// <param name="group">Group of setting to delete</param>
        void DeleteSetting(string key, string group = null);

        /// <summary>
        /// Gets list of setting keys
        /// </summary>
        /// <param name="group">Settings group</param>
        IEnumerable<string> GetKeys(string group = null);

        /// <summary>
        /// Gets the boolean value of a specified setting
        /// </summary>
        /// <param name="key">Key of setting to get boolean value from</param>
        /// <param name="defaultValue">Default value to return if the setting does not exist</param>
        /// <param name="group">Group of setting to get boolean value from</param>
        /// <returns>Boolean value of setting</returns>
        bool GetBooleanValue(string key, bool defaultValue = false, string group = null);

        /// <summary>
        /// Gets the enum value of a specified setting
        /// </summary>
        /// <typeparam name="T">Type of enum that the value represents</typeparam>
        /// <param name="key">Key of setting to get enum value from</param>
        /// <param name="defaultValue">Default value to return if the setting does not exist</param>
        /// <param name="group">Group of setting to get enum value from</param>
        /// <returns>Value of setting</returns>
        T GetEnumValue<T>(string key, T defaultValue = default, string group = null) where T : struct, Enum;

        /// <summary>
        /// Gets the double value of a specified setting
        /// </summary>
        /// <param name="key">Key of setting to get double value from</param>
        /// <param name="defaultValue">Default value to return if the setting does not exist</param>
        /// <param name="group">Group of setting to get double value from</param>
        /// <returns>Double value of setting</returns>
        double GetDoubleValue(string key, double defaultValue = 0, string group = null);

        /// <summary>
        /// Gets the integer value of a specified setting
        /// </summary>
        /// <param name="key">Key of setting to get integer value from</param>
        /// <param name="defaultValue">Default value to return if the setting does not exist</param>
        /// <param name="group">Group of setting to get integer value from</param>
        /// <returns>Integer value of setting</returns>
        int GetIntegerValue(string key, int defaultValue = 0, string group = null);

        /// <summary>
        /// Gets the long value of a specified setting
        /// </summary>
        /// <param name="key">Key of setting to get long value from</param>
        /// <param name="defaultValue">Default value to return if the setting does not exist</param>
        /// <param name="group">Group of setting to get long value from</param>
        /// <returns>Long value of setting</returns>
        long GetLongValue(string key, long defaultValue = 0, string group = null);

        /// <summary>
        /// Gets the object value of a specified setting
        /// </summary>
        /// <param name="key">Key of setting to get object value from</param>
        /// <param name="defaultValue">Default value to return if the setting does not exist</param>
        /// <param name="group">Group of setting to get object value from</param>
        /// <returns>Object value of setting</returns>
        T GetObjectValue<T>(string key, T defaultValue, string group = null);

        /// <summary>
        /// Gets the string value of a specified setting
        /// </summary>
        /// <param name="key">Key of setting to get string value from</param>
        /// <param name="defaultValue">Default value to return if the setting does not exist</param>
        /// <param name="group">Group of setting to get string value from</param>
        /// <returns>String value of setting</returns>
        string GetStringValue(string key, string defaultValue = "", string group = null);

        /// <summary>
        /// Sets the boolean value of a specified setting
        /// </summary>
        /// <param name="key">Key of setting to set boolean value of</param>
        /// <param name="value">Boolean value to set the setting to</param>
        /// <param name="group">Group of setting to set boolean value of</param>
        void SetBooleanValue(string key, bool value, string group = null);

        /// <summary>
        /// Sets the enum value of a specified setting
        /// </summary>
        /// <typeparam name="T">Type of enum that the value represents</typeparam>
        /// <param name="key">Key of setting to set enum value of</param>
        /// <param name="value">Enum value to set the setting to</param>
        /// <param name="group">Group of setting to set enum value of</param>
        void SetEnumValue<T>(string key, T value, string group = null) where T : struct, Enum;

        /// <summary>
        /// Sets the double value of a specified setting
        /// </summary>
        /// <param name="key">Key of setting to set double value of</param>
        /// <param name="value">Double value to set the setting to</param>
        /// <param name="group">Group of setting to set double value of</param>
        void SetDoubleValue(string key, double value, string group = null);

        /// <summary>
        /// Sets the integer value of a specified setting
        /// </summary>
        /// <param name="key">Key of setting to set integer value of</param>
        /// <param name="value">Integer value to set the setting to</param>
        /// <param name="group">Group of setting to set integer value of</param>
        void SetIntegerValue(string key, int value, string group = null);

        /// <summary>
        /// Sets the long value of a specified setting
        /// </summary>
        /// <param name="key">Key of setting to set long value of</param>
        /// <param name="value">Long value to set the setting to</param>
        /// <param name="group">Group of setting to set long value of</param>
        void SetLongValue(string key, long value, string group = null);

        /// <summary>
        /// Sets the object value of a specified setting. If the object is not a simple type and has more complex values, the value must be JSON serializable.
        /// </summary>
        /// <param name="key">Key of setting to set object value of</param>
        /// <param name="value">Object value to set the setting to</param>
        /// <param name="group">Group of setting to set object value of</param>
        void SetObjectValue<T>(string key, T value, string group = null);

        /// <summary>
        /// Sets the string value of a specified setting
        /// </summary>
        /// <param name="key">Key of setting to set string value of</param>
        /// <param name="value">String value to set the setting to</param>
        /// <param name="group">Group of setting to set string value of</param>
        void SetStringValue(string key, string value, string group = null);
    }
}

using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessorySettings.Keyboard;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using System;
namespace IXVEVO.Omen.Core.UI.Common.Models.AccessorySetting.Keyboard
{
    public class SettingStorageModel
    {
        private readonly AccessoryType _accessoryType;
        /// <summary>
        /// Gets the <see cref="IStorage"/> used to access the data in the profile created based on the <see cref="AccessoryType"/>.
        /// </summary>
        private readonly IStorage _storage;
        private static readonly string ClassName = typeof(SettingStorageModel).Name;
        /// <summary>
        /// Creates a new instance of the <see cref="SettingStorageModel"/>
        /// </summary>
        /// <param name="accessoryType">Type of the <see cref="AccessoryType"/></param>
        public SettingStorageModel(AccessoryType accessoryType)
        {
            _accessoryType = accessoryType;
            // Each accessory type gets its own profile path, such as "<type>\Setting", so settings
            // of different devices never mix.
            _storage = ProfileFactory.CreateProfileStorage($@"{accessoryType}\Setting", null);
        }
        /// <summary>
        /// Stores the state of the given feature in the profile.
        /// </summary>
        /// <param name="type"><see cref="SettingTypes"/></param>
        /// <param name="value">The <see cref="OnOffSwitch"/> state to store</param>
        /// <returns>True if the data is stored</returns>
        public bool SaveFeaturesStateValue(SettingTypes type, object value)
        {
            
            try
            {
                // Types other than the two listed fall through without storing anything, yet the
                // method still returns true.
                switch (type)
                {
                    case SettingTypes.KeyEncryption:
                        // The value must be an OnOffSwitch; any other type makes the cast throw,
                        // which is logged and reported as false.
                        _storage.SetValue(nameof(SettingTypes.KeyEncryption), ((OnOffSwitch)value).ToString());
                        break;
                    case SettingTypes.GameMode:
                        _storage.SetValue(nameof(SettingTypes.GameMode), ((OnOffSwitch)value).ToString());
                        break;
                }
            }
            catch (Exception e)
            {

                this.LogError(ClassName + "::SaveFeaturesStateValue [" + e + "]", nameof(SaveFeaturesStateValue));
                return false;
            }
            return true;
        }
        /// <summary>
        /// Gets the device feature state value.
        /// </summary>
        /// <param name="type"><see cref="SettingTypes"/></param>
        /// <returns>The stored state, or null if none could be read</returns>
        public string GetFeaturesStateValue(SettingTypes type)
        {

            try
            {
                string value = null;

                // Unlisted types leave value null, the same result as a missing or failed read.
                switch (type)
                {
                    case SettingTypes.KeyEncryption:
                        // The cast throws if the stored value is not a string; that is caught and
                        // null is returned.
                        value = (string)_storage.GetValue(nameof(SettingTypes.KeyEncryption));
                        break;
                    case SettingTypes.GameMode:
                        value = (string)_storage.GetValue(nameof(SettingTypes.GameMode));
                        break;
                }

                return value;
            }
            catch (Exception e)
            {
                this.LogError(ClassName + "::GetFeaturesStateValue [" + e + "]", nameof(GetFeaturesStateValue));
                return null;
            }
        }
    }
}

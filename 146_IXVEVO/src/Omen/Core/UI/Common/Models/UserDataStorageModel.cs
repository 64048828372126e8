/*
 * Per-module wrapper around a user-data store from the profile service. The store is created on
 * first use with the module name given to the constructor, then reused. The macro section saves
 * and reads the mouse macro layout under a key taken from the enum's type name.
 */
using System;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using Newtonsoft.Json;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class UserDataStorageModel
    {
        private IStorage _storage;
        /// <summary>
        /// Creation waits until first access, by which time the constructor has already set
        /// AccModuleName.
        /// </summary>
        private IStorage Storage
        {
            get
            {
                if (_storage == null)
                {
                    _storage = ProfileService.ProfileFactory.CreateUserDataStorage(AccModuleName);
                }
                return _storage;
            }
        }

        private string AccModuleName = string.Empty;

        public UserDataStorageModel(string name)
        {
            AccModuleName = name;
        }

        #region Macro

        public void SaveMacroLayoutSetting(MouseMacroLayout layout)
        {
            // nameof gives the key "MouseMacroLayout", the same key that LoadMacroLayoutSetting
            // reads.
            Storage.SetValue(nameof(MouseMacroLayout), layout);

        }

        public MouseMacroLayout LoadMacroLayoutSetting(MouseMacroLayout defaultLayout)
        {
            var layout = defaultLayout;
            var value = Storage.GetValue(nameof(MouseMacroLayout));
            // With nothing stored, the caller's defaultLayout is returned; a stored value is read
            // back as a string and parsed by enum name.
            if (value != null)
            {
                Enum.TryParse(value as string, out layout);
            }
            return layout;
        }

        #endregion

    }
}

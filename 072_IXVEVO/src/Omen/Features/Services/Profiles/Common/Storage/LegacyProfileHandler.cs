/*
 * Copies a module's legacy settings into the default profile once, marking completion with an
 * IsLegacyHandled value of 1 under the module's profile sub key. Handle checks the marker, then
 * copies, then writes the marker.
 */
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.Storage
{
    public class LegacyProfileHandler : ILegacyProfileHandler
    {
        protected string moduleId;
        protected IStorage _storage;

        private const string legacyHandlerKey = "IsLegacyHandled";

        protected IStorage Storage
        {
            get
            {
                // Storage is created on first use from StorageFactory and reused afterwards.
                if (_storage == null)
                {
                    _storage = StorageFactory.CreateStorage();
                }

                return _storage;
            }
        }

        public LegacyProfileHandler(string moduleId)
        {
            this.moduleId = moduleId;
        }

        private bool IsNeedHandle()
        {
            // Only the default profile receives the migrated data; any other current profile skips
            // it.
            bool isNeedHandle = ProfileManager.Instance.CurrentProfile.IsDefault;
            if (isNeedHandle)
            {
                string subKey = ProfileStorageUtility.GetSubKeyInProfile(moduleId,"");
                int? value = (int?)Storage.GetValue(subKey, legacyHandlerKey);
                if (value != null)
                {
                    // A missing marker or 0 means not yet migrated; any other number means done.
                    return value == 0;
                }
                return true;
            }

            return false;
        }

        protected virtual void OnHandled()
        {
            string srcSubKey = ProfileStorageUtility.GetSubKeyInLegacy(moduleId, "");
            string dstSubKey = ProfileStorageUtility.GetSubKeyInProfile(moduleId, "");
            Storage.CopySubkey(srcSubKey, dstSubKey);
        }

        private void Handled()
        {
            string subKey = ProfileStorageUtility.GetSubKeyInProfile(moduleId, "");
            Storage.SetValue(subKey, legacyHandlerKey, 1);
        }

        public void Handle()
        {
            if (IsNeedHandle())
            {
                OnHandled();
                // The marker is written only after the copy returns, so a copy that throws leaves
                // it unset and the next Handle retries.
                Handled();
            }
        }
    }
}

/*
 * Profile storage that hands sub keys to its backing store unchanged and, by default, pairs with a
 * legacy handler that does nothing.
 */
using IXVEVO.Omen.Core.Common.Storage;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.Storage
{
    public class CloudProfileStorage : ProfileStorage
    {
        public CloudProfileStorage(string module, IStorage impl) : this(module, impl, new CloudProfileLegacyHandler())
        {
        }

        public CloudProfileStorage(string module, IStorage impl, ILegacyProfileHandler legacyProfileHandler) : base(module, impl, legacyProfileHandler)
        {
        }

        protected override string UpdateSubKey(string subkey)
        {
            return subkey;
        }

        /// <summary>
        /// Writes straight to the backing store, skipping the base timestamp update and mutex.
        /// </summary>
        public override bool SetValue(string subKey, string key, object value)
        {
            return storageImpl.SetValue(subKey, key, value);
        }
    }
}

/*
 * Declares the consent state a store exposes: two key path strings plus read-write flags for
 * privacy seen and permissions.
 */
namespace IXVEVO.Omen.Core.Common.ConsentManager
{
    public interface IConsentDataStore
    {
        string OccSettingKey { get; }
        string PrivacySettingRegKey { get; }
        bool PrivacySeen { get; set; }
        bool PrivacyPermissionGranted { get; set; }
        bool PrivacyPermissionGrantedVersusSystems { get; set; }
    }
}

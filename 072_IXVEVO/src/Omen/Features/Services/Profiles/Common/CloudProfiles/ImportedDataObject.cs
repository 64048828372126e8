/*
 * Pairs a registry value kind with the data decoded by CloudProfileHelper.GetProfileDataObject.
 */
using Microsoft.Win32;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles
{
    internal class ImportedDataObject
    {
        internal virtual RegistryValueKind ValueKind { get; set; }
        internal virtual object TheData { get; set; }
    }
}

using System;
using System.IO;

namespace IXVEVO.Omen.Onboarding.Privacy.Data.Models
{
    /// <summary>
    /// Per-user file location under local application data, inside the publisher folders and
    /// "OMEN".
    /// </summary>
    internal sealed class WindowsStoragePrivacyOnboardingFileInfo : PrivacyOnboardingFileInfoBase
    {
        internal WindowsStoragePrivacyOnboardingFileInfo()
        {
            DirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), IXVEVO.Omen.Onboarding.Constants.PublisherDirectory, IXVEVO.Omen.Onboarding.Constants.PublisherID, "OMEN");
        }
    }

    public sealed class WindowsSystemPrivacyOnboardingFileInfo : PrivacyOnboardingFileInfoBase
    {
        public WindowsSystemPrivacyOnboardingFileInfo()
        {
            // Each instance gets a fresh GUID, so no two instances share a mutex name.
            Mutex = Guid.NewGuid().ToString();
        }
    }
}

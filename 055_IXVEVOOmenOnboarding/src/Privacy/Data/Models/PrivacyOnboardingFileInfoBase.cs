/*
 * Two file-location variants built on PrivacyOnboardingFileInfoBase: one sets DirectoryPath under
 * the user's local application data folder, the other sets a fixed Mutex name.
 */
using System;
using System.IO;

namespace IXVEVO.Omen.Onboarding.Privacy.Data.Models
{
    internal sealed class WindowsStoragePrivacyOnboardingFileInfo : PrivacyOnboardingFileInfoBase
    {
        internal WindowsStoragePrivacyOnboardingFileInfo()
        {
            // Path.Combine joins four segments under LocalApplicationData, ending in an OMEN
            // folder; the middle two come from IXVEVO.Omen.Onboarding.Constants.
            DirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), IXVEVO.Omen.Onboarding.Constants.PublisherDirectory, IXVEVO.Omen.Onboarding.Constants.PublisherID, "OMEN");
        }
    }

    public sealed class WindowsSystemPrivacyOnboardingFileInfo : PrivacyOnboardingFileInfoBase
    {
        public WindowsSystemPrivacyOnboardingFileInfo()
        {
            // Every instance uses the same name, so all processes share one mutex for the file.
            Mutex = nameof(WindowsSystemPrivacyOnboardingFileInfo);
        }
    }
}

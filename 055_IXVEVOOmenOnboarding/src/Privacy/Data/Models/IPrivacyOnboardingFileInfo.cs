using System.Threading;

namespace IXVEVO.Omen.Onboarding.Privacy.Data.Models
{
    /// <summary>
    /// Provides related file paths and information.
    /// </summary>
    public interface IPrivacyOnboardingFileInfo
    {
        /// <summary>
        /// The name of the file.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// The full path to the file, including the name of the file.
        /// </summary>
        string FilePath { get; }

        /// <summary>
        /// The directory containing the file.
        /// </summary>

        string DirectoryPath { get; }

        /// <summary>
        /// The mutex for the actions to the file.
        /// </summary>

        string Mutex { get; }
    }
}

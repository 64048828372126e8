using System;

namespace IXVEVO.Omen.Onboarding.AgeGate.Model
{
    /// <summary>
    /// Stores information about AgeGateFile.
    /// </summary>
    public sealed class AgeGateFile
    {
        /// <summary>
        /// Creates a new instance of the <see cref="AgeGateFile"/>.
        /// </summary>
        public AgeGateFile(string appName, string appVersion, string fileName, string folderPath)
        {
            // Every field is required; a null argument throws here, before any handler or file is
            // created.
            AppName = appName ?? throw new ArgumentNullException(nameof(appName));
            AppVersion = appVersion ?? throw new ArgumentNullException(nameof(appVersion));
            FileName = fileName ?? throw new ArgumentNullException(nameof(fileName));
            FolderPath = folderPath ?? throw new ArgumentNullException(nameof(folderPath));
        }

        /// <summary>
        /// Gets the name of the app.
        /// </summary>
        public string AppName { get; }

        /// <summary>
        /// Gets the app version.
        /// </summary>
        public string AppVersion { get; }

        /// <summary>
        /// Gets the file name.
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// Gets the folder path.
        /// </summary>
        public string FolderPath { get; }
    }
}

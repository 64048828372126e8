/*
 * Reads and writes the privacy onboarding file as whole text, through an injected file system
 * abstraction and a file-info object that supplies the path. Reads return an empty string when the
 * file does not exist, and writes create the file or replace its contents. Both the sync and async
 * pairs open streams through one helper. That helper always grants read sharing, so other handles
 * can read the file while a stream here is open.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;
using IXVEVO.Omen.Onboarding.Privacy.Data.Models;

namespace IXVEVO.Omen.Onboarding.Privacy.Data
{
    internal sealed class PrivacyOnboardingFile
    {
        private readonly IFileSystem _fileSystem;
        private readonly IPrivacyOnboardingFileInfo _privacyOnboardingFileInfo;

        public PrivacyOnboardingFile(IFileSystem fileSystem, IPrivacyOnboardingFileInfo privacyOnboardingFileInfo)
        {
            // Both dependencies are checked once here, so the other members use them without null
            // checks.
            _fileSystem = fileSystem ?? throw new ArgumentNullException(paramName: nameof(fileSystem), message: "File System cannot be null.");
            _privacyOnboardingFileInfo = privacyOnboardingFileInfo ?? throw new ArgumentNullException(paramName: nameof(privacyOnboardingFileInfo), message: "Privacy Onboarding FileInfo cannot be null.");
        }

        internal string Read()
        {
            string s = string.Empty;
            // The existence check and the open are separate steps, so the empty-string result
            // covers only a file that is absent at the time of the check.
            if (_fileSystem.File.Exists(_privacyOnboardingFileInfo.FilePath))
            {
                using (Stream fileStream = CreateReadFileStream())
                {
                    using (StreamReader streamReader = new StreamReader(fileStream))
                    {
                        s = streamReader.ReadToEnd();
                        return s;
                    }
                }
            }
            return s;
        }

        internal async Task<string> ReadAsync()
        {
            if (_fileSystem.File.Exists(_privacyOnboardingFileInfo.FilePath))
            {
                using (Stream fileStream = CreateReadFileStream())
                {
                    using (StreamReader streamReader = new StreamReader(fileStream))
                    {
                        // The await sits inside both using blocks, so the reader and stream are
                        // disposed only after the read has finished.
                        return await streamReader.ReadToEndAsync();
                    }
                }
            }

            return string.Empty;
        }

        internal void Write(string content)
        {
            // FileMode.Create truncates an existing file, so the new content replaces the old text
            // entirely rather than appending to it.
            using (Stream fileStream = CreateWriteFileStream())
            {
                using (StreamWriter streamWriter = new StreamWriter(fileStream))
                {
                    // Disposing the writer at the end of the using block flushes the buffered text
                    // to the stream before the stream itself is closed.
                    streamWriter.Write(content);
                }
            }
        }

        internal async Task WriteAsync(string content)
        {
            using (Stream fileStream = CreateWriteFileStream())
            {
                using (StreamWriter streamWriter = new StreamWriter(fileStream))
                {
                    await streamWriter.WriteAsync(content);
                }
            }
        }

        private Stream CreateFileStream(FileMode fileMode, FileAccess fileAccess)
        {
            // FileShare.Read lets other handles open the file for reading while this stream is
            // open, but not for writing.
            return _fileSystem.FileStream.New(_privacyOnboardingFileInfo.FilePath, fileMode, fileAccess, FileShare.Read);
        }

        private Stream CreateReadFileStream()
        {
            return CreateFileStream(FileMode.Open, FileAccess.Read);
        }

        private Stream CreateWriteFileStream()
        {
            return CreateFileStream(FileMode.Create, FileAccess.Write);
        }
    }
}

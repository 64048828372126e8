/*
 * Implements file operations over System.IO. Files open read-only, file creation first makes the
 * parent folder, and deletes do nothing when the path does not exist.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.IO;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    internal class FileService : IFileService
    {
        public Stream OpenFile(string path)
        {
            return new FileStream(path, FileMode.Open, FileAccess.Read);
        }

        public Stream CreateFile(string path)
        {
            try
            {
                // A failure to create the folder is only logged. The FileStream below then throws
                // if the folder is still missing, and a root path with no parent ends up here.
                _ = Directory.CreateDirectory(Path.GetDirectoryName(path));
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info($"{nameof(FileService)} {nameof(CreateFile)}() exception " + ex.Message);
            }

            // FileMode.Create empties an existing file or makes a new one.
            return new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
        }

        public void Delete(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                // The delete is recursive, so the folder's contents go with it.
                Directory.Delete(path, true);
            }
        }

        public string[] GetFileSystemEntries(string path)
        {
            return Directory.GetFileSystemEntries(path);
        }

        public bool IsFile(string path)
        {
            return File.Exists(path);
        }

        public bool IsDirectory(string path)
        {
            return Directory.Exists(path);
        }
    }
}

/*
 * Puts file-system operations behind an interface: opening and creating streams, deleting files
 * and directories, listing entries, and checking what a path points to.
 */
using System.IO;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    public interface IFileService
    {
        Stream OpenFile(string path);
        Stream CreateFile(string path);

        void Delete(string path);
        void DeleteDirectory(string path);

        string[] GetFileSystemEntries(string path);

        bool IsFile(string path);
        bool IsDirectory(string path);
    }
}

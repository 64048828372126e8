/*
 * Declares a file-update helper: settable folder and file name, a read-only full name,
 * cache-folder access, an asynchronous fetch by URL and save name, and a file replacement that
 * reports success as a bool.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Supports.Utility.Utility
{
    public interface IFileUpdateUtility
    {
        FileObject IO { get; }
        string Folder { get; set; }
        string FileName { get; set; }
        string FileFullName { get; }
        string GetCacheFolder();
        string SetCacheFolder(string folder);
        Task<string> GetZIPConfigFromAWS(string url, string saveName);
        bool ReplaceFile(string fileNameA, string fileNameB);
    }
}

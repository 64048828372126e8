/*
 * Contract for a local image cache: download an image by URL, optionally overwriting it, and map a
 * URL to its cached file name.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.NetworkImage
{
    public interface IImageCacheService
    {
        string CacheLocation { get; }
        Task<string> DownloadImageAsync(string url, bool overwrite = false);
        string GetCachedFileName(string url);
    }
}

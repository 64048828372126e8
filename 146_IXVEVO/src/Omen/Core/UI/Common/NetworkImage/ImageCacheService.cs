using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.NetworkImage
{
    /// <summary>
    /// Keeps downloaded images in CacheLocation, one file per URL named by the URL's hash.
    /// </summary>
    public class ImageCacheService : IImageCacheService
    {
        private static readonly HttpClient _httpClient = new HttpClient();

        public ImageCacheService(string cacheLocation)
        {
            CacheLocation = cacheLocation;
        }

        public string CacheLocation { get; }

        public async Task<string> DownloadImageAsync(string url, bool overwrite = false)
        {
            string fileName = GetCachedFileName(url);
            if (overwrite || !File.Exists(fileName))
            {
                Directory.CreateDirectory(CacheLocation);
                byte[] data = await _httpClient.GetByteArrayAsync(url).ConfigureAwait(false);
                File.WriteAllBytes(fileName, data);
            }
            return fileName;
        }

        public string GetCachedFileName(string url)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(url));
            string extension = Path.GetExtension(new Uri(url).AbsolutePath);
            return Path.Combine(CacheLocation, Convert.ToHexString(hash) + extension);
        }
    }
}

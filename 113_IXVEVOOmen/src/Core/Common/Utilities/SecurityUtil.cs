using System.IO;
using System.Linq;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Path checks used before a file path taken from outside data is opened, shown or deleted.
    /// </summary>
    public static class SecurityUtil
    {
        /// <summary>
        /// Returns the full, normalized form of the path, with characters not allowed in a file
        /// name removed from its last part.
        /// </summary>
        public static string GetSafeFileName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            string directory = Path.GetDirectoryName(path);
            string fileName = Path.GetFileName(path);
            var invalid = Path.GetInvalidFileNameChars();
            fileName = new string(fileName.Where(c => !invalid.Contains(c)).ToArray());
            string combined = string.IsNullOrEmpty(directory) ? fileName : Path.Combine(directory, fileName);
            return Path.GetFullPath(combined);
        }
    }
}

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
        /// name removed from its last part. A name without a folder (such as a file hash) comes
        /// back as that name, not joined to the current folder.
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
            return string.IsNullOrEmpty(directory) ? fileName : Path.GetFullPath(Path.Combine(directory, fileName));
        }
    }
}

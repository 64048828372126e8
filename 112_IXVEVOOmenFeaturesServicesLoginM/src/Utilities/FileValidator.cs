using System.IO;

namespace IXVEVO.Omen.Features.Services.Login.Modal.Utilities
{
    /// <summary>
    /// Treats a file as usable only if it exists and is non-empty; the contents are not checked.
    /// </summary>
    internal static class FileValidator
    {
        // Check the file exists on local storage and is not empty
        internal static bool IsValidImage(string filePath)
        {
            bool isFilePresent = File.Exists(filePath);

            if (isFilePresent && new FileInfo(filePath).Length > 0)
                return true;

            return false;
        }
    }
}

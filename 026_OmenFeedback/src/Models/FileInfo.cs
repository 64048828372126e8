/*
 * Attached-file entry holding a full path and its file name, where equality is an ordinal,
 * case-sensitive comparison of the full paths.
 */
using System;
using System.IO;

namespace OmenFeedback.Models
{
    public class FileInfo : IEquatable<FileInfo>
    {
        public string Name { get; set; }

        public string FullPath { get; set; }

        public FileInfo(string fullPath)
        {
            FullPath = fullPath;
            Name = Path.GetFileName(fullPath);
        }

        public bool Equals(FileInfo other)
        {
            return FullPath.Equals(other.FullPath);
        }
    }
}

/*
 * Checks that a file's extension agrees with the file type that the MetadataExtractor library
 * detects from the file's contents. A file passes only when its metadata can be read and it has an
 * extension. A File Type directory must also exist, and one of its tag descriptions must equal the
 * extension, after m4v is mapped to mp4 and 3gp to mov.
 */
using MetadataExtractor;
using System;
using System.Collections.Generic;
using System.IO;
using Directory = MetadataExtractor.Directory;

namespace OmenFeedback.Utilities
{
    public class FileFormatValidator
    {
        private static readonly string FileType = "File Type";

        /// <summary>
        /// Returns a new array of the passing files in input order; a file that fails any check is
        /// left out.
        /// </summary>
        public static IEnumerable<string> FilterIllegitFiles(IEnumerable<string> files)
        {
            var legitFiles = new List<string>();
            foreach (var file in files)
            {
                if (IsValidateFileType(file))
                {
                    legitFiles.Add(file);
                }
            }

            return legitFiles.ToArray();
        }

        public static bool IsValidateFileType(string file)
        {
            IReadOnlyList<Directory> directories;
            try
            {
                directories = ImageMetadataReader.ReadMetadata(file);
            }
            catch (ImageProcessingException)
            {
                // Unsupported files, and any other read failure such as a missing path, count as
                // not valid instead of throwing.
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            return IsFileExtensionMatchMetadata(file, directories);
        }

        private static bool IsFileExtensionMatchMetadata(string file, IReadOnlyList<Directory> directories)
        {
            // File Extension
            var extension = Path.GetExtension(file);
            if (string.IsNullOrEmpty(extension))
                return false;
            // Drops the leading dot, so "clip.M4V" gives "M4V", and the comparisons below ignore
            // case.
            var fileExtensions = extension.Substring(1);

            // Meta Data By File Type
            Directory fileTypeDirectory = null;
            // Scans from the last directory backwards and uses the first File Type directory it
            // finds.
            for (var index = directories.Count - 1; index >= 0; index--)
            {
                var directory = directories[index];
                if (directory.Name.Equals(FileType))
                {
                    fileTypeDirectory = directory;
                    break;
                }
            }
            if (fileTypeDirectory == null)
                return false;

            if (fileExtensions.Equals("m4v", StringComparison.OrdinalIgnoreCase))
            {
                fileExtensions = "mp4";
            }
            else if (fileExtensions.Equals("3gp", StringComparison.OrdinalIgnoreCase))
            {
                fileExtensions = "mov";
            }

            foreach (var tag in fileTypeDirectory.Tags)
                if (tag.Description.Equals(fileExtensions, StringComparison.OrdinalIgnoreCase))
                    return true;

            return false;
        }
    }
}

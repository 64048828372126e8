/*
 * Wraps System.IO.Compression. It opens an update-mode zip on a stream that the file service
 * creates, and adds files to the zip as named entries, logging each addition.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using System.IO.Compression;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    public class ArchiveService : IArchiveService
    {
        public void AddNewEntry(ZipArchive archive, string filePath, string entryName)
        {
            OMENEventSource.Log.Info($"ArchiveService.{nameof(AddNewEntry)}: Adding entry '{entryName}' to zip '{filePath}'");
            ZipFileExtensions.CreateEntryFromFile(archive, filePath, entryName);
        }

        public ZipArchive CreateArchive(IFileService fileService, string filePath)
        {
            // The archive takes ownership of the stream, and disposing the archive writes the zip
            // and closes the stream.
            return new ZipArchive(fileService.CreateFile(filePath), ZipArchiveMode.Update);
        }
    }
}

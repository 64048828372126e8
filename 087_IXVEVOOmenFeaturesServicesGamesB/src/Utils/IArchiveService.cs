/*
 * Creates a zip archive at a path through an IFileService and adds files to it under chosen entry
 * names.
 */
using System.IO.Compression;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    public interface IArchiveService
    {
        ZipArchive CreateArchive(IFileService fileService, string filePath);
        void AddNewEntry(ZipArchive archive, string filePath, string entryName);
    }
}

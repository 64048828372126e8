/*
 * Uploads one file, given a flag for reporting errors and an event ID.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    public interface IFileUploader
    {
        Task UploadFileAsync(string filePath, bool reportError, string eventId);
    }
}

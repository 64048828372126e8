using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Constants;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    /// <summary>
    /// reportError controls whether upload failures are reported.
    /// </summary>
    public interface IFileUploader
    {
        Task UploadFileAsync(string filePath, bool reportError, string eventId);
    }
}

using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.CloudService
{
    public interface IProfileCloudApi
    {
        Task DownloadProfileImage(string profileId);
    }
}

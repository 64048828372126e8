using System.Threading.Tasks;
using IXVEVO.Omen.Features.Services.Notifications.Module.Models;

namespace IXVEVO.Omen.Core.Common.CloudService.Interfaces
{
    public interface ICloudApi
    {
        Task<(UserInfoResponse, int)> GetRequesterUserInfo(UserInfoRequest userInfoRequest);

        Task<int> IAmAuthenticatedHelper();
    }
}

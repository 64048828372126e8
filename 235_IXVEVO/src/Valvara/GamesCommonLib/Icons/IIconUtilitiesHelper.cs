using System.Collections.Generic;
using System.Threading.Tasks;
using IXVEVO.Valvara.GamesCommonLib.GameList;

namespace IXVEVO.Valvara.GamesCommonLib.Icons
{
    public interface IIconUtilitiesHelper
    {
        Task PrepareIconsAsync(List<App> appList);
        Task<bool> UploadIconsAsync();
        void UploadIconsOnSeperateThread();
    }
}

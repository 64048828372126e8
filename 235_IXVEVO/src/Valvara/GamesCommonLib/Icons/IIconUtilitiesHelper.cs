/*
 * Contract for preparing icons for a list of apps and uploading them, either awaited with a
 * boolean result or on a separate thread.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IXVEVO.Omen.GamesCommonLib.GameList;

namespace IXVEVO.Omen.GamesCommonLib.Icons
{
    public interface IIconUtilitiesHelper
    {
        Task PrepareIconsAsync(List<App> appList);
        Task<bool> UploadIconsAsync();
        void UploadIconsOnSeperateThread();
    }
}

/*
 * Exposes the static icon preparation and upload methods of IconUtilities through the
 * IIconUtilitiesHelper interface. The separate-thread variant queues an upload on the thread pool
 * and returns without waiting for it.
 */
using IXVEVO.Omen.GamesCommonLib.GameList;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.GamesCommonLib.Icons
{
    public class IconUtilitiesHelper: IIconUtilitiesHelper
    {
        public async Task PrepareIconsAsync(List<App> appList)
        {
            await IconUtilities.PrepareIconsAsync(appList);
        }

        public async Task<bool> UploadIconsAsync()
        {
            return await IconUtilities.UploadIconsAsync();
        }

        public void UploadIconsOnSeperateThread()
        {
            Task.Run(async () => { return await UploadIconsAsync(); });
        }

    }
}

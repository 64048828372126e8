/*
 * Contract for collecting apps found on this PC through an IAppIndexer, or a single app from its
 * path.
 */
using IXVEVO.Omen.Core.Model.AppIndexer;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Interfaces
{
    public interface ILocalGameCollector
    {
        Task<List<App>> GetAllAppsOnPCAsync(IAppIndexer appIndexer);
        App GetAppFromPath(string appPath);
    }
}

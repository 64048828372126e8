using System.Collections.Generic;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.AppIndexer;

namespace IXVEVO.Omen.GamesCommonLib.GameList.Interfaces
{
    /// <summary>
    /// Finds installed apps, either by scanning through an app indexer or from a single exe path.
    /// </summary>
    public interface ILocalGameCollector
    {
        /// <summary>
        /// Gets all the apps and games on the user PC
        /// </summary>
        Task<List<App>> GetAllAppsOnPCAsync(IAppIndexer appIndexer);

        /// <summary>
        /// Find the installed app from the exe path given
        /// </summary>
        App GetAppFromPath(string appPath);

    }
}

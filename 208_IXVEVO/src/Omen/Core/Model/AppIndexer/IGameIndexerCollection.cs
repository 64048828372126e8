using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;

namespace IXVEVO.Omen.Core.Model.AppIndexer
{
    public interface IGameIndexerCollection : IReadOnlyCollection<IGamesIndexer<AppInfo>>
    {
        IGamesIndexer<AppInfo> GetIndexerForPlatform(Platform platform);
    }
}

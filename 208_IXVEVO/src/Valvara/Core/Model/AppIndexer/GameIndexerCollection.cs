/*
 * Holds one instance of each platform indexer in a fixed order and hands them out either by
 * enumeration or by platform. Enumeration yields all seventeen indexers in list order, including
 * the UWP and Win32 ones. GetIndexerForPlatform looks an indexer up by its position in this list,
 * so the list and the switch must stay in step.
 */
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.AppIndexer.AndroidLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.BattlenetLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.ElectronicArtsLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.EpicLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.GooglePlayGamesLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.LegacyGamesLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Model.AppIndexer.NeteaseLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.OriginLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.RiotLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.RockstarLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.SteamLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.UplayLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.UtomikLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.WeGameLibrary;
using IXVEVO.Omen.Core.Model.AppIndexer.WildTangentLibrary;

namespace IXVEVO.Omen.Core.Model.AppIndexer
{
    public class GameIndexerCollection : IGameIndexerCollection
    {
        /// <summary>
        /// Order matters: GetIndexerForPlatform uses fixed indices, so inserting or reordering an
        /// entry changes which indexer a platform gets. Each collection instance creates its own
        /// indexer objects.
        /// </summary>
        private readonly List<IGamesIndexer<AppInfo>> _indexers = new()
        {
            new AndroidGamesIndexer(),
            new BattlenetGamesIndexer(),
            new ElectronicArtsGamesIndexer(),
            new EpicGamesIndexer(),
            new GooglePlayGamesIndexer(),
            new LegacyGameGamesIndexer(),
            new NeteaseGamesIndexer(),
            new OriginGamesIndexer(),
            new RiotGamesIndexer(),
            new RockstarGamesIndexer(),
            new UWPIndexer(),
            new Win32AppIndexer(),
            new SteamGamesIndexer(),
            new UplayGamesIndexer(),
            new UtomikGamesIndexer(),
            new WeGameGamesIndexer(),
            new WildTangentGamesIndexer()
        };

        /// <summary>
        /// Always 17, the number of entries created above.
        /// </summary>
        public int Count => _indexers.Count;

        public IGamesIndexer<AppInfo> GetIndexerForPlatform(Platform platform)
        {
            // Indices 10 and 11 (UWPIndexer and Win32AppIndexer) have no platform arm, and
            // Platform.none or any other unlisted value reaches the default arm and throws
            // NotImplementedException. Example: Platform.steam maps to index 12, the
            // SteamGamesIndexer.
            return platform switch
            {
                Platform.android => _indexers[0],
                Platform.battlenet => _indexers[1],
                Platform.ea => _indexers[2],
                Platform.epic => _indexers[3],
                Platform.googleplaygames => _indexers[4],
                Platform.legacygames => _indexers[5],
                Platform.netease => _indexers[6],
                Platform.origin => _indexers[7],
                Platform.riot => _indexers[8],
                Platform.rockstar => _indexers[9],
                Platform.steam => _indexers[12],
                Platform.uplay => _indexers[13],
                Platform.utomik => _indexers[14],
                Platform.wegame => _indexers[15],
                Platform.wildtangent => _indexers[16],
                _ => throw new System.NotImplementedException()
            };
        }

        public IEnumerator<IGamesIndexer<AppInfo>> GetEnumerator()
        {
            return _indexers.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _indexers.GetEnumerator();
        }
    }
}

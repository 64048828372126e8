/*
 * Splits a collection view of games into named buckets for one grouping mode. GroupedGames builds
 * a SortedDictionary ordered by a KeyComparer made for that mode. It asks GetSubGroups for each
 * game's keys and files a new MyGame under every key, and a game with no key goes to the Unknown
 * bucket. The dictionary lives in the subCatogoryDictionary field and is replaced on every call,
 * so a dictionary returned earlier does not see later results.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.GamesCommonLib.GameList;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace IXVEVO.Omen.GameLauncher.Models
{
    internal partial class GameGroupingAlgo : IGameGroupingAlgo
    {
        private IDictionary<string, ObservableCollection<MyGame>> subCatogoryDictionary;

        public IDictionary<string, ObservableCollection<MyGame>> GroupedGames(ListCollectionView source_list, GameGroup gameGroup)
        {
            // The comparer is given the grouping mode, so the key order can differ from one mode
            // to another.
            subCatogoryDictionary = new SortedDictionary<string, ObservableCollection<MyGame>>(new KeyComparer<string>(gameGroup));

            // ALL skips GetSubGroups and copying. Its single entry is the view's SourceCollection
            // itself, cast with as, so it holds the unfiltered source rather than the view's
            // filtered and sorted items that the other modes iterate.
            if (gameGroup.Equals(GameGroup.ALL))
            {
                subCatogoryDictionary.Add(GameGroup.ALL.ToString(), source_list.SourceCollection as ObservableCollection<MyGame>);
                return subCatogoryDictionary;
            }

            foreach (MyGame game in source_list)
            {
                var subGroups = GetSubGroups(game, gameGroup);
                // Assigning a new list here, instead of adding to subGroups, keeps Unknown out of
                // the game's own Genres, SubGenres or Themes list.
                if (subGroups.Count == 0)
                {
                    subGroups = new List<string> { Properties.Resources.Unknown };
                }
                foreach (string key in subGroups)
                {
                    if (!subCatogoryDictionary.ContainsKey(key))
                    {
                        subCatogoryDictionary.Add(key, new ObservableCollection<MyGame>());
                    }

                    // A game keyed Action and RPG is added as two separate new MyGame instances,
                    // one per bucket. A key repeated in its list adds it twice to the same bucket.
                    subCatogoryDictionary[key].Add(new MyGame(game));
                }
            }

            return subCatogoryDictionary;
        }

        public List<string> GetSubGroups(MyGame game, GameGroup gameGroup)
        {
            List<string> subGroups = new List<string>();
            switch (gameGroup)
            {
                case GameGroup.GENRE:
                    // Here the game's own list is returned, so adding to it would write into
                    // GameData.Genres; the same applies to SubGenres and Themes.
                    subGroups = game.GameData?.Genres;
                    break;
                case GameGroup.SUBGENRE:
                    subGroups = game.GameData?.SubGenres;
                    break;
                case GameGroup.THEME:
                    subGroups = game.GameData?.Themes;
                    break;
                case GameGroup.LAUNCHER:
                    var launcher_library = game.Library?.ToString();
                    if (!string.IsNullOrEmpty(launcher_library))
                    {
                        subGroups.Add(launcher_library);
                    }

                    break;
                case GameGroup.PUBLISHER:
                    subGroups = game.GameData?.Companies?.Publishers?.Select(x => x.Name).ToList();
                    break;
                case GameGroup.DEVELOPER:
                    subGroups = game.GameData?.Companies?.Developers?.Select(x => x.Name).ToList();
                    break;
                case GameGroup.RELEASEYEAR:
                    var release_date = game.GameData?.ReleaseDate;
                    if (release_date != null)
                    {
                        string year = TimeUtility.RetrieveYearFromDate(release_date);
                        if (!string.IsNullOrEmpty(year)) subGroups.Add(year);
                    }

                    break;
                case GameGroup.LASTPLAYED:
                    // LastUsedDate is read as epoch seconds. Zero or less means no play was
                    // recorded and leaves the game without a key.
                    long lastPlayedTime = game.GameNode.LastUsedDate;
                    if (lastPlayedTime > 0)
                    {
                        subGroups.Add(LastPlayedDate(lastPlayedTime));
                    }
                    break;
            }

            // A null from any ?. chain, and any mode without a case such as ALL, ends as an empty
            // list, which GroupedGames turns into Unknown.
            return subGroups ?? new List<string>();
        }

        private string LastPlayedDate(long lastPlayedTime)
        {
            var dt = Core.Common.Utilities.DateTimeUtil.EpochSecondsToDateTime(lastPlayedTime);
            // Keys are local short date strings, so all plays on the same local day share one
            // bucket, and the text follows the current culture.
            return dt.ToLocalTime().ToShortDateString();
        }

        private partial class KeyComparer<T> : IComparer<T> where T : IComparable
        {
            private readonly GameGroup gameGroup;

            /// <summary>
            /// Holds the Unknown and None resource texts; Unknown is the fallback key that
            /// GroupedGames assigns.
            /// </summary>
            private readonly List<string> list = new List<string>() { Properties.Resources.Unknown, Properties.Resources.None };

            public KeyComparer(GameGroup gameGroup)
            {
                this.gameGroup = gameGroup;
            }

            /// <summary>
            /// Leaves gameGroup at the default GameGroup value.
            /// </summary>
            public KeyComparer() { }
        }
    }
}

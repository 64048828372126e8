/*
 * Groups the games shown in a collection view into named buckets by a chosen attribute such as
 * genre, publisher, release year or last-played date. GetSubGroups reads one game's labels for
 * that attribute. GroupedGames calls it per game, creates a bucket for each new label and adds a
 * shallow copy of the game to every bucket it belongs to. Buckets live in a sorted dictionary
 * ordered by KeyComparer and held in a field that each call replaces.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Features.Services.Games.Module.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    internal partial class GameGroupingAlgo : IGameGroupingAlgo
    {
        private IDictionary<string, ObservableCollection<MyGame>> _subCatogoryDictionary;
        private partial class KeyComparer<T> : IComparer<T> where T : IComparable
        {

            private readonly GameGroup _gameGroup;
            /// <summary>
            /// Holds the Unknown and None labels; GroupedGames uses the same Unknown label for
            /// games with no group.
            /// </summary>
            private readonly List<string> _list = new List<string>() { Resources.Unknown, Resources.None };
            public KeyComparer(GameGroup gameGroup)
            {
                _gameGroup = gameGroup;
            }

            public KeyComparer()
            {
            }
        }

        /// <summary>
        /// Genre, sub-genre and theme lists are returned as stored, not copied, while other
        /// groupings build a new list. Missing data and NoGroup give an empty list, never null.
        /// </summary>
        public IReadOnlyList<string> GetSubGroups(MyGame game, GameGroup gameGroup)
        {
            var groups = new List<string>();

            switch (gameGroup)
            {
                case GameGroup.GenreName:
                    if (game.GameData?.Genres != null)
                    {
                        return game.GameData.Genres;
                    }
                    break;
                case GameGroup.SubGenre:
                    if (game.GameData?.SubGenres != null)
                    {
                        return game.GameData.SubGenres;
                    }
                    break;
                case GameGroup.Theme:
                    if (game.GameData?.Themes != null)
                    {
                        return game.GameData.Themes;
                    }
                    break;
                case GameGroup.Library:
                    var launcher = game.Library?.ToString();

                    if (!string.IsNullOrEmpty(launcher))
                    {
                        groups.Add(launcher);
                    }
                    break;
                case GameGroup.Publisher:
                    // Any null along this chain leaves groups null, which the final ?? turns into
                    // an empty list.
                    groups = game.GameData?.Companies?.Publishers?.Select(x => x.Name).ToList();
                    break;
                case GameGroup.Developer:
                    groups = game.GameData?.Companies?.Developers?.Select(x => x.Name).ToList();
                    break;
                case GameGroup.ReleaseYear:
                    var releaseYear = game.GameData?.ReleaseDate;
                    if (releaseYear != null)
                    {
                        var releaseDate = TimeUtility.RetrieveYearFromDate(releaseYear);
                        if (!string.IsNullOrEmpty(releaseDate))
                        {
                            groups.Add(releaseDate);
                        }
                    }
                    break;
                case GameGroup.SortLastPlayed:
                    var time = game.GameNode.LastUsedDate;
                    // A time of zero or less adds no group, so GroupedGames files the game under
                    // Unknown.
                    if (time > 0)
                    {
                        groups.Add(LastPlayedDate(time));
                    }
                    break;
                // For None do not Group the Games
                case GameGroup.NoGroup:
                    break;
            }

            return groups ?? new List<string>();
        }


        public IDictionary<string, ObservableCollection<MyGame>> GroupedGames(ListCollectionView source_list, GameGroup gameGroup)
        {
            // A new dictionary is built on each call, so results from an earlier call stay intact
            // for whoever holds them.
            _subCatogoryDictionary = new SortedDictionary<string, ObservableCollection<MyGame>>(new KeyComparer<string>(gameGroup));

            if (gameGroup.Equals(GameGroup.NoGroup))
            {
                // The whole source becomes one bucket; the as-cast gives null if the source
                // collection is not an ObservableCollection<MyGame>.
                _subCatogoryDictionary.Add(GameGroup.NoGroup.ToString(), source_list.SourceCollection as ObservableCollection<MyGame>);
                return _subCatogoryDictionary;
            }

            // Enumerating the view rather than its source applies the view's filter and sort.
            foreach (MyGame game in source_list)
            {

                // Copied into a new list so that adding Unknown never alters the game's own genre,
                // sub-genre or theme lists.
                var subGroups = new List<string>(GetSubGroups(game, gameGroup));
                if (subGroups.Count == 0)
                {
                    subGroups.Add(Resources.Unknown);
                }


                foreach (var subGroup in subGroups)
                {
                    if (!_subCatogoryDictionary.ContainsKey(subGroup))
                    {
                        _subCatogoryDictionary.Add(subGroup, new ObservableCollection<MyGame>());
                    }

                    // Each bucket gets its own shallow copy, so a game with two genres, say Action
                    // and RPG, appears as two separate items.
                    _subCatogoryDictionary[subGroup].Add(game.CreateShallowCopy());
                }
            }
            return _subCatogoryDictionary;
        }

        /// <summary>
        /// Turns epoch seconds into a local short date in the current culture, so games played on
        /// the same local day share a bucket.
        /// </summary>
        private string LastPlayedDate(long lastPlayedTime)
        {
            var launchTime = Core.Common.Utilities.DateTimeUtil.EpochSecondsToDateTime(lastPlayedTime);
            return launchTime.ToLocalTime().ToShortDateString();
        }

    }
}

/*
 * Builds a two-way index between games and rewards challenges. Update clears both dictionaries,
 * stores the inputs and rebuilds them. With filtering on, a challenge with a positive game id
 * links to listed games with that id. Otherwise it links to games whose friendly name or tracked
 * process name contains one of its process names, or whose executable names equal one of its
 * package names, ignoring case. With filtering off, each challenge whose id matches no listed game
 * gets a new placeholder App that carries only that id. GetGamesByChallenge reads the
 * challenge-to-games side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.GamesCommonLib;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.RewardsCommonLib.Enums;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using JetBrains.Annotations;

namespace IXVEVO.Omen.RewardsModule.Utilities
{
  // Builds mapping between games and available challanges


  internal class RewardGameMapping {
        /// <summary>
        /// Keys are App instances, so lookups use App's own Equals and GetHashCode.
        /// </summary>
        private readonly IDictionary<App, HashSet<IRewardsChallenge>> _gameToRewardsChallengeMap = new Dictionary<App, HashSet<IRewardsChallenge>>();
        private readonly IDictionary<IRewardsChallenge, HashSet<App>> _rewardsChallengeToGamesMap = new Dictionary<IRewardsChallenge, HashSet<App>>();
        private List<App> _gameList;
        private List<IRewardsChallenge> _rewardsChallenges;

        /// <summary>
        /// Clears before storing, so nothing from an earlier call survives, even when the new lists
        /// are null.
        /// </summary>
        public void Update(List<App> gameList, List<IRewardsChallenge> rewardsChallenges, bool filterByGameList = true)
        {
            Clear();
            _gameList = gameList;
            _rewardsChallenges = rewardsChallenges;
            UpdateMaps(filterByGameList);
        }

        public void Clear()
        {
            _gameToRewardsChallengeMap.Clear();
            _rewardsChallengeToGamesMap.Clear();
        }

        public HashSet<App> GetGamesByChallenge(IRewardsChallenge challenge)
        {
            // An unknown challenge gets an empty set stored for it, and the stored set itself is
            // returned, so later changes to it show up in the map.
            if (!_rewardsChallengeToGamesMap.TryGetValue(challenge, out var games))
            {
                games = new HashSet<App>();
                _rewardsChallengeToGamesMap.Add(challenge, games);
            }

            return games;
        }

        private void UpdateMaps(bool filterByGameList = true)
        {
            BuildMaps(filterByGameList);
        }

        private void BuildMaps(bool filterByGameList = true)
        {
            if (filterByGameList)
            {
                // With filtering on and no game list, both maps stay empty after Clear.
                if (_gameList == null)
                {
                    return;
                }
                foreach (var rewardsChallenge in _rewardsChallenges ?? Enumerable.Empty<IRewardsChallenge>())
                {
                    var gameId = rewardsChallenge.GameId;
                    IEnumerable<App> gamesByChallenge;

                    // Example: GameId 42 links every listed game whose GameData.GameId is 42; a
                    // game with no GameData compares as null and is skipped.
                    if (gameId > 0)
                    {
                        gamesByChallenge = _gameList.Where(i => i.GameData?.GameId == gameId);
                        AddToMap(gamesByChallenge, rewardsChallenge);
                    }
                    else
                    {
                        foreach (var process in rewardsChallenge.ProcessNames ?? Enumerable.Empty<string>())
                        {
                            // Lowercasing both sides makes the substring test ignore case, e.g.
                            // process "abc" matches friendly name "ABCD Launcher".
                            var processLower = process.ToLower();
                            gamesByChallenge = _gameList.Where(i =>
                                i.FriendlyName.ToLower().Contains(processLower) ||
                                (i.ProcessNameToTrack != null && i.ProcessNameToTrack.ToLower().Contains(processLower))
                            );
                            AddToMap(gamesByChallenge, rewardsChallenge);
                        }

                        foreach (var package in rewardsChallenge.PackageNames ?? Enumerable.Empty<string>())
                        {
                            // Package names must equal an executable name exactly, ignoring case;
                            // unlike process names, a partial match does not count.
                            gamesByChallenge = _gameList.Where(i => i.GetExecutableNames().Any(exeName => exeName.Equals(package, StringComparison.InvariantCultureIgnoreCase)));
                            AddToMap(gamesByChallenge, rewardsChallenge);
                        }
                    }
                }
            }
            else
            {
                foreach (var rewardsChallenge in _rewardsChallenges ?? Enumerable.Empty<IRewardsChallenge>())
                {
                    // Only challenges with no matching listed game are mapped here; a challenge
                    // whose id matches a listed game is left out of both maps.
                    if (_gameList == null || !_gameList.Any(i => i.GameData?.GameId == rewardsChallenge.GameId))
                    {
                        // A fresh App is built for each such challenge, carrying nothing but the
                        // game id.
                        var gameId = new App
                        {
                            GameData = new GameData()
                            {
                                GameId = rewardsChallenge.GameId
                            }
                        };
                        AddToMap(gameId, rewardsChallenge);
                    }
                }
            }
        }

        /// <summary>
        /// HashSets store a pair only once, so a game matched through several process or package
        /// names is not listed twice.
        /// </summary>
        private void AddToMap(App game, IRewardsChallenge rewardsChallenge)
        {
            if (!_rewardsChallengeToGamesMap.TryGetValue(rewardsChallenge, out var games))
            {
                games = new HashSet<App>();
                _rewardsChallengeToGamesMap.Add(rewardsChallenge, games);
            }

            games.Add(game);

            if (!_gameToRewardsChallengeMap.TryGetValue(game, out var challanges))
            {
                challanges = new HashSet<IRewardsChallenge>();
                _gameToRewardsChallengeMap.Add(game, challanges);
            }

            challanges.Add(rewardsChallenge);
        }

        /// <summary>
        /// The deferred Where query from BuildMaps is enumerated here, against the current
        /// _gameList.
        /// </summary>
        private void AddToMap(IEnumerable<App> games, IRewardsChallenge rewardsChallenge)
        {
            foreach (var game in games)
            {
                AddToMap(game, rewardsChallenge);
            }
        }
    }
}

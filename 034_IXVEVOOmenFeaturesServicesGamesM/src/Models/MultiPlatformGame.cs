/*
 * Bundles the copies of one game found on different launchers and tracks which copy acts as the
 * default. The constructor first points each game's MultiPlatform back at this object, then lists
 * each game's launcher in the same order, then picks the default. As a result, Platforms[i]
 * matches Games[i].
 */
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    public class MultiPlatformGame
    {
        public MultiPlatformGame(IReadOnlyList<MyGame> games)
        {
            Games = SetMultiPlatform(games ?? throw new ArgumentNullException(nameof(games)));
            Platforms = GetPlatforms(Games);
            DefaultGame = GetDefaultGame();
        }

        public MyGame DefaultGame { get; private set; }

        public IReadOnlyList<MyGame> Games { get; }

        public IReadOnlyList<Platform> Platforms { get; }

        /// <summary>
        /// When the platform is absent, returns false and keeps the current default; otherwise the
        /// first game on that launcher becomes the default.
        /// </summary>
        public bool TrySetDefaultGame(Platform platform)
        {
            if (Platforms.Contains(platform))
            {
                DefaultGame = Games.FirstOrDefault(x => x.GameNode.Launcher.Equals(platform));
                return true;
            }
            return false;
        }

        /// <summary>
        /// A Steam copy wins if there is one; otherwise the first game does, and an empty list
        /// throws here.
        /// </summary>
        private MyGame GetDefaultGame()
        {
            foreach (var game in Games)
            {
                if (game.GameNode.Launcher == Platform.steam)
                {
                    return game;
                }
            }

            return Games[0];
        }

        private IReadOnlyList<Platform> GetPlatforms(IReadOnlyList<MyGame> games)
        {
            var result = new List<Platform>();

            foreach (var game in games)
            {
                result.Add(game.GameNode.Launcher);
            }

            return result;
        }

        private IReadOnlyList<MyGame> SetMultiPlatform(IReadOnlyList<MyGame> games)
        {
            foreach (var game in games)
            {
                game.MultiPlatform = this;
            }

            return games;
        }
    }
}

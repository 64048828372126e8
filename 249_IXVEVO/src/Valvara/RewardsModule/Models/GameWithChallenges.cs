using System;
using System.Collections.ObjectModel;
using IXVEVO.Omen.GamesCommonLib.GameList;
using Prism.Mvvm;

namespace IXVEVO.Omen.RewardsModule.Models
{
    /// <summary>
    /// Represents a single game along with any available prize challenges.
    /// </summary>
    public class GameWithChallenges : BindableBase, IComparable<GameWithChallenges>
    {
        #region Instance Variables

        private readonly string _backupCoverImageUrl;
        private string _gameCoverImageUrl = string.Empty;

        #region Public Properties

        /// <summary>
        /// Gets the prize challenges available for this game.
        /// </summary>
        public ObservableCollection<ChallengeItem> Challenges { get; } = new ObservableCollection<ChallengeItem>();

        /// <summary>
        /// Gets the <see cref="App"/> object associated with this game.
        /// </summary>
        public App Game { get; }
        /// <summary>
        /// Falls back first to the backup URL given at construction, then to the game's own cover
        /// image; the first non-empty value found is cached in the field, so later changes to the
        /// backup or the game data are not picked up.
        /// </summary>
        public string GameCoverImageUrl
        {
            get
            {
                if (string.IsNullOrEmpty(this._gameCoverImageUrl))
                {
                    this._gameCoverImageUrl = this._backupCoverImageUrl;
                }

                if (string.IsNullOrEmpty(this._gameCoverImageUrl))
                {
                    // May store null here when the game has no data or cover image, so the getter
                    // can return null.
                    this._gameCoverImageUrl = this.Game.GameData?.CoverImage;
                }

                return this._gameCoverImageUrl;
            }
            // Setting an empty value re-arms the fallback chain on the next read.
            set => SetProperty(ref this._gameCoverImageUrl, value);
        }

        #endregion
        #endregion Instance Variables

        /// <summary>
        /// A null backup URL is normalised to empty so the getter's fallback checks behave the same
        /// for null and empty.
        /// </summary>
        public GameWithChallenges(App game, string backupCoverImageUrl)
        {
            this._backupCoverImageUrl = backupCoverImageUrl ?? string.Empty;

            Game = game;
        }

        #region IComparable

        /// <summary>
        /// Less-than override.
        /// </summary>
        /// <param name="left">Left.</param>
        /// <param name="right">Right.</param>
        /// <returns></returns>
        public static bool operator <(GameWithChallenges left, GameWithChallenges right)
        {
            return left.CompareTo(right) < 0;
        }

        /// <summary>
        /// Greater-than override.
        /// </summary>
        /// <param name="left">Left.</param>
        /// <param name="right">Right.</param>
        /// <returns></returns>
        public static bool operator >(GameWithChallenges left, GameWithChallenges right)
        {
            return left.CompareTo(right) > 0;
        }

        /// <summary>
        /// Less-than-or-equal override.
        /// </summary>
        /// <param name="left">Left.</param>
        /// <param name="right">Right.</param>
        /// <returns></returns>
        public static bool operator <=(GameWithChallenges left, GameWithChallenges right)
        {
            return left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// Greater-than-or-equal override.
        /// </summary>
        /// <param name="left">Left.</param>
        /// <param name="right">Right.</param>
        /// <returns></returns>
        public static bool operator >=(GameWithChallenges left, GameWithChallenges right)
        {
            return left.CompareTo(right) >= 0;
        }

        /// <summary>
        /// Equality override.
        /// </summary>
        /// <param name="left">Left.</param>
        /// <param name="right">Right.</param>
        /// <returns></returns>
        public static bool operator ==(GameWithChallenges left, GameWithChallenges right)
        {
            // Null-safe: two nulls are equal, and a null left side never calls Equals.
            if (left is null)
            {
                return right is null;
            }

            return left.Equals(right);
        }

        /// <summary>
        /// Inequality override.
        /// </summary>
        /// <param name="left">Left.</param>
        /// <param name="right">Right.</param>
        /// <returns></returns>
        public static bool operator !=(GameWithChallenges left, GameWithChallenges right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Implementation of IComparable for sorting the Game object
        /// </summary>
        /// <param name="other">Other GameWithChallenges object to compare.</param>
        public int CompareTo(GameWithChallenges other)
        {
            // Compares other to this, so sorting puts the most recently used game first.
            return other.Game.LastUsedDate.CompareTo(Game.LastUsedDate);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is GameWithChallenges other))
            {
                return false;
            }

            // Two instances are equal only when they wrap equal games and have the same last-used
            // date.
            return Game.Equals(other.Game) && this.CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            // Games without data all hash to zero; this keeps hashing from throwing but puts them
            // in one bucket.
            if (Game?.GameData == null)
            {
                return 0;
            }

            return Game.GetHashCode() ^ Game.GameData.GameId;
        }

        #endregion IComparable
    }
}

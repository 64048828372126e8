/*
 * Wraps a game link with a normalized URL plus localized display text and an icon path from
 * HyperLinkConstants. It orders links with the official website first and Wikipedia last.
 */
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    public class GameHyperLink : GameLink, IComparable<GameLink>
    {
        public GameHyperLink(GameLink gameLink) : base(UrlValidator.SetProperFormat(gameLink.Url), gameLink.Type)
        {
            var localizedLinkInfo = HyperLinkConstants.GetHyperLinkInfo(gameLink);


            Text = localizedLinkInfo[0];
            ImagePath = localizedLinkInfo[1];
        }

        public string ImagePath { get; }

        public string Text { get; }

        #region Implementation of IComparable<in GameLink>

        /// <summary>
        /// Equal types give 0; otherwise Website sorts before every other type and Wikipedia after,
        /// and the remaining types compare as strings. For example, Website against Wikipedia
        /// passes the first check and returns -1 from the second; Facebook against YouTube falls
        /// through to the string comparison, which is below zero.
        /// </summary>
        public int CompareTo(GameLink other)
        {
            var result = 0;
            if (Type.Equals(other.Type))
            {
                return result;
            }

            if (Type.Equals(HyperLinkConstants.WIKIPEDIA) || other.Type.Equals(HyperLinkConstants.WEBSITE))
            {
                result = 1;
                return result;
            }

            if (Type.Equals(HyperLinkConstants.WEBSITE) || other.Type.Equals(HyperLinkConstants.WIKIPEDIA))
            {
                result = -1;
                return result;
            }

            result = Type.CompareTo(other.Type);

            return result;
        }

        #endregion
    }
}

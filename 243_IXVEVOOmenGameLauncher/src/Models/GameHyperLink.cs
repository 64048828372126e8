/*
 * Turns an IGameLink into a displayable link that carries label text and an image path looked up
 * through GameConstant. It also orders links by their type string.
 */
using System;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.GamesCommonLib.GameList.Interfaces;

namespace IXVEVO.Omen.GameLauncher.Models
{
    public class GameHyperLink : GameLink, IComparable<IGameLink>
    {
        /// <summary>
        /// Image Path for local image
        /// </summary>
        public string ImagePath { get; set; }
        /// <summary>
        /// Display Name for button content
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Constructor Game Hyperlink
        /// </summary>
        /// <param name="gameLink">Game Link</param>
        public GameHyperLink(IGameLink gameLink)
        {
            // Index 0 is read as the label and index 1 as the image path, so the returned value
            // needs at least two entries.
            var hyperLinkInfo = GameConstant.GetHyperLinkInfo(gameLink);
            Text = hyperLinkInfo[0];
            ImagePath = hyperLinkInfo[1];
            // Stores the URL as returned by UrlValidator.SetProperFormat, not the raw value from
            // gameLink.
            Url = UrlValidator.SetProperFormat(gameLink.Url);
            Type = gameLink.Type;
        }

        public int CompareTo(IGameLink other)
        {
            int result = 0;
            if (Type.Equals(other.Type))
                return result;
            // Website always sorts first and Wikipedia last, and other types compare as strings.
            // Sorting Wikipedia, Forum and Website gives Website, Forum, Wikipedia.
            if (Type.Equals("Wikipedia") || other.Type.Equals("Website"))
            {
                result = 1;
            }
            else if (Type.Equals("Website") || other.Type.Equals("Wikipedia"))
            {
                result = -1;
            }
            else
            {
                result = Type.CompareTo(other.Type);
            }
            return result;
        }
    }
}

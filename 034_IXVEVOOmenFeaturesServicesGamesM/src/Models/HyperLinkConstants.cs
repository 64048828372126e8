/*
 * Names the link types the games view recognizes and maps each one to its localized label and
 * relative icon path.
 */
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Properties;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    public static class HyperLinkConstants
    {
        public const string FACEBOOK = "Facebook";
        public const string TWITTER = "Twitter";

        public const string WEBSITE = "Website";
        public const string WIKIPEDIA = "Wikipedia";
        public const string YOUTUBE = "YouTube";

        /// <summary>
        /// Returns a two-slot array: index 0 is the display text and index 1 the image path, the
        /// order GameHyperLink reads them in. Matching on the type string is case-sensitive, and a
        /// type with no case here leaves both slots null.
        /// </summary>
        public static string[] GetHyperLinkInfo(GameLink gameLink)
        {
            var result = new string[2];
            switch (gameLink.Type)
            {
                case WEBSITE:
                    result[0] = Resources.OfficialWebsite;
                    result[1] = "../Images/Links/official_website.png";
                    break;
                case FACEBOOK:
                    result[0] = Resources.FaceBook;
                    result[1] = "../Images/Links/facebook.png";
                    break;
                // The Twitter type uses the x-logo image.
                case TWITTER:
                    result[0] = Resources.Twitter;
                    result[1] = "../Images/Links/x-logo.png";
                    break;
                case YOUTUBE:
                    result[0] = Resources.YouTube;
                    result[1] = "../Images/Links/youtube.png";
                    break;
                case WIKIPEDIA:
                    result[0] = Resources.Wikipedia;
                    result[1] = "../Images/Links/wiki.png";
                    break;
            }

            return result;
        }
    }
}

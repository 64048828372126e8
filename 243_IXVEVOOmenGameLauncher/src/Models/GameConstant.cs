/*
 * Maps the type of a game link to a localized label and the relative path of its link icon image,
 * using five fixed type strings.
 */
namespace IXVEVO.Omen.GameLauncher.Models
{
    using GamesCommonLib.GameList.Interfaces;
    using Properties;

    /// <summary>
    /// Game Constant
    /// </summary>
    public class GameConstant
    {
        #region Hyperlink Constants
        public const string WEBSITE = "Website";
        public const string FACEBOOK = "Facebook";
        public const string TWITTER = "Twitter";
        public const string WIKIPEDIA = "Wikipedia";
        public const string YOUTUBE = "YouTube";
        #endregion Hyperlink Constants

        /// <summary>
        /// Get Interface Info
        /// </summary>
        /// <param name="gameLink"></param>
        /// <returns></returns>
        public static string[] GetHyperLinkInfo(IGameLink gameLink)
        {
            // Element 0 holds the label and element 1 the image path; a type that matches none of
            // the five constants leaves both null.
            string[] hyperLinkInfo = new string[2];
            // A switch on a string compares exactly, so the case of the type must match the
            // constants.
            switch (gameLink.Type)
            {
                case WEBSITE:
                    hyperLinkInfo[0] = Resources.OfficialWebsite;
                    hyperLinkInfo[1] = "../Images/Links/official_website.png";
                    break;

                case FACEBOOK:
                    hyperLinkInfo[0] = Resources.FaceBook;
                    hyperLinkInfo[1] = "../Images/Links/facebook.png";
                    break;

                case TWITTER:
                    hyperLinkInfo[0] = Resources.Twitter;
                    hyperLinkInfo[1] = "../Images/Links/twitter.png";
                    break;

                case YOUTUBE:
                    hyperLinkInfo[0] = Resources.YouTube;
                    hyperLinkInfo[1] = "../Images/Links/youtube.png";
                    break;

                case WIKIPEDIA:
                    hyperLinkInfo[0] = Resources.Wikipedia;
                    hyperLinkInfo[1] = "../Images/Links/wiki.png";
                    break;
            }

            return hyperLinkInfo;
        }
    }
}

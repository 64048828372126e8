/*
 * Maps a challenge type to the background brush, icon path and localized label used to show it.
 * Brushes and image paths are looked up by key in the application's resources. Types other than
 * the three handled are logged and give a null brush and empty strings.
 */
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.RewardsCommonLib.Enums;
using IXVEVO.Omen.RewardsModule.Properties;
using Constants = IXVEVO.Omen.RewardsModule.Constants;

namespace IXVEVO.Omen.RewardsModule.Utilities
{
  public sealed class RewardsResourceUtility
    {
        internal (Brush challengeTypeBackground, string challengeTypeImage, string challengeTypeLabel) UpdateTextAndResources(ChallengeType challengeType)
        {
            Brush challengeTypeBackground = null;
            string challengeTypeImage = string.Empty;
            string challengeTypeLabel = string.Empty;

            // Each case pairs one brush key, one image key and one localized label; a new
            // ChallengeType needs its own case here.
            switch (challengeType)
            {
                case ChallengeType.Sweepstake:
                    challengeTypeBackground = GetSolidColorBrush("Redemption_ChallengeType_Sweepstake_BG");
                    challengeTypeImage = GetImageSource("Rewards_Sweepstakesv3Icon");
                    challengeTypeLabel = Resources.Sweepstakes;
                    break;

                case ChallengeType.InGame:
                    challengeTypeBackground = GetSolidColorBrush("Redemption_ChallengeType_InGame_BG");
                    challengeTypeImage = GetImageSource("Rewards_InGameV3Icon");
                    challengeTypeLabel = Resources.InGame;
                    break;

                case ChallengeType.InstantWin:
                    challengeTypeBackground = GetSolidColorBrush("Redemption_ChallengeType_InstantWin_BG");
                    challengeTypeImage = GetImageSource("Rewards_InstantWinV3Icon");
                    challengeTypeLabel = Resources.InstantWin;
                    break;

                default:
                    this.LogInfo("Default");
                    break;
            }

            return (challengeTypeBackground, challengeTypeImage, challengeTypeLabel);
        }

        internal static SolidColorBrush GetSolidColorBrush(string brushName)
        {
            // FindResource throws when a key is missing, so the black-brush fallback applies only
            // when there is no current Application.
            var currentBrush = Application.Current?.FindResource(brushName) ?? Constants.BlackBrush;
            // The "as" cast yields null if the resource found is not a SolidColorBrush.
            return currentBrush as System.Windows.Media.SolidColorBrush;
        }

        private static string GetImageSource(string imageName)
        {
            // The resource's ToString result is used as the image path; the fixed pack URI is used
            // only when there is no current Application.
            var currentBrush = Application.Current?.FindResource(imageName)?.ToString() 
                               ?? "/IXVEVO.Omen.RewardsModule;component/Resources/Images/icon_instant-winv3.png";
            return currentBrush;
        }
    }
}

using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.RewardsCommonLib.Enums;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command;
using IXVEVO.Omen.RewardsModule.Events;
using IXVEVO.Omen.RewardsModule.Models;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.ViewModels;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.RewardsModule.Utilities
{
    /// <summary>
    /// Utility class for the Rewards Program
    /// </summary>
    public static class RewardsUtility
    {
        public static readonly string _rewardsPrizeStatus_Pending = "pending"; // currently in a pending drawing
        public static readonly string _rewardsPrizeStatus_Running = "running"; // currently running
        public static readonly string _rewardsPrizeStatus_Won = "won"; // won
        public static readonly string _rewardsPrizeStatus_Lost = "lost"; // lost
        internal const string AVAILABLE_PRIZE_CHALLENGES_KEY = "AVAILABLE_PRIZE_CHALLENGES_KEY";
        internal const string CHALLENGE_ITEM_KEY = "ChallengeItemKey";
        internal const string CHALLENGE_JOINED_KEY = "ChallengeJoinedKey";
        internal const string DATE_OF_BIRTH_NAVIGATION_KEY = "DateOfBirthNavigationKey";
        internal const string ERROR_MESSAGE = "ErrorMessage";
        internal const string LEARN_MORE_REGION = "LearnMoreRegion";
        internal const string NAME_OF_HOME_SCREEN = "RewardsDateOfBirthControl";
        internal const string NAVIGATE_TO_KEY = "NavigateToKey";
        internal const string NOT_ELIGIBLE_NAVIGATION_KEY = "NotEligibleNavigationKey";
        internal const string PRIME_LOGIN_CONTROL_NAVIGATION_KEY = "PrimeLoginControlNavigationKey";
        internal const string REWARDS_REGION = "RewardsRegion";
        internal const string SSO_LOGIN_CONTROL_NAVIGATION_KEY = "SSOLoginControlNavigationKey";
        public static readonly string _errorNotificationString = "errorNotification";

        /// <summary>
        /// Create Navigation Parameters for Date of Birth
        /// </summary>
        /// <param name="dateOfBirth"></param>
        /// <returns></returns>
        public static NavigationParameters CreateDateOfBirthNavigationParams(DateTime? dateOfBirth)
        {
            var parameters = new NavigationParameters();
            if (dateOfBirth != null)
            {
                parameters.Add(RewardsUtility.DATE_OF_BIRTH_NAVIGATION_KEY, dateOfBirth.Value);
            }
            return parameters;
        }

        /// <summary>
        /// Safe function to compute challenge status enum
        /// </summary>
        /// <param name="challenge"></param>
        /// <returns></returns>
        public static RewardsPrizeStatus GetChallengeStatus(IRewardsChallenge challenge)
        {
            // A null challenge is treated as unjoined, so callers such as the sorter never get an
            // exception here.
            if (challenge == null)
            {
                return RewardsPrizeStatus.New;
            }
            var prizeState = challenge.State;

            // process the more detailed state from the prize in the challenge 
            if (!string.IsNullOrEmpty(prizeState))
            {
                // The order of these checks matters. A non-empty State decides the result first,
                // and the expiry and progress checks below apply only when State is empty or not
                // one of won, lost or running.
                if (_rewardsPrizeStatus_Won.Equals(prizeState, StringComparison.InvariantCultureIgnoreCase))
                {
                    // if we have a sweepstakes drawing - there are additional terms and conditions to reveal the win state in pending state
                    if (challenge.IsSweepstakesChallenge && challenge.Prize.Drawing != null)
                    {
                        if (_rewardsPrizeStatus_Pending.Equals(challenge.Prize.Drawing.State, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return RewardsPrizeStatus.Pending;
                        }
                        else
                        {
                            return challenge.Prize.Drawing.Winner ? RewardsPrizeStatus.Won : RewardsPrizeStatus.Lost;
                        }
                    }

                    // A win without a drawing, or on a challenge that is not a sweepstakes, counts
                    // as won outright.
                    return RewardsPrizeStatus.Won;
                }
                else if (_rewardsPrizeStatus_Lost.Equals(prizeState, StringComparison.InvariantCultureIgnoreCase))
                {
                    return RewardsPrizeStatus.Lost;
                }
                else if (_rewardsPrizeStatus_Running.Equals(prizeState, StringComparison.InvariantCultureIgnoreCase))
                {
                    return RewardsPrizeStatus.InProgress;
                }
            }

            // we don't have a detailed prize state, just use our general status if we know
            if (challenge.IsExpired)
            {
                return RewardsPrizeStatus.Lost;
            }
            else if (string.IsNullOrEmpty(challenge.Progress))
            {
                return RewardsPrizeStatus.New;
            }

            return RewardsPrizeStatus.InProgress;
        }

        /// <summary>
        /// Go to Lower Level login flow  (uses the PimeLogin control to handle lower level authentication)
        /// </summary>
        /// <param name="regionManager"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="loginCompletedHandler"></param>
        /// <param name="navigatingFromControl"></param>
        public static void GoToLowerLevelLogin(IRegionManager regionManager, IEventAggregator eventAggregator, Action loginCompletedHandler, string navigatingFromControl)
        {
            // Unsubscribing first keeps the handler subscribed exactly once, even when this method
            // is called again before login completes.
            eventAggregator.GetEvent<WELVAVELLoginCompleted>().Unsubscribe(loginCompletedHandler);
            eventAggregator.GetEvent<WELVAVELLoginCompleted>().Subscribe(loginCompletedHandler, ThreadOption.UIThread);

            var navigationParameters = new NavigationParameters();
            navigationParameters.Add(PrimeLoginViewModel.HIDE_BACK_BUTTON_NAVIGATION_KEY, "NO_THANK_YOU");
            navigationParameters.Add(PrimeLoginViewModel.FOR_SSO_KEY, "THIS_IS_FOR_SSO");
            regionManager.RequestNavigate(CommonRegionConsts.FeatureRegion, "PrimeLogin", navigationParameters);
        }

        /// <summary>
        /// Go to Top level Login - (Signcontrol handles entry to higher multi-level login controls TOS and email log in).
        /// </summary>
        /// <param name="regionManager"></param>
        /// <param name="navigatingFromControl"></param>
        public static void GoToTopLevelLogin(IRegionManager regionManager, string navigatingFromControl)
        {
            LoginNavigation.NavigateToSignControl(regionManager, navigatingFromControl, "FeatureRegion");
        }

        /// <summary>
        /// Checks if a date meets a minimum age criteria
        /// </summary>
        /// <param name="dateOfBirth">Users birth Date</param>
        /// <param name="minimumAge">Minumum age needed</param>
        /// <param name="now">as of date to compute for</param>
        /// <returns></returns>
        public static bool IsDateOfBirthOverAgeCriteria(DateTime dateOfBirth, int minimumAge, DateTime now)
        {
            // The comparison is inclusive, so someone born exactly minimumAge years before now
            // already qualifies. AddYears handles month lengths and leap days, which simple day
            // arithmetic would get wrong.
            return dateOfBirth <= now.AddYears(-minimumAge);
        }

        /// <summary>
        /// Return whether this is an in-game challenge state, where the drawing state and following states is relevant AFTER the user has claimed their code. 
        /// </summary>
        /// <returns></returns>
        public static bool IsInGameChallenge(IRewardsChallenge rewardChallenge)
        {
            return RewardsCommonLib.Utilities.Utilities.IsAnInAppChallenge(rewardChallenge);
        }

        /// <summary>
        /// Navigate to Rewards screen.
        /// </summary>
        /// <param name="regionManager"></param>
        /// <param name="nameOfScreen"></param>
        public static void NavigateToRewardsScreen(IRegionManager regionManager, string nameOfScreen)
        {
            NavigateToRewardsScreen(regionManager, nameOfScreen, new NavigationParameters());
        }

        /// <summary>
        /// Navigate to Rewards screen.
        /// </summary>
        /// <param name="regionManager"></param>
        /// <param name="nameOfScreen"></param>
        /// <param name="additionalNavigationParameters"></param>
        public static void NavigateToRewardsScreen(IRegionManager regionManager, string nameOfScreen, NavigationParameters additionalNavigationParameters)
        {
            // NAVIGATE_TO_KEY is added only when a screen name is given. An empty name lets the
            // rewards screen choose its own view.
            var navitationParameters = new NavigationParameters();
            if (!string.IsNullOrEmpty(nameOfScreen))
            {
                navitationParameters.Add(NAVIGATE_TO_KEY, nameOfScreen);
            }
            // The extra parameters are copied after the screen key. A null collection here would
            // throw.
            foreach (var keyValue in additionalNavigationParameters)
            {
                navitationParameters.Add(keyValue.Key, keyValue.Value);
            }
            regionManager.RequestNavigate(CommonRegionConsts.FeatureRegion, "RewardsV3", navitationParameters);
        }

        public static void HideAllDialogs(IEventAggregator eventAggregator)
        {
            // Both dialog events are published with false so that every open learn-more dialog is
            // closed.
            eventAggregator.GetEvent<LearnMoreDialogClosedEvent>().Publish(false);
            eventAggregator.GetEvent<LearnMoreEvent>().Publish(false);
        }

        public static void OnChallengeJoinResponse(IEventAggregator eventAggregator, IDialogService dialogService, RewardsCallbackResult<IRewardsChallenge> joinedChallengeResponse)
        {
            // Only a failed join gets a response here. A successful join shows nothing.
            if (joinedChallengeResponse.HasError)
            {
                // Display error notification
                var errorNotification = new ErrorNotification();
                errorNotification.Title = Properties.Resources.StartChallengeError;
                errorNotification.ButtonLabel = Properties.Resources.Ok;

                DialogParameters dialogParameters = new DialogParameters();
                dialogParameters.Add(RewardsUtility._errorNotificationString, errorNotification);
                // The dialog result is not used, so the callback does nothing.
                dialogService.ShowDialog("RewardsErrorControl", dialogParameters, OnDialogClosed);
            }
        }

        /// <summary>
        /// Protect an account id
        /// </summary>
        /// <param name="plainText"></param>
        /// <returns></returns>
        public static string ProtectInfo(string plainText)
        {
            // Null or empty input gives an empty string rather than an encrypted value.
            if (string.IsNullOrEmpty(plainText))
            {
                return string.Empty;
            }

            try
            {
                var bytesToBeEncrypted = System.Text.Encoding.UTF8.GetBytes(plainText);
                var passwordBytes = new CryptUtil().EncryptData(bytesToBeEncrypted);
                var encodedString = Convert.ToBase64String(passwordBytes);
                return encodedString;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Remove unsupported in-game challenges
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static List<IRewardsChallenge> RemoveUnsupportedInAppChallenges(List<IRewardsChallenge> result)
        {
            // This always returns a new list, which is empty for null input. Every entry is copied
            // in its original order, so callers can change the result without touching the input.
            var ingameControlSupportedList = new List<IRewardsChallenge>();
            if (result != null)
            {
                foreach (var challenge in result)
                {
                    ingameControlSupportedList.Add(challenge);
                }
            }
            return ingameControlSupportedList;
        }

        /// <summary>
        /// Sort rewards by won first and then by who's about to expire first.
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static List<IRewardsChallenge> SortRewardsByWonFirst(List<IRewardsChallenge> result)
        {
            var wonChallenges = new List<IRewardsChallenge>();
            if (result == null)
            {
                return wonChallenges;
            }
            var inProgressChallenges = new List<IRewardsChallenge>();
            foreach (var chg in result)
            {
                // Only CompletedWon moves to the front. Pending sweepstakes results and other
                // statuses stay in the second group.
                if (GetChallengeStatus(chg) == RewardsPrizeStatus.Won)
                {
                    wonChallenges.Add(chg);
                }
                else
                {
                    inProgressChallenges.Add(chg);
                }
            }

            // Add all in-progress challenges to won challenges - to get the ViewAll page challenge list sorting/order correct
            wonChallenges.AddRange(inProgressChallenges);

            return wonChallenges;
        }

        public static void StartChallenge(IEventAggregator eventAggregator, IDialogService dialogService, ChallengeItem challenge)
        {
            if (challenge == null)
            {
                return;
            }

            // The current override cursor is saved here and set back once the join request has
            // been sent.
            var cursor = Mouse.OverrideCursor;
            Mouse.SetCursor(Cursors.Wait);
            _ = string.Empty;
            RewardsCommandPipeUtility.JoinChallenge(challenge.Challenge);
            // Claimable prizes stay on the current screen after joining.
            if (!challenge.IsClaimablePrize)
            {
                // NOTE - we need to navigate in a way that freshens the existing view model as the new screen and
                // a lot of stats data will have changed and we don't watch for those changes - just re-load the view model
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    FeatureInitiatedNavigationEvent.Instance.Publish(
                       new FeatureInitiatedNavigationEventArgs("RewardsV3", "InProgressRewards"));
                }));
            }
            Mouse.SetCursor(cursor);
        }

        /// <summary>
        /// Remove Region
        /// </summary>
        /// <param name="regionManager"></param>
        /// <param name="regionName"></param>
        public static void RemoveRegion(IRegionManager regionManager, string regionName)
        {
            // The guard means the region indexer is used only for a region that is registered, so
            // an unknown name does nothing.
            if (regionManager.Regions.ContainsRegionWithName(regionName))
            {
                regionManager.Regions[regionName].RemoveAll();
            }
        }

        /// <summary>
        /// To get account Id from encrypted string
        /// </summary>
        /// <param name="encodedText"></param>
        /// <returns></returns>
        public static string UnProtectInfo(string encodedText)
        {
            // The reverse of ProtectInfo: Base64 is decoded first, then the bytes are decrypted,
            // then the result is read as UTF-8.
            if (string.IsNullOrEmpty(encodedText))
            {
                return string.Empty;
            }

            try
            {
                var bytesToBeDecrypted = Convert.FromBase64String(encodedText);
                var passwordBytes = new CryptUtil().DecryptData(bytesToBeDecrypted);
                var cipherText = System.Text.Encoding.UTF8.GetString(passwordBytes);
                return cipherText;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Sort Challenges by Expiration time
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static int SortByExpiresTime(IRewardsChallenge first, IRewardsChallenge second)
        {
            // A null on either side compares as equal. The nulls stay where they are rather than
            // sorting to one end.
            if (first == null || second == null)
            {
                return 0;
            }

            // First check for dates
            if (first.ExpiresAt == second.ExpiresAt)
            {
                return 0;
            }
            else if (first.ExpiresAt > second.ExpiresAt)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        private static void OnDialogClosed(IDialogResult obj)
        {
        }
    }
}

/*
 * Static helpers for the rewards feature: cloud metadata flags, the challenge-won toast, and tests
 * on challenge state. One static CloudApi instance serves the two metadata methods.
 */
using System.Threading.Tasks;

using Versus;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.RewardsCommonLib.Properties;
using IXVEVO.Omen.RewardsCommonLib.Wrapper;
using IXVEVO.Omen.Core.Utilities;
using System;
using System.IO;
using System.Reflection;

namespace IXVEVO.Omen.RewardsCommonLib.Utilities
{
	public static class Utilities
	{
		#region Fields

		/// <summary>
		/// Created once when the type first initializes and shared by every call in this class.
		/// </summary>
		private static readonly CloudApi _omenCloudApi = new CloudApi(new OCCAuthProvider(), new OCCCommonStore());
		/// <summary>
		/// Compared with State by ordinal, case-sensitive string equality.
		/// </summary>
		public static readonly string   CHALLENGE_WON_STATE = "won";

		#endregion

		#region Utilities

		/// <summary>
		/// True only when the cloud returns user metadata whose IsMithrilInit is non-empty. Any
		/// non-empty value counts, not just the one written by
		/// MarkAlreadyAuthenticatedWithVersusInCloud.
		/// </summary>
		public static async Task<bool> HasAlreadyAuthenticatedWithVersusInCloud()
		{
			var user = await _omenCloudApi.GetUserMetadata();
			return user != null && !string.IsNullOrEmpty(user.IsMithrilInit);
		}

		/// <summary>
		/// Writes a non-empty IsMithrilInit value, which makes
		/// HasAlreadyAuthenticatedWithVersusInCloud return true afterwards.
		/// </summary>
		public static async Task MarkAlreadyAuthenticatedWithVersusInCloud()
		{
			await _omenCloudApi.SetUserMetadata(new CloudApi.SessionManagerUserMetadata()
			                                    {
				                                    IsMithrilInit = "Initialized"
			                                    });
		}

		/// <summary>
		/// Requires a non-null challenge with a non-null Prize, because both are dereferenced
		/// without checks.
		/// </summary>
		public static void SendToast(IRewardsChallenge challenge)
		{
			var toast = string.Empty;
			// Sweepstakes challenges get the entry-wording resource. Both formats insert the prize
			// display name.
			if (challenge.IsSweepstakesChallenge)
			{
				toast = string.Format(Resource.Toast_Challenge_Won_Entry, challenge.Prize.DisplayName);
			}
			else
			{
				toast = string.Format(Resource.Toast_Challenge_won, challenge.Prize.DisplayName);
			}

			// Builds the icon path from the folder that contains the executing assembly, then
			// Resources\Images, then the file name.
			var icon = Path.Combine(Path.Combine(Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName, "Resources\\Images"), "icon_omen_logo.png");
			Utility.SendToast("OMEN Gaming Hub", toast, null, icon, ToastTag.General, true);
		}

		/// <summary>
		/// True only for a non-null challenge whose ApiIntegratedGames array has at least one
		/// entry. A null challenge, a null array and an empty array all return false.
		/// </summary>
		public static bool IsAnInAppChallenge(IRewardsChallenge rewardChallenge)
		{
			if (rewardChallenge == null || rewardChallenge.ApiIntegratedGames == null)
			{
				return false;
			}

			if (rewardChallenge.ApiIntegratedGames.Length == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// A challenge counts as won if either test passes. Null returns false.
		/// </summary>
		public static bool ChallengeIsWon(IRewardsChallenge challenge)
		{
			if (challenge != null)
			{
				// The constant is the receiver, so a null State simply compares unequal instead of
				// throwing.
				if (CHALLENGE_WON_STATE.Equals(challenge.State))
				{
					return true;
				}

				// The second test covers a challenge whose state is something other than "won" but
				// whose prize has a non-empty WonAt.
				if ((challenge.Prize != null) && (!string.IsNullOrEmpty(challenge.Prize.WonAt)))
				{
					return true;
				}
			}

			return false;
		}

		#endregion
	}
}

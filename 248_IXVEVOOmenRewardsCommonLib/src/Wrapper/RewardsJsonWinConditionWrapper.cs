/*
 * Exposes the body, display name, application id and win-condition id of a JSONWinCondition
 * through IRewardsJsonWinCondition.
 */
using System;

using Versus;

using IXVEVO.Omen.RewardsCommonLib.Interfaces;

namespace IXVEVO.Omen.RewardsCommonLib.Wrapper
{
	[Serializable]
	public class RewardsJsonWinConditionWrapper : IRewardsJsonWinCondition
	{
		public RewardsJsonWinConditionWrapper(JSONWinCondition jsonWinCondition) => WinCondition = jsonWinCondition;

		#region IRewardsJsonWinCondition

		public object JSONWinCondition => WinCondition;

		public string Body => WinCondition.body;

		public string DisplayName => WinCondition.displayName;

		public string ApplicationId => WinCondition.applicationId;

		public string WinConditionId => WinCondition.winConditionId;
		#endregion

		#region private properties

		/// <summary>
		/// Set only by the constructor and may be null. The string properties dereference it
		/// without checks.
		/// </summary>
		private JSONWinCondition WinCondition;

		#endregion
	}
}

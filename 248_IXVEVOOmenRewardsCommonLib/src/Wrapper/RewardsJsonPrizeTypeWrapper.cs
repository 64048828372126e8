/*
 * Exposes the name and id of a JSONPrizeType through IRewardsJsonPrizeType. The wrapped object is
 * read without null checks and is also exposed untyped.
 */
using System;

using Versus;

using IXVEVO.Omen.RewardsCommonLib.Interfaces;

namespace IXVEVO.Omen.RewardsCommonLib.Wrapper
{
	[Serializable]
	public class RewardsJsonPrizeTypeWrapper : IRewardsJsonPrizeType
	{
		public RewardsJsonPrizeTypeWrapper(JSONPrizeType jsonPrizeType) => JsonPrizeType = jsonPrizeType;

		#region IRewardsJsonPrizeType

		public object JSONPrizeType => JsonPrizeType;
		public string Name => JsonPrizeType.name;
		public string PrizeTypeId => JsonPrizeType.prizeTypeId;
		#endregion

		#region private properties

		private JSONPrizeType JsonPrizeType;

		#endregion
	}
}

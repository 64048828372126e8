/*
 * Exposes the fields of a VsDrawing through IRewardsDrawing. Every property reads the stored
 * drawing directly, with no null checks.
 */
using System;

using Versus;

using IXVEVO.Omen.RewardsCommonLib.Interfaces;

namespace IXVEVO.Omen.RewardsCommonLib.Wrapper
{
	[Serializable]
	public class RewardsDrawingWrapper : IRewardsDrawing
	{
		public RewardsDrawingWrapper(VsDrawing vsDrawing) => Drawing = vsDrawing;

		#region IRewardsDrawing

		public object VsDrawing => Drawing;
		public string StartDate => Drawing.startDate;
		public string EndDate => Drawing.endDate;
		public string DrawDate => Drawing.drawDate;
		public string State => Drawing.state;
		public bool Winner => Drawing.winner;
		#endregion

		#region private properties

		/// <summary>
		/// Set only by the constructor. The raw object is also exposed untyped through VsDrawing.
		/// </summary>
		private VsDrawing Drawing;

		#endregion
	}
}

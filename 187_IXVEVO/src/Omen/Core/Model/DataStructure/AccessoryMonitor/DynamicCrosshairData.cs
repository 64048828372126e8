/*
 * Serializable record pairing an enabled flag with a display name.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
	[System.Serializable]
	public class DynamicCrosshairData
	{
		public bool Enable { get; set; }
		public string DisplayName { get; set; }
	}
}

/*
 * Per-platform BIOS data: GetBIOSDownloadPageLink matches a system ID against SSIDList and then
 * returns UndervoltingBIOS.
 */
namespace IXVEVO.Omen.AutoOverclockingModule.Models
{

	public struct PlatformDetailInfo
	{
		public string MinBIOSVer { get; set; }

		public string UndervoltingBIOS { get; set; }

		public string[] SSIDList { get; set; }
	}

	public class PlatformInfo
	{
		public PlatformCycle Cycle { get; set; }

		public PlatformDetailInfo DetaileInfo { get; set; }
	}	
}

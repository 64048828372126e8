/*
 * Monitor info: a size field, full and work-area rectangles, and flags.
 */
namespace IXVEVO.Omen.Core.Common.WinSdk
{
	public struct MONITORINFO
	{
		public uint cbSize;

		public RECT rcMonitor;

		public RECT rcWork;

		public uint dwFlags;
	}
}

/*
 * System command codes; every SC_ value is a multiple of 16, for example SC_SIZE, which is 61440
 * or 0xF000.
 */
namespace IXVEVO.Omen.Core.Common.WinSdk
{
	public enum SystemCommand
	{
		SC_CLOSE = 61536,
		SC_CONTEXTHELP = 61824,
		SC_DEFAULT = 61792,
		SC_HOTKEY = 61776,
		SC_HSCROLL = 61568,
		/// <summary>
		/// SCF_ISSECURE is 1, a low bit that no SC_ value uses, so it can be set alongside them.
		/// </summary>
		SCF_ISSECURE = 1,
		SC_KEYMENU = 61696,
		SC_MAXIMIZE = 61488,
		SC_MINIMIZE = 61472,
		SC_MONITORPOWER = 61808,
		SC_MOUSEMENU = 61584,
		SC_MOVE = 61456,
		SC_NEXTWINDOW = 61504,
		SC_PREVWINDOW = 61520,
		SC_RESTORE = 61728,
		SC_SCREENSAVE = 61760,
		SC_SIZE = 61440,
		SC_TASKLIST = 61744,
		SC_VSCROLL = 61552
	}
}

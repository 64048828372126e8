/*
 * Size message kinds, numbered 0 to 4 in declaration order.
 */
namespace IXVEVO.Omen.Core.Common.WinSdk
{
	public enum SizeMessages
	{
		SIZE_RESTORED,
		SIZE_MINIMIZED,
		SIZE_MAXIMIZED,
		SIZE_MAXSHOW,
		SIZE_MAXHIDE
	}
}

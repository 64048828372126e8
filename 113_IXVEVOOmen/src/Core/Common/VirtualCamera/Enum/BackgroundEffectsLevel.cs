/*
 * Two effect levels: Quality is 0 and Performance is 1.
 */
namespace IXVEVO.Omen.Core.Common.VirtualCamera.Enum
{
	public enum BackgroundEffectsLevel
	{
		Quality,
		Performance
	}
}

/*
 * Background effect kinds: Remove is 0, Blur is 1 and Image is 2.
 */
namespace IXVEVO.Omen.Core.Common.VirtualCamera.Enum
{
	public enum BackgroundEffectsType
	{
		Remove,
		Blur,
		Image
	}
}

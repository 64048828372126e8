/*
 * Two strengths: Weak is 0 and Strong is 1.
 */
namespace IXVEVO.Omen.Core.Common.VirtualCamera.Enum
{
	public enum Level
	{
		Weak,
		Strong
	}
}

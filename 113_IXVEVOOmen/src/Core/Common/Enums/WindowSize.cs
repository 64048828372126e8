/*
 * Window size steps, numbered 0 for small through 4 for xxlarge.
 */
namespace IXVEVO.Omen.Core.Common.Enums
{
    public enum WindowSize
    {
        small = 0,
        medium,
        large,
        xlarge,
        xxlarge
    }
}

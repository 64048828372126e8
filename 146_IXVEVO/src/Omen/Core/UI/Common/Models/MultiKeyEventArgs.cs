/*
 * Defines DelayOptions, the three delay choices: recorded, fixed, none.
 */
namespace IXVEVO.Omen.Core.UI.Common.Models;

public class MultiKeyEventArgs
{
    public enum DelayOptions
    {
        RecordedDelay,
        FixedDelay,
        NoDelay
    }
}

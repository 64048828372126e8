/*
 * Holds the shared constants for the Omen key background module; Entry.WmiEvent only starts a
 * process when the event id and data match EventHotkey and OmenKeyIdentifier.
 */
namespace IXVEVO.Omen.Background.OmenKey.Const;

internal class OmenKeyConsts
{
    #region Constants

    internal const string ResultReturnCodeJsonName = "returnCode";
    public const string ResultReturnDataJsonName = "returnData";
    internal const int HsaSuccess = 0;
    internal const int EventBezelButtonPressed = 4;
    internal const int ReadBiosCommand = 1;
    internal const int OsdWMICommandType = 12;
    internal const int WMICommandInputSize = 0;
    internal const int WMICommandOutputSize = 4;
    /// <summary>
    /// Compared with the event data, not the event id.
    /// </summary>
    internal const int OmenKeyIdentifier = 8613;
    internal const int EventHotkey = 29;

    #endregion
}

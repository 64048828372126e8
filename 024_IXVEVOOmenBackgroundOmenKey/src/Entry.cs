/*
 * Opens the omencommandcenter: URI through the shell when a WMI event matches the Omen hotkey
 * pair; Initial always returns true.
 */
namespace IXVEVO.Omen.Background.OmenKey;

using System.Diagnostics;
using IXVEVO.Omen.Core.Background.Basic;
using Const;
using IXVEVO.Omen.Core.Common.Extensions;

public class Entry : BaseEntry
{
    #region public function

    public override bool Initial()
    {
        return true;
    }

    public override void WmiEvent(object eventId, object eventData)
    {
        // Both arguments are cast to int, so a non-int value throws InvalidCastException.
        if ((int)eventId == OmenKeyConsts.EventHotkey && (int)eventData == OmenKeyConsts.OmenKeyIdentifier)
        {
            var url = "omencommandcenter:";
            var psi = new ProcessStartInfo();
            // A URI has no executable, so the shell must resolve its registered handler.
            psi.UseShellExecute = true;
            psi.FileName = url;
            this.LogError("Process Start","WmiEvent");
            Process.Start(psi);
        }
    }

    #endregion
}

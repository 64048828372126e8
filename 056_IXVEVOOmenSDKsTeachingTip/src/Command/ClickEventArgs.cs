/*
 * Carries the command parameter from ClickCommand.Execute to click handlers.
 */
using System;

namespace IXVEVO.Omen.SDKs.TeachingTip.Command
{
    public class ClickEventArgs : EventArgs
    {
        public Object Data;
    }
}

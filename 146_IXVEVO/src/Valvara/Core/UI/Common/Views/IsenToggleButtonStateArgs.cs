/*
 * Event data carrying one settable boolean flag, On, with no other state.
 */
using System;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public class IsenToggleButtonStateArgs : EventArgs
    {
       
        public bool On { get; set; }
    }
}

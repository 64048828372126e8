/*
 * Holds the zero-based page index reached after a Next or Previous click; the internal constructor
 * limits creation to this assembly.
 */
using System;

namespace IXVEVO.Omen.SDKs.TeachingTip.Events
{
    public class TeachingTipIndexEventArgs: EventArgs
    {
        #region Constructor
        internal TeachingTipIndexEventArgs(int index)
        {
            TeachingTipIndex = index;
        }
        #endregion
        #region Public Properties
        public int TeachingTipIndex { get; }
        #endregion
    }
}

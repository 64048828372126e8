/*
 * Static events let the host react to the teaching tip's buttons: the view model calls the
 * internal Raise methods after updating its page state, and each event is raised with a null
 * sender. Next and Previous pass TeachingTipIndexEventArgs holding the new page index; Close, Skip
 * and Done pass EventArgs.Empty.
 */
using System;

namespace IXVEVO.Omen.SDKs.TeachingTip.Events
{
    public class TeachingTipEvent
    {
        #region Close Event
        /// <summary>
        /// Static, so one subscription is shared by every tip instance and stays in place until it
        /// is removed.
        /// </summary>
        public static event EventHandler TeachingTipCloseEvent;
        internal static void RaiseTeachingTipCloseEvent() => TeachingTipCloseEvent?.Invoke(null, EventArgs.Empty);
        #endregion
        #region Skip Event
        public static event EventHandler TeachingTipSkipEvent;
        internal static void RaiseTeachingTipSkipEvent() => TeachingTipSkipEvent?.Invoke(null, EventArgs.Empty);
        #endregion
        #region Next Event
        public static event EventHandler TeachingTipNextEvent;
        internal static void RaiseTeachingTipNextEvent(TeachingTipIndexEventArgs index) => TeachingTipNextEvent?.Invoke(null, index);
        #endregion
        #region Previous Event
        public static event EventHandler TeachingTipPreviousEvent;
        internal static void RaiseTeachingTipPreviousEvent(TeachingTipIndexEventArgs index) => TeachingTipPreviousEvent?.Invoke(null, index);
        #endregion
        #region Done Event
        public static event EventHandler TeachingTipDoneEvent;
        internal static void RaiseTeachingTipDoneEvent() => TeachingTipDoneEvent?.Invoke(null, EventArgs.Empty);
        #endregion
    }
}

/*
 * Bundles a focus tracker and a mouse and keyboard tracker so callers start and stop both
 * together, handing the same country code to each.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.OmenCommandCenter.ActivityTracker;

namespace IXVEVO.Omen.OmenCommandCenterBackground.ActivityTracker
{
    internal class OmenUserActivity
    {
        private readonly MouseKeyTracker _mouseKeyTracker;
        private readonly FocusTracker _focusTracker;

        internal OmenUserActivity()
        {
            _mouseKeyTracker = new MouseKeyTracker();
            _focusTracker = new FocusTracker();
        }

        internal void Subscribe(string countryCode)
        {
            // The country code is assigned before each subscription so events raised as soon as
            // tracking starts already carry it.
            _focusTracker.CountryCode = countryCode;
            _focusTracker.SubscribeToFocusChange();
            _mouseKeyTracker.CountryCode = countryCode;
            _mouseKeyTracker.SubscribeGlobal();
        }

        internal void Unsubscribe()
        {
            _focusTracker.UnsubscribeFocusChange();
            _mouseKeyTracker.Unsubscribe();
        }
    }
}

/*
 * Exposes one persisted flag, IsFriendWidgetPinned, through PersistedData. The constructor writes
 * false under that key when it is absent. Each get reads the stored value again, and each set
 * saves it immediately.
 */
using System.Security.Principal;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class PersistedStore
    {
        PersistedData _persistedData;
        bool _isFriendWidgetPinned;

        public PersistedStore()
        {
            _persistedData = PersistedData.Instance;
            Initialize();
        }

        private void Initialize()
        {
            bool retVal = _persistedData.GetData("IsFriendWidgetPinned", out bool _);
            if (retVal == false)
            {
                _persistedData.SetData("IsFriendWidgetPinned", _isFriendWidgetPinned);
            }
        }

        public virtual bool IsFriendWidgetPinned
        {
            get
            {
                // GetData sets the field to false before parsing, so a missing key reads as false.
                _persistedData.GetData("IsFriendWidgetPinned", out _isFriendWidgetPinned);
                return _isFriendWidgetPinned;
            }

            set
            {
                _isFriendWidgetPinned = value;
                _persistedData.SetData("IsFriendWidgetPinned", value);
            }
        }
    }
}

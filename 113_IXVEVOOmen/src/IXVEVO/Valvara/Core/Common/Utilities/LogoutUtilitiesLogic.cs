/*
 * Carries out a logout: it announces the logout, clears the browser session and cache, wipes the
 * store and the auth provider's data, and then raises UserLoggedOutEvent with the device id.
 * setupForUnitTest suppresses the mediator publish. ClearBrowserCache and LogoutEvent are virtual,
 * so tests can replace them.
 */
using System;
using System.Threading;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public class LogoutUtilitiesLogic : ILogoutUtilities
    {
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1);

        internal LogoutUtilitiesLogic(): this(false) { }
        internal LogoutUtilitiesLogic(bool setupForUnitTest) 
        {
            _setupForUnitTest = setupForUnitTest;
        }
        private readonly bool _setupForUnitTest;

        public class LogoutEventArgs : EventArgs { public string DeviceId { get; set; } }
        /// <summary>
        /// The empty delegate lets Invoke run safely when nobody has subscribed.
        /// </summary>
        public event EventHandler UserLoggedOutEvent = delegate { };

        /// <summary>
        /// Fire logout event
        /// </summary>
        /// <param name="e">device id</param>
        public virtual void LogoutEvent(EventArgs e)
        {
            UserLoggedOutEvent.Invoke(this, e);
        }

        internal virtual void ClearBrowserCache()
        {
            WebBrowserHelper.ClearSession();
            WebBrowserHelper.ClearCache();
        }


        /// <summary>
        /// logout common handler
        /// </summary>
        public void LogoutActions(IOCCCommonStore store)
        {
            if (!_setupForUnitTest)
            {
                // This publish happens before the already-logged-out check, so subscribers hear
                // every logout request even when nothing else follows.
                Mediator.EventAggregator.GetEvent<LogoutUtilEvent>().Publish();
            }
            //if the device is already logged out, then don't 
            //make the user logout again, also don't clear session for no reason.
            if (!FeatureToggle.Instance.ShouldEnableHpbpLogin() && !store.IsLoggedIn)
            {
                CoreUtilitiesLogger.LogInfo("LogoutActions device already logged out");
                return;
            }

            ClearBrowserCache();

            // The id is read before CleanForLogout, so the event carries the value the store held
            // before cleaning.
            string deviceId = store.DeviceId;
            CoreUtilitiesLogger.LogInfo($"LogoutActions deviceId: {deviceId}");
            store.CleanForLogout();

            try
            {
                var provider = new OCCAuthProvider();
                provider.ClearData();
            }
            catch { }

            LogoutEvent(new LogoutEventArgs{ DeviceId = deviceId});
        }
    }
}

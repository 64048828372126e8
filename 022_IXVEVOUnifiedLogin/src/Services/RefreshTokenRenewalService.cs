/*
 * Keeps the signed-in user's token renewed before it expires, using a one-shot timer. Start is
 * guarded by a static semaphore and the started flag; it reads the threshold and calls
 * CheckRefresh. CheckRefresh reads the access token, asks CalculateTimeRemaining how long until
 * renewal is due, then either renews at once through RenewRefreshToken or arms the timer, whose
 * callback runs CheckRefresh again. A successful renewal arms the next timer from the new token. A
 * failure arms a 15-second retry, but only while the internet is available. When auto-renew is
 * enabled, network changes call Start or Stop.
 */
using System;
using System.Net;
using System.Threading;
using System.Timers;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.Models;

namespace IXVEVO.UnifiedLogin.Services
{
    public class RefreshTokenRenewalService
    {
        public static RefreshTokenRenewalService Instance { get; } = new RefreshTokenRenewalService();
        /// <summary>
        /// Static, so calls to Start are serialized across all instances, not just within one.
        /// </summary>
        private static SemaphoreSlim _sem = new SemaphoreSlim(1);
        private bool started = false;
        private System.Timers.Timer timer;
        /// <summary>
        /// Margin, in the same milliseconds as timeRemaining, that is subtracted from a token's
        /// remaining life. It is read from the store on each effective Start and is 0 before that.
        /// </summary>
        double threshold;
        private static HttpRequestHelper _httpRequestHelper = new HttpRequestHelper();

        private CommonStore _store = new CommonStore();
        private GlobalNetworkTimeHelper _globalNetworkTimeHelper = new GlobalNetworkTimeHelper();
        private AppSettingsHelper _appSettingsHelper = new AppSettingsHelper();

        /// <summary>
        /// This refers to Instance, so no second object subscribes to network changes.
        /// </summary>
        private static RefreshTokenRenewalService _RefreshTokenRenewalServiceObject = Instance;

        public RefreshTokenRenewalService()
        {
            if (_store.IsAutoRenewEnabled)
            {
                // Removing before adding means this instance holds at most one subscription.
                Networking.NetworkStateChanged -= NetworkStateChange;
                Networking.NetworkStateChanged += NetworkStateChange;
            }
        }

        public RefreshTokenRenewalService RefreshTokenRenewalServiceClassObject
        {
            get => _RefreshTokenRenewalServiceObject;
            // The setter replaces a static field, so the change is seen by every instance.
            set => _RefreshTokenRenewalServiceObject = value;
        }

        public AppSettingsHelper AppSettingsHelperClassObject
        {
            get => _appSettingsHelper;
            set => _appSettingsHelper = value;
        }

        /// <summary>
        /// The backing field is static, so setting it through any instance changes the helper used
        /// by all of them.
        /// </summary>
        public HttpRequestHelper HttpRequestHelperClassObject
        {
            get => _httpRequestHelper;
            set => _httpRequestHelper = value;
        }

        public GlobalNetworkTimeHelper GlobalNetworkTimeHelperWrapper
        {
            get => _globalNetworkTimeHelper;
            set => _globalNetworkTimeHelper = value;
        }

        /// <summary>
        /// While started is true, repeated calls do nothing. The early return still releases the
        /// semaphore through the finally block.
        /// </summary>
        public void Start()
        {
            try
            {
                _sem.Wait();
                if (started)
                {
                    return;
                }
                started = true;

                threshold = _store.TokenRenewalThreshold;
                Log.Info($"{nameof(RefreshTokenRenewalService)}:Start: use {threshold} interval");

                CheckRefresh();
            }
            finally
            {
                _sem.Release();
            }
        }

        /// <summary>
        /// Stops any pending timer and clears started, so the next Start runs CheckRefresh again.
        /// It does not take the semaphore.
        /// </summary>
        public void Stop()
        {
            if (timer != null)
            {
                timer.Stop();
            }

            started = false;
        }

        public void CheckRefresh()
        {
            Log.Info("-->CheckRefresh: entry");

            try
            {
                var token = _appSettingsHelper.GetAccessToken();

                if (string.IsNullOrEmpty(token))
                {
                    Log.Info($"{nameof(RefreshTokenRenewalService)}:checkRefresh: not logged in");
                    // Clearing started lets a later Start, such as one from a network change, try
                    // again once a token exists.
                    started = false;
                    return;
                }

                String issuer;
                Double timeRemaining;

                CalculateTimeRemaining(token, out issuer, out timeRemaining);

                if (_httpRequestHelper.IssuerIsCorrect(issuer))
                {
                    // Zero means renewal is due now: the token has expired, the server time could
                    // not confirm the expiry, or the remaining time is within the threshold.
                    if (timeRemaining == 0)
                    {
                        Log.Info($"{nameof(RefreshTokenRenewalService)}:checkRefresh: update refresh token now.");
                        RenewRefreshToken(token);
                    }
                    else
                    {
                        Log.Info($"{nameof(RefreshTokenRenewalService)}:checkRefresh: schedule update refresh token for {timeRemaining} ms");
                        StartRefreshTimer(timeRemaining);
                    }
                }
                else
                {
                    Log.Info($"{nameof(RefreshTokenRenewalService)}:checkRefresh: unknown issuer for token");
                }
            }
            catch (Exception ex)
            {
                Log.Info("-->CheckRefresh: exception: " + ex.Message);
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", string.Format("Exception while -->CheckRefresh: {0}", ex));
            }

            Log.Info("-->CheckRefresh: exit");
        }

        /// <summary>
        /// A zero interval becomes 1 ms because System.Timers.Timer rejects intervals that are not
        /// greater than zero.
        /// </summary>
        private void StartRefreshTimer(double interval)
        {
            if (interval == 0)
            {
                interval = 1;
            }

            // The previous timer is stopped and dropped, so only one renewal is pending at a time.
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }

            timer = new System.Timers.Timer();
            timer.Interval = interval;
            timer.Elapsed += new ElapsedEventHandler(RefreshTokenCallback);
            // Fires once. Each firing re-enters CheckRefresh, which picks the next interval.
            timer.AutoReset = false;
            timer.Start();
        }

        /// <summary>
        /// Runs on a thread-pool thread, outside the semaphore taken by Start.
        /// </summary>
        private void RefreshTokenCallback(object sender, ElapsedEventArgs e)
        {
            CheckRefresh();
        }

        private void RenewRefreshToken(string token)
        {
            Log.Info("++++++++++++++++++++++++++++++ " + $"{nameof(RefreshTokenRenewalService)}" + ":" + $"{nameof(RenewRefreshToken)}" + ": " + "validateTokenAndRenew");

            string refreshTokenStatus, newToken, newRefToken;
            refreshTokenStatus = _httpRequestHelper.validateTokenAndRenew(token, out newToken, out newRefToken, true);

            if (refreshTokenStatus == "success")
            {
                if (_store.CurrentServerStack != ServerStack.Production)
                {
                    Log.Info($"{nameof(RenewRefreshToken)} Refresh token status:" + refreshTokenStatus + ", token received: " + !string.IsNullOrEmpty(newToken) + ", refTok received:" + !string.IsNullOrEmpty(newRefToken));
                }
                else
                {
                    Log.Info($"{nameof(RenewRefreshToken)} Refresh token status:" + refreshTokenStatus);
                }

                String issuer;
                Double timeRemaining;

                CalculateTimeRemaining(newToken, out issuer, out timeRemaining);

                Log.Info($"{nameof(RefreshTokenRenewalService)}:checkRefresh: schedule update refresh token for {timeRemaining} ms");
                // The next renewal is scheduled from the new token's expiry, not the old one's.
                StartRefreshTimer(timeRemaining);
            }
            else
            {
                Log.Info($"{nameof(RenewRefreshToken)} Refresh token status:" + refreshTokenStatus);

                if (Networking.IsInternetAvailable)
                {
                    StartRefreshTimer(15000);
                }
            }
        }

        /// <summary>
        /// Reads the issuer and a Unix-timestamp expiry from the token. It returns in timeRemaining
        /// the milliseconds until renewal is due (expiry minus now minus threshold), or 0 when
        /// renewal is due now. long.Parse throws on a non-numeric expiry, and the exception
        /// propagates to the caller.
        /// </summary>
        public void CalculateTimeRemaining(string token, out string issuer, out double timeRemaining)
        {
            timeRemaining = 0;
            // With an unrecognized issuer, both outputs keep these defaults: an empty issuer and
            // 0.
            issuer = String.Empty;
            String timeSt = String.Empty;

            HttpRequestHelper httHelp = new HttpRequestHelper();
            httHelp.IdentifyIssuerAndExpiry(token, ref issuer, ref timeSt);

            if (httHelp.IssuerIsCorrect(issuer))
            {
                DateTime tokenTime = HttpRequestHelper.FromUnixTimestamp(long.Parse(timeSt));
                DateTime currentTime = DateTime.UtcNow;
                var comparer = DateTime.Compare(tokenTime, currentTime);

                // The server's time is requested only when the local UTC clock already places the
                // token at or past expiry.
                if (comparer <= 0)
                {
                    SessionServerTimeResponse retVal = GlobalNetworkTimeHelperWrapper.GetSessionManagerServerTime(token);

                    if (retVal?.statusCode == null || !retVal.statusCode.ToLower().Equals(HttpStatusCode.OK.ToString().ToLower()))
                    {
                        // there was an error
                        timeRemaining = 0;
                    }
                    else
                    {
                        // When the server still places the token before expiry, currentTime
                        // switches to the server time, so the remaining time is measured against
                        // the server clock.
                        comparer = DateTime.Compare(tokenTime, retVal.serverTime);

                        if (comparer <= 0)
                        {
                            timeRemaining = 0;
                        }
                        else
                        {
                            currentTime = retVal.serverTime;
                        }
                    }
                }

                // Example: expiry 10:00:00, current time 09:50:00 and threshold 60000 give 600000
                // ms; subtracting the threshold leaves 540000, so the timer fires at 09:59:00.
                timeRemaining = tokenTime.Subtract(currentTime).TotalMilliseconds;
                Log.Info($"{nameof(RefreshTokenRenewalService)}:CalculateTimeRemaining: time remaining: {timeRemaining}ms");

                // A comparer still at or below zero (expired locally with no good server reply, or
                // expired by the server clock) forces 0, whatever value was computed above.
                if (comparer <= 0 || timeRemaining <= threshold)
                {
                    timeRemaining = 0;
                }
                else
                {
                    timeRemaining = timeRemaining - threshold;
                }
            }
        }

        private void NetworkStateChange(object sender, EventArgs eventArgs)
        {
            if (Networking.IsInternetAvailable)
            {
                Log.Info($"{nameof(RefreshTokenRenewalService)}: NetworkStateChange: internet available");
                Start();
            }
            else
            {
                Log.Info($"{nameof(RefreshTokenRenewalService)}: NetworkStateChange: no internet available");
                Stop();
            }
        }
    }

    /// <summary>
    /// Pairs a fetched server time with the local time it was retrieved, which
    /// GlobalNetworkTimeHelper uses for its cache age check.
    /// </summary>
    public class ServerTimeState
    {
        public DateTime ServerTime { get; set; }
        public DateTime RetrievalTime { get; set; }
    }
}

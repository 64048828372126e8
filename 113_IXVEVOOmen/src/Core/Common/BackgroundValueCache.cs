/*
 * Holds one string value that is fetched in the background and handed to callers as an awaitable
 * task. GetValue, the one-shot timer and network-change events all go through
 * RequestNewValueIfNeeded. Under a lock, that method starts at most one fetch at a time once the
 * value is within two minutes of expiring. A fetch runs the OnRequestNewValue handler, which
 * answers by calling SetNewCacheValue or SkipNewCacheValue. Those complete the shared
 * TaskCompletionSource, save or reload the value through the registry-backed settings provider
 * under the offline cache id, and reset the expiry and the timer.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;

namespace IXVEVO.Omen.Core.Common
{
    public class BackgroundValueCache : IDisposable
    {
        private bool _inProgress;
        private readonly object _inProgessLock = new object();
        /// <summary>
        /// In-memory copy of the last value. On a skip it is filled lazily from the value saved
        /// under the offline cache id.
        /// </summary>
        private string _previouslyCachedValue = string.Empty;
        /// <summary>
        /// The task every GetValue caller awaits. It is replaced only after it completes, so all
        /// callers waiting during one fetch receive that fetch's outcome.
        /// </summary>
        private TaskCompletionSource<string> _cachedValue = CreateCacheValueTaskCompletionSource();
#pragma warning disable IDISP006
        // Event Handler is protected on build class.
        protected Func<Task> OnRequestNewValue;
#pragma warning restore IDISP006
        /// <summary>
        /// MinValue means no value has arrived yet. Timer and network refreshes stay off until the
        /// first SetNewCacheValue or SkipNewCacheValue.
        /// </summary>
        private DateTime _cachedLifetimeExpiration = DateTime.MinValue;
        protected readonly bool _enableInternetConnectedRefresh;
        private readonly Timer _requestCacheValueTimer;
        private readonly bool _enableTmerRefresh;
        private bool _disposed;
#pragma warning disable IDISP008
        private readonly string OFFLINE_CACHE_ID = null;
        private readonly IOmenCommandCenterSettingsProvider _registry;
#pragma warning restore IDISP008
        private const string PolicySDkTokenA = @"<POLICY_SDK_TOKEN_A>";
        private const string PolicySdkTokenB = @"<POLICY_SDK_TOKEN_B>";
        private const string PolicySdkTokenC = @"<POLICY_SDK_TOKEN_C>";
        /// <summary>
        /// Built once, on first access, from the three constants through CryptUtil, and shared by
        /// every instance.
        /// </summary>
        protected static readonly Lazy<string> _lazyToken = new Lazy<string>(() =>
        {
            var list = new List<string> { PolicySdkTokenB, PolicySDkTokenA, PolicySdkTokenC };
            return CryptUtil.ConvertToUnsecureString(CryptUtil.GetSecret(list));
        });
        
        public BackgroundValueCache(string offlineCacheId, bool enableTimerRefresh, bool enableInternetConnectedRefresh)
        {
            this.OFFLINE_CACHE_ID = offlineCacheId;

            this._registry = new OmenCommandCenterSettingsProvider(new WindowsRegistryService());
            this._enableTmerRefresh = enableTimerRefresh;
            this._enableInternetConnectedRefresh = enableInternetConnectedRefresh;

            // With AutoReset false the timer fires once per cache lifetime. AdvanceCacheLifetime
            // re-arms it each time a value arrives.
            _requestCacheValueTimer = new Timer { AutoReset = false };
            _requestCacheValueTimer.Elapsed += RequestCachedValueTimer_Elapsed;

            // Networking's event is static, so Dispose must unsubscribe or this instance stays
            // referenced from it.
            Networking.NetworkStateChanged += OnNetworkStateChanged;
        }

        public void Dispose()
        {
            if (_disposed) { return; }
            try
            {
                _disposed = true;

                _requestCacheValueTimer.Enabled = false;
                _requestCacheValueTimer.Elapsed -= RequestCachedValueTimer_Elapsed;
                _requestCacheValueTimer.Dispose();
                Networking.NetworkStateChanged -= OnNetworkStateChanged;

                // Cancels a fetch that is still pending, so awaiting callers get a cancellation
                // instead of waiting indefinitely. A task that already holds a value keeps it.
                _cachedValue.TrySetCanceled();
            }
            catch (Exception ex)
            {
                this.LogError($"Exception in BackgroundValueCache when Disposing {ex.Message}");
            }
        }

        private void OnNetworkStateChanged(object sender, EventArgs e)
        {
            if (_disposed) { return; }
            if (_cachedLifetimeExpiration == DateTime.MinValue) { return; }

            if (_enableInternetConnectedRefresh && Networking.IsInternetAvailable)
            {
                RequestNewValueIfNeeded();
            }
        }

        private void RequestCachedValueTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            RequestNewValueIfNeeded();
        }

        public void StartTimer()
        {
            if (_disposed) { return; }
            if (_cachedLifetimeExpiration == DateTime.MinValue) { return; }
            if (_enableTmerRefresh)
            {
                _requestCacheValueTimer.Enabled = true;
            }
        }

        public void StopTimer()
        {
            if (_disposed) { return; }
            _requestCacheValueTimer.Enabled = false;
        }

        private void RequestNewValueIfNeeded()
        {
            if (_disposed) { return; }
            bool requestNewValue = false;

            lock (_inProgessLock)
            {
                // The expiry check and the in-progress flag are tested and set together under the
                // lock, so concurrent callers start only one fetch.
                if (HasChachedValueExpired() && !_inProgress)
                {
                    _inProgress = true;
                    requestNewValue = true;
                }
            }

            if (requestNewValue)
            {
                // A completed task already holds the old value or fault, so a fresh source is made
                // for new callers. A still-pending source, such as the very first one, is reused
                // so its existing waiters get this fetch's result.
                if (_cachedValue.Task.IsCompleted)
                {
                    _cachedValue = CreateCacheValueTaskCompletionSource();
                }
                RequestNewValue();
            }
        }

        /// <summary>
        /// Treats the value as expired two minutes early. For example, with expiry 10:05 and now
        /// 10:04, now plus two minutes is 10:06, which is later than 10:05, so a refresh starts.
        /// </summary>
        private bool HasChachedValueExpired() => _cachedLifetimeExpiration < DateTime.Now.AddMinutes(2);

        private static TaskCompletionSource<string> CreateCacheValueTaskCompletionSource() => new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);


        public void SetNewCacheValue(string newValue, TimeSpan cacheLifetime)
        {
            HandleNewCacheValue(newValue, cacheLifetime,false);
        }

        protected void SkipNewCacheValue(TimeSpan cacheLifetime)
        {
            HandleNewCacheValue(null, cacheLifetime, true);
        }

        private void HandleNewCacheValue(string newValue, TimeSpan cacheLifetime, bool isSkipped) {
            lock (_inProgessLock)
            {
                string cachedAssignedValue;
                if (isSkipped) {
                    if (string.IsNullOrEmpty(_previouslyCachedValue)) {
                        // Falls back to the value last saved under the offline cache id, or to
                        // empty if nothing was saved.
                        _previouslyCachedValue = _registry.GetStringValue(OFFLINE_CACHE_ID, string.Empty);
                    }
                    cachedAssignedValue = _previouslyCachedValue;
                } else {
                    _previouslyCachedValue = newValue;
                    _registry.SetStringValue(OFFLINE_CACHE_ID, newValue);
                    cachedAssignedValue = newValue;
                }

                AdvanceCacheLifetime(cacheLifetime);
                // If the task already completed, it keeps its first result, although the field and
                // the registry still take the new value.
                _cachedValue.TrySetResult(cachedAssignedValue);
            }
        }

        private void AdvanceCacheLifetime(TimeSpan cacheLifetime) {
            _cachedLifetimeExpiration = DateTime.Now + cacheLifetime;
            this.StopTimer();
            // cacheLifetime must be positive, since Timer.Interval rejects zero or less. A
            // 30-minute lifetime gives 1,800,000 ms. StartTimer re-enables the timer only when
            // timer refresh is on.
            _requestCacheValueTimer.Interval = cacheLifetime.TotalMilliseconds;
            this.StartTimer();
        }

        private void RequestNewValue()
        {
            // Runs the fetch on the thread pool without the caller waiting. A null
            // OnRequestNewValue throws inside the try and becomes a fault on the task.
            Task.Run(async () =>
            {
                try
                {
                    // Skips the handler when the task was completed in the meantime. The finally
                    // block still clears the in-progress flag.
                    if (this._cachedValue.Task.IsCompleted) { return; }
                    // Faults from the handler are logged and passed to the waiting task; the expiry
                    // is left as it is, so a later GetValue starts a new fetch.
                    await this.OnRequestNewValue.Invoke().ConfigureAwait(false);
                    return;
                }
                catch (Exception ex)
                {
                    this.LogError("Exception in BackgroundValueCache when waiting for OnRequestNewValue");
                    this._cachedValue.TrySetException(ex);
                    return;
                }
                finally
                {
                    _inProgress = false;
                }
            }).ConfigureAwait(false);
        }

        protected async Task<string> GetValue()
        {
            if (!this._disposed) { RequestNewValueIfNeeded(); }
            // After Dispose no refresh is attempted, and the current task's outcome is returned:
            // an old value, a fault or a cancellation.
            return await _cachedValue.Task.ConfigureAwait(false);
        }
    }
}

/*
 * Tracks whether the machine has internet access through one cached, lazily evaluated flag on a
 * private singleton that listens to the Windows NetworkStatusChanged event. The first read of
 * IsInternetAvailable asks the current internet connection profile for its connectivity level and
 * caches the result. Later OS notifications, or ReEvalIsInternetAvailable, re-evaluate under the
 * same lock and raise NetworkStateChanged only when the boolean flips. Every evaluation also
 * raises NetworkEvaluated with the raw level.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Networking.Connectivity;

namespace IXVEVO.Omen.ReleaseNotes.Utilities
{
    [ExcludeFromCodeCoverage]
    public sealed class Networking : IDisposable
    {
        private static readonly Networking Instance = new Networking();
        private static readonly object IsInternetAvailableLock = new object();

        /// <summary>
        /// Both events start with an empty delegate, so they can be invoked without null checks.
        /// </summary>
        public static event EventHandler NetworkStateChanged = delegate { };
        public static event EventHandler<NetworkConnectivityLevel> NetworkEvaluated = delegate { };

        private bool? _isInternetAvailable;

        public static bool IsInternetAvailable => Instance.IsInternetAvailableInternal;

        private Networking()
        {
            NetworkInformation.NetworkStatusChanged += OnNetworkStatusChanged;
        }
        private bool IsInternetAvailableInternal
        {
            get
            {
                lock (IsInternetAvailableLock)
                {
                    // Null means not yet evaluated; the assignment inside ?? stores the fresh
                    // result, so later reads return the cache.
                    return (bool)(_isInternetAvailable ?? (_isInternetAvailable = IsInternetConnectionAvailable()));
                }
            }
            set
            {
                lock (IsInternetAvailableLock)
                {
                    _isInternetAvailable = value;
                }
            }
        }

        public static void ReEvalIsInternetAvailable()
        {
            Instance.OnNetworkStatusChanged(null);
        }

        private static bool IsInternetConnectionAvailable()
        {
            NetworkConnectivityLevel networkConnectivityLevel = GetNetworkConnectivityLevel();
            NetworkEvaluated(null, networkConnectivityLevel);
            return networkConnectivityLevel == NetworkConnectivityLevel.InternetAccess;
        }

        public void Dispose()
        {
            NetworkInformation.NetworkStatusChanged -= OnNetworkStatusChanged;
        }
        private static NetworkConnectivityLevel GetNetworkConnectivityLevel()
        {
            ConnectionProfile connection = NetworkInformation.GetInternetConnectionProfile();
            // A missing internet profile yields None; only InternetAccess makes the flag true, so
            // LocalAccess or ConstrainedInternetAccess both read as offline.
            return connection?.GetNetworkConnectivityLevel() ?? NetworkConnectivityLevel.None;
        }
        private static void NotifyListeners()
        {
            try
            {
                // Exceptions thrown by subscribers are swallowed, so they don't propagate into the
                // OS status callback or the ReEval caller.
                NetworkStateChanged(null, EventArgs.Empty);
            }
            catch (Exception)
            {}
        }
        private void OnNetworkStatusChanged(object sender)
        {
            bool oldState;
            bool newState;
            lock (IsInternetAvailableLock)
            {
                // The lock is reentrant, so the nested locks in the property accessors succeed. If
                // the cache was still empty, reading the old state triggers a second evaluation,
                // so no change is reported on that first pass.
                newState = IsInternetConnectionAvailable();
                oldState = IsInternetAvailableInternal;
                IsInternetAvailableInternal = newState;
            }
            if (oldState == newState)
            {
                return;
            }
            NotifyListeners();
        }
    }
}

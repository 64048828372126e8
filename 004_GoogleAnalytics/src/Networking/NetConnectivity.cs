/*
 * Tracks whether the machine has internet access, caching the answer and raising
 * NetworkStateChanged only when it flips. The constructor subscribes to the Windows network status
 * event and Dispose unsubscribes. That event and ReEvalIsInternetAvailable both run
 * OnNetworkStatusChanged, which re-queries the connection profile under the lock and stores the
 * new value. The cache fills lazily on the first read of IsInternetAvailable, and NetworkEvaluated
 * reports the raw connectivity level on every query.
 */
using IXVEVO.Omen.Logger.APIs;
using System;
using Windows.Networking.Connectivity;

namespace GoogleAnalytics.Networking
{
    internal class NetConnectivity : IDisposable, INetConnectivity
    {
        /// <summary>
        /// Null until first evaluated; afterwards holds the last known state.
        /// </summary>
        bool? isInternetAvailable = null;
        private readonly object IsInternetAvailableLock = new object();

        public NetConnectivity()
        {
            NetworkInformation.NetworkStatusChanged += OnNetworkStatusChanged;
        }

        public event EventHandler NetworkStateChanged = (sender, e) => { };

        public event EventHandler<NetworkConnectivityLevel> NetworkEvaluated = (sender, e) => { };

        public bool IsInternetAvailable
        {
            get
            {
                return IsInternetAvailableInternal;
            }
        }

        /// <summary>
        /// Indicates whether the current internet connectivity is available based on the previous known state.
        /// </summary>
        private bool IsInternetAvailableInternal
        {
            get
            {
                lock (IsInternetAvailableLock)
                {
                    // The first read queries the network and caches it; the trailing false never
                    // applies, since assigning a bool yields a value.
                    return isInternetAvailable ?? (isInternetAvailable = IsInternetConnectionAvailable()) ?? false;
                }
            }
            set
            {
                lock (IsInternetAvailableLock)
                {
                    isInternetAvailable = value;
                }
            }
        }

        public void ReEvalIsInternetAvailable()
        {
            OnNetworkStatusChanged(null);
        }

        private bool IsInternetConnectionAvailable()
        {
            var status = GetNetworkConnectivityLevel();
            NetworkEvaluated?.Invoke(null, status);
            return status == NetworkConnectivityLevel.InternetAccess;
        }

        public void Dispose()
        {
            NetworkInformation.NetworkStatusChanged -= OnNetworkStatusChanged;
        }

        private NetworkConnectivityLevel GetNetworkConnectivityLevel()
        {
            ConnectionProfile profile = NetworkInformation.GetInternetConnectionProfile();
            return profile?.GetNetworkConnectivityLevel() ?? NetworkConnectivityLevel.None;
        }

        private void NotifyListeners()
        {
            try
            {
                NetworkStateChanged?.Invoke(null, EventArgs.Empty);
            }
            catch (Exception) { }
        }

        private void OnNetworkStatusChanged(object sender)
        {
            bool isPreviouslyAvailable;
            bool isCurrentlyAvailable;

            // The lock is re-entrant, so the nested lock in IsInternetAvailableInternal doesn't
            // deadlock. If the cache was still empty, the old-value read queries again, so the
            // first call reports no change.
            lock (IsInternetAvailableLock)
            {
                isCurrentlyAvailable = IsInternetConnectionAvailable();
                isPreviouslyAvailable = IsInternetAvailableInternal;
                IsInternetAvailableInternal = isCurrentlyAvailable;
            }

            // Listeners run after the lock is released.
            if (isPreviouslyAvailable != isCurrentlyAvailable)
            {
                NotifyListeners();
            }
        }
    }
}

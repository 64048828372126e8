/*
 * Caches whether the machine has internet access and tells listeners when that changes. One
 * private instance subscribes to the platform's NetworkStatusChanged. The first read of
 * IsInternetAvailable queries the connection profile, and each status change or
 * ReEvalIsInternetAvailable call recomputes and overwrites the cached value. Every evaluation
 * raises NetworkEvaluated with the raw connectivity level, while NetworkStateChanged fires only
 * when the true/false answer flips.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Networking.Connectivity;

namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// Class for handling geting internet connectivity status based on  NetworkInformation.GetInternetConnectionProfile().
    /// </summary>
    public sealed class Networking : IDisposable
    {
        /// <summary>
        /// Created when the class is first used, which is also when the network status subscription
        /// begins.
        /// </summary>
        private static readonly Networking Instance = new Networking();
        private bool? isInternetAvailable;
        private static readonly object IsInternetAvailableLock = new object();

        /// <summary>
        /// Network StateChanged event.
        /// </summary>
        public static event EventHandler NetworkStateChanged = delegate { };

        /// <summary>
        /// Network Evaluated event.
        /// </summary>
        public static event EventHandler<NetworkConnectivityLevel> NetworkEvaluated = delegate { };

        private Networking()
        {
            NetworkInformation.NetworkStatusChanged += OnNetworkStatusChanged;
        }

        /// <summary>
        /// public property IsInternetAvailable for returning connectivity status.
        /// </summary>
        public static bool IsInternetAvailable => Instance.IsInternetAvailableInternal;

        private bool IsInternetAvailableInternal
        {
            get
            {
                // The setter and OnNetworkStatusChanged take this same lock. Monitor locks are
                // reentrant, so the nested property calls made while the lock is held do not
                // block.
                lock (IsInternetAvailableLock)
                {
                    if (!isInternetAvailable.HasValue)
                    {
                        isInternetAvailable = IsInternetConnectionAvailable();
                    }

                    var value = isInternetAvailable.GetValueOrDefault();
                    return value;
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

        /// <summary>
        /// ReEvalIsInternetAvailable.
        /// </summary>
        public static void ReEvalIsInternetAvailable()
        {
            Instance.OnNetworkStatusChanged(null);
        }

        private static bool IsInternetConnectionAvailable()
        {
            var connectivityLevel = GetNetworkConnectivityLevel();
            NetworkEvaluated?.Invoke(null, connectivityLevel);
            // Only full InternetAccess counts as online; local or constrained access gives false.
            return connectivityLevel == NetworkConnectivityLevel.InternetAccess;
        }

        /// <summary>
        /// Dispose method to unregister events.
        /// </summary>
        public void Dispose() => NetworkInformation.NetworkStatusChanged -= OnNetworkStatusChanged;

        private static NetworkConnectivityLevel GetNetworkConnectivityLevel()
        {
            // With no connection profile the level falls back to None, which reads as offline.
            return NetworkInformation.GetInternetConnectionProfile()?.GetNetworkConnectivityLevel() ?? NetworkConnectivityLevel.None;
        }

        private static void NotifyListeners()
        {
            // Exceptions thrown by listeners are caught here and do not reach the status-change
            // callback.
            try
            {
                NetworkStateChanged?.Invoke(null, EventArgs.Empty);
            }
            catch (Exception)
            {
            }
        }

        private void OnNetworkStatusChanged(object sender)
        {
            bool previousNetworkAvailability;
            bool isNetworkAvailable;
            lock (IsInternetAvailableLock)
            {
                isNetworkAvailable = IsInternetConnectionAvailable();
                // The previous value is read before it is overwritten. Example: cached true, now
                // false, so listeners are notified; true and true returns without notifying.
                previousNetworkAvailability = IsInternetAvailableInternal;
                IsInternetAvailableInternal = isNetworkAvailable;
            }

            if (previousNetworkAvailability == isNetworkAvailable)
            {
                return;
            }

            NotifyListeners();
        }
    }
}

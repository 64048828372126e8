/*
 * Tracks whether the machine has internet access through one private static instance that
 * subscribes to the platform network-status event. The cached flag is filled on the first read. It
 * is refreshed when the platform reports a change or when ReEvalIsInternetAvailable is called.
 * Each evaluation raises NetworkEvaluated with the measured level. NetworkStateChanged fires only
 * when the true/false result flips.
 */
using System;
using Windows.Networking.Connectivity;
namespace IXVEVO.UnifiedLogin.Utilities
{
    public sealed class Networking : IDisposable
    {
        private static readonly Networking Instance = new Networking();
        private static readonly object IsInternetAvailableLock = new object();
        /// <summary>
        /// Both events start with an empty handler, so invoking them never finds null.
        /// </summary>
        public static event EventHandler NetworkStateChanged = delegate { };
        public static event EventHandler<NetworkConnectivityLevel> NetworkEvaluated = delegate { };
        private bool? isInternetAvailable;
        private Networking()
        {
            NetworkInformation.NetworkStatusChanged += OnNetworkStatusChanged;
        }

        public static bool IsInternetAvailable
        {
            get { return Instance.IsInternetAvailableInternal; }
        }

        private bool IsInternetAvailableInternal
        {
            get
            {
                lock (IsInternetAvailableLock)
                {
                    // The first read measures connectivity and stores the result. Later reads
                    // return the stored value until OnNetworkStatusChanged overwrites it.
                    return this.isInternetAvailable ?? (this.isInternetAvailable = IsInternetConnectionAvailable()).GetValueOrDefault();
                }
            }

            set
            {
                lock (IsInternetAvailableLock)
                {
                    this.isInternetAvailable = value;
                }
            }
        }

        public static void ReEvalIsInternetAvailable()
        {
            // The handler ignores its sender, so null is passed.
            Instance.OnNetworkStatusChanged(null);
        }

        private static bool IsInternetConnectionAvailable()
        {
            var networkConnectivityLevel = GetNetworkConnectivityLevel();
            NetworkEvaluated?.Invoke(null, networkConnectivityLevel);
            return networkConnectivityLevel == NetworkConnectivityLevel.InternetAccess;
        }

        public void Dispose()
        {
            NetworkInformation.NetworkStatusChanged -= OnNetworkStatusChanged;
        }

        private static NetworkConnectivityLevel GetNetworkConnectivityLevel()
        {
            // If there is no internet connection profile, the level is treated as None.
            return NetworkInformation.GetInternetConnectionProfile()?.GetNetworkConnectivityLevel() ?? NetworkConnectivityLevel.None;
        }

        private static void NotifyListeners()
        {
            try
            {
                NetworkStateChanged?.Invoke(null, EventArgs.Empty);
            }
            catch (Exception)
            {
                //Too early. Do nothing.
            }
        }

        private void OnNetworkStatusChanged(object sender)
        {
            bool previous;
            bool current;
            // The property getter and setter take the same lock again, which C# allows on the same
            // thread. Holding the lock across the read and the write stops another thread from
            // changing the flag between them.
            lock (IsInternetAvailableLock)
            {
                current = IsInternetConnectionAvailable();
                // If the flag was never read, this getter measures connectivity again. In that
                // case previous equals current and no notification is sent.
                previous = IsInternetAvailableInternal;
                IsInternetAvailableInternal = current;
            }

            if (previous == current)
            {
                // Bail out if the internet access did not change
                return;
            }

            // Notify listeners outside of the lock
            NotifyListeners();
        }
    }
}

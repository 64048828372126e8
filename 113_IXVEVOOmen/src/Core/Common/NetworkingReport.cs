using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using System;
using Windows.Networking.Connectivity;

namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// Logs connectivity changes and republishes them through the event aggregator. The single
    /// instance is created eagerly when the type is first used.
    /// </summary>
    public sealed class NetworkingReport : IDisposable
    {
        private void OnNetworkStateChanged(object sender, EventArgs e)
        {
            // Any error from the status check or from subscribers is swallowed, so it never
            // reaches the Networking event source.
            try
            {
                this.LogInfo(
                    "Network changed, internet status: " +
                    (Networking.IsInternetAvailable
                        ? "Available"
                        : "Not Available"), "OnNetworkStateChanged");

                Mediator.EventAggregator.GetEvent<NetworkStatusChangedEvent>().Publish();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Logs only and publishes nothing; e is the evaluated connectivity level.
        /// </summary>
        private void OnNetworkEvaluated(object sender, NetworkConnectivityLevel e)
        {
            this.LogInfo($"Network checked, internet status: {e}", "OnNetworkEvaluated");
        }

        private NetworkingReport()
        {
            Networking.NetworkStateChanged += OnNetworkStateChanged;
            Networking.NetworkEvaluated += OnNetworkEvaluated;
        }

        /// <summary>
        /// Removes the handlers from the static Networking events. Without this, those events keep
        /// this instance alive.
        /// </summary>
        public void Dispose()
        {
            Networking.NetworkStateChanged -= OnNetworkStateChanged;
            Networking.NetworkEvaluated -= OnNetworkEvaluated;
        }

        public static NetworkingReport Instance = new NetworkingReport();
    }
}

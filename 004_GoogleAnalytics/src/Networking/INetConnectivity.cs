/*
 * Reports internet availability and raises events after each evaluation and on state changes;
 * reevaluation can also be forced.
 */
using System;
using Windows.Networking.Connectivity;

namespace GoogleAnalytics.Networking
{
	interface INetConnectivity
	{
		bool IsInternetAvailable { get; }

		event EventHandler<NetworkConnectivityLevel> NetworkEvaluated;
		event EventHandler NetworkStateChanged;

		void ReEvalIsInternetAvailable();
	}
}

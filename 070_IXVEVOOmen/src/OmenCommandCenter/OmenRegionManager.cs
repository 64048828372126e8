/*
 * Wraps a Prism RegionManager and hands region registration straight to it, while every
 * RequestNavigate overload ends up in the one taking a Uri, a callback and parameters. That
 * overload rejects a null callback and chains a logging callback ahead of the caller's, so failed
 * navigations are written to the event log. String sources are turned into relative-or-absolute
 * Uris on the way.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataRepository;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Regions;

namespace IXVEVO.Omen.OmenCommandCenter
{
    ///<inheritdoc/>
    [ExcludeFromCodeCoverage]
    internal sealed class OmenRegionManager : IRegionManager
    {
        /// <summary>
        /// Shared no-op callback for the overloads that take no callback, so they still pass the
        /// central overload's null check.
        /// </summary>
        private static readonly Action<NavigationResult> EmptyNavigationResultCallback = _ => { };

        /// <summary>
        /// All region and navigation state lives in this inner manager; the wrapper keeps none of
        /// its own.
        /// </summary>
        private readonly IRegionManager _regionManager = new RegionManager();

        #region IRegionManager

        /// <inheritdoc/>
        public IRegionCollection Regions
        {
            get
            {
                return this._regionManager.Regions;
            }
        }

        /// <inheritdoc/>
        public IRegionManager CreateRegionManager()
        {
            // Returns a new wrapper rather than the inner manager's own scoped manager, so scoped
            // managers keep the navigation logging; the new one has its own separate inner
            // RegionManager.
            return new OmenRegionManager();
        }

        /// <inheritdoc/>
        public IRegionManager AddToRegion(string regionName, object view)
        {
            return this._regionManager.AddToRegion(regionName, view);
        }

        /// <inheritdoc/>
        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {            
            return this._regionManager.RegisterViewWithRegion(regionName, viewType);
        }

        /// <inheritdoc/>
        public IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            return this._regionManager.RegisterViewWithRegion(regionName, getContentDelegate);
        }

        /// <inheritdoc/>
        public void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback)
        {
            this.RequestNavigate(regionName, source, navigationCallback, null);
        }

        /// <inheritdoc/>
        public void RequestNavigate(string regionName, Uri source)
        {
            this.RequestNavigate(regionName, source, EmptyNavigationResultCallback);
        }

        /// <inheritdoc/>
        public void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback)
        {
            var requestNavigateMessageBase = $"RequestNavigate - Region: {regionName} Source: {(string.IsNullOrEmpty(source) ? "<none>" : source)} -";

            if (source is null)
            {
                LogRequestNavigate(requestNavigateMessageBase);
                throw new ArgumentNullException(nameof(source));
            }

            this.RequestNavigate(regionName, new Uri(source, UriKind.RelativeOrAbsolute), navigationCallback);
        }

        /// <inheritdoc/>
        public void RequestNavigate(string regionName, string source)
        {
            this.RequestNavigate(regionName, source, EmptyNavigationResultCallback);
        }

        /// <inheritdoc/>
        public void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            // This prefix is captured by the logging callback and reused in the failure message it
            // writes.
            var requestNavigateMessageBase = $"{nameof(RequestNavigate)} - Region: {regionName} Uri: {source} -";

            // Null callbacks are rejected; the supplied callback is invoked after the logging one below.
            if (navigationCallback is null)
            {
                LogRequestNavigate(requestNavigateMessageBase + " navigationCallback was null");
                throw new ArgumentNullException(nameof(navigationCallback));
            }

            // The inner manager's overload without parameters is called when none are given,
            // instead of passing null through.
            if (navigationParameters is null)
            {
                // Adding the two delegates builds a multicast delegate that runs in order: the
                // logging check first, then the caller's callback.
                this._regionManager.RequestNavigate(regionName, source, LogRequestNavigateResult(requestNavigateMessageBase) + navigationCallback);
            }
            else
            {
                this._regionManager.RequestNavigate(regionName, source, LogRequestNavigateResult(requestNavigateMessageBase) + navigationCallback, navigationParameters);
            }
        }

        /// <inheritdoc/>
        public void RequestNavigate(string regionName, string target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            this.RequestNavigate(regionName, new Uri(target, UriKind.RelativeOrAbsolute), navigationCallback, navigationParameters);
        }

        /// <inheritdoc/>
        public void RequestNavigate(string regionName, Uri source, NavigationParameters navigationParameters)
        {
            this.RequestNavigate(regionName, source, EmptyNavigationResultCallback, navigationParameters);
        }

        /// <inheritdoc/>
        public void RequestNavigate(string regionName, string target, NavigationParameters navigationParameters)
        {
            this.RequestNavigate(regionName, new Uri(target, UriKind.RelativeOrAbsolute), navigationParameters);
        }

        private static Action<NavigationResult> LogRequestNavigateResult(string requestNavigateMessageBase)
        {
            return navigationResult =>
            {
                // GetValueOrDefault counts a null Result as a failure, so both false and null are
                // logged, e.g. "...Region: Main Uri: Home - NavigationResult: <error>".
                if (!navigationResult.Result.GetValueOrDefault())
                {
                    LogRequestNavigate($"{requestNavigateMessageBase} NavigationResult: {navigationResult.Error}");
                }
            };
        }

        /// <summary>
        /// Every entry gets the "OmenRegionManager::" prefix and is written at Info level, failures
        /// included.
        /// </summary>
        private static void LogRequestNavigate(string message) => OMENEventSource.Log.Info($"OmenRegionManager::{message}");

        #endregion
    }
}

/*
 * Watches two consent flags held in ConsentDataStore and raises an event for each flag when its
 * value changes after a registry change notification. A single lazily created instance records the
 * starting value of both flags. It then starts a RegistryChangeMonitor on the store's setting key.
 * Each Changed callback rereads the store and compares it with the recorded values. Subscribe
 * methods remove the handler before adding it, so repeated subscription leaves it attached once,
 * and Stop halts the monitor.
 */
using System;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Core.Common.ConsentManager
{
    public class ConsentChangesListener
    {
        /// <summary>
        /// Guards creation of the shared instance so concurrent first reads of Instance build only
        /// one listener and start only one monitor.
        /// </summary>
        private static readonly object _lockObject = new object();
        private static ConsentChangesListener _instance;
        private readonly RegistryChangeMonitor _registryChangeMonitor;
        private readonly ConsentDataStore _store;
        private bool _lastGaConsent;
        private bool _lastVersusConsent;

        public static ConsentChangesListener Instance
        {
            get
            {
                lock (_lockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new ConsentChangesListener();
                    }
                    return _instance;
                }
            }
        }

        public event EventHandler<bool> GaConsentChanged;
        public event EventHandler<bool> VersusConsentChanged;

        /// <summary>
        /// Baseline values are read before the monitor starts, so the first notification is
        /// compared against the state at construction rather than against false.
        /// </summary>
        private ConsentChangesListener()
        {
            _store = new ConsentDataStore();
            _lastGaConsent = _store.PrivacyPermissionGranted;
            _lastVersusConsent = _store.PrivacyPermissionGrantedVersusSystems;

            _registryChangeMonitor = new RegistryChangeMonitor(_store.OccSettingKey);
            _registryChangeMonitor.Changed += RegistryChangeMonitor_Changed;
            _registryChangeMonitor.Start();
        }

        public void SubscribeToGaConsentChanges(EventHandler<bool> eventHandler)
        {
            // Removing first makes subscription idempotent: calling this twice with the same
            // delegate still invokes it once per change.
            GaConsentChanged -= eventHandler;
            GaConsentChanged += eventHandler;
        }

        public void SubscribeForVersusConsentChanges(EventHandler<bool> eventHandler)
        {
            VersusConsentChanged -= eventHandler;
            VersusConsentChanged += eventHandler;
        }
        public void UnsubscribeToGaConsentChanges(EventHandler<bool> eventHandler)
        {
            GaConsentChanged -= eventHandler;
        }

        public void UnsubscribeForVersusConsentChanges(EventHandler<bool> eventHandler)
        {
            VersusConsentChanged -= eventHandler;
        }

        public void Stop()
        {
            _registryChangeMonitor.Stop();
        }

        /// <summary>
        /// Fires only for flags whose stored value differs from the cached one, so a registry
        /// change touching neither flag raises nothing.
        /// </summary>
        private void RegistryChangeMonitor_Changed(object sender, RegistryChangeEventArgs e)
        {
            if (_lastGaConsent != _store.PrivacyPermissionGranted)
            {
                // Handlers receive the new value, and the cache is updated after they return.
                GaConsentChanged?.Invoke(this, _store.PrivacyPermissionGranted);
                _lastGaConsent = _store.PrivacyPermissionGranted;
            }

            if (_lastVersusConsent != _store.PrivacyPermissionGrantedVersusSystems)
            {
                VersusConsentChanged?.Invoke(this, _store.PrivacyPermissionGrantedVersusSystems);
                _lastVersusConsent = _store.PrivacyPermissionGrantedVersusSystems;
            }
        }
    }
}

/*
 * Tracks whether the monitored application stays installed. Start checks installation through the
 * registry helper and, only if it is installed, starts a RegistryKeyListener on a fixed HKCU key.
 * Each change on that key calls OnRegistryChange, which checks installation again. Whenever a
 * check finds it not installed, an OGHNotInstalledEvent is published through the Prism event
 * aggregator. After a change notification that finds it missing, the listener is also told to
 * stop.
 */
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Events;
using System;
using CommonServiceLocator;

namespace IXVEVO.UnifiedLogin.Services.Registry
{
    internal class OmenInstallStateMonitor
    {
        ULRegistryHelper _registryHelper = new ULRegistryHelper();
        private RegistryKeyListener _registryKeyListener;

        /// <summary>
        /// Virtual, so a subclass can supply a different registry helper.
        /// </summary>
        public virtual ULRegistryHelper RegistryHelperVirtualWrapper { get => _registryHelper;  set => _registryHelper = value;  }

        /// <summary>
        /// Returns true only when the application is installed and the listener started. Returns
        /// false in every other case, including exceptions, which are logged.
        /// </summary>
        internal bool Start()
        {
            bool retVal = false;

            //we register for the OGH registry notification only if OGH is installed
            Log.Info("--> OmenInstallStateMonitor: Starting OGH install monitor");
            try
            {
                if (IsInstalled())
                {
                    if (!StartListener())
                    {
                        Log.Info("OmenInstallStateMonitor: unexpected error");
                    }
                    else
                    {
                        retVal = true;
                        Log.Info("OmenInstallStateMonitor: started registry listener");
                    }
                }

               
            }
            catch (Exception e)
            {
                Log.Info("OmenInstallStateMonitor: OGH install state: failed to start listener, " + e.Message);
            }
            Log.Info("<-- OmenInstallStateMonitor: Starting OGH install monitor");

            return retVal;
        }

        internal virtual bool StartListener()
        {
            _registryKeyListener = new RegistryKeyListener(@"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\AppHost\IndexedDB\AD2F1837.OMENCommandCenter_v10z8vjag6ke6");
            _registryKeyListener.RegistryChange += OnRegistryChange;

            // Returns false when the listener could not open the key.
            return _registryKeyListener.Start();
        }

        /// <summary>
        /// Publishes the not-installed event as a side effect, so both Start and OnRegistryChange
        /// notify subscribers.
        /// </summary>
        internal virtual bool IsInstalled()
        {
            bool retVal = false;

            if (!RegistryHelperVirtualWrapper.IsOGHInstalled())
            {
                PublishNotInstalledEvent();
            }
            else
            {
                retVal = true;
            }

            return retVal;
        }

        internal virtual void PublishNotInstalledEvent()
        {
            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<OGHNotInstalledEvent>().Publish();
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public void OnRegistryChange(object sender, RegistryChangeEventArgs eventArgs)
        {
            //Check if OGH is no longer installed when we get a registry change notification
            if (!IsInstalled())
            {
                // Setting Stop makes the listener's loop break after this handler returns, and the
                // listener's own Stop then clears its handlers.
                eventArgs.Stop = true;
                _registryKeyListener = null;
            }
        }
    }
}

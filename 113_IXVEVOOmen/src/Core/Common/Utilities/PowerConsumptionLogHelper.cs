/*
 * Logs battery charge state at a registry-controlled interval. InitializePowerConsumptionLog
 * writes the defaults under the settings key and starts watching that key. Each change then starts
 * or stops a System.Timers timer, and every tick writes the battery status to the event log.
 */
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using Microsoft.Win32;
using System;
using System.Timers;
using System.Windows.Forms;
using Timer = System.Timers.Timer;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public static class PowerConsumptionLogHelper
    {
        private static Timer _powerConsumptionLogTimer;
        private static WindowsRegistryService _registryService;
        private static IRegistryKey _registryKey;

        private const string POWER_CONSUMPTION_LOG = "PowerConsumptionLog";
        private const string LOG_ENABLE = "LogEnable";
        private const string INTERVAL = "Interval";
        private static PowerStatus powerStatus;

        public static void InitializePowerConsumptionLog()
        {
            powerStatus = SystemInformation.PowerStatus;
            _registryService = new WindowsRegistryService();
            _registryKey = _registryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey + $"\\{POWER_CONSUMPTION_LOG}", RegistryHive.CurrentUser);
            if (_registryKey != null)
            {
                // The defaults are written on every start-up, so logging is off and the interval
                // is three minutes until the key is changed again.
                _registryKey.SetBooleanValue(LOG_ENABLE, false);
                _registryKey.SetDoubleValue(INTERVAL, 3);
            }

            RegistryChangeMonitor changeMonitor = new RegistryChangeMonitor($"{OmenRegistryPaths.FullSettingsKey}\\{POWER_CONSUMPTION_LOG}");
            changeMonitor.Changed += OnRegChanged;
            changeMonitor.Start();

            // Because LogEnable was just set to false, the timer normally starts only through
            // OnRegChanged.
            if (_registryKey.GetBooleanValue(LOG_ENABLE, false))
            {
                StartLogTimer();
            }
        }

        private static void OnTimedEvent(object sender, EventArgs e)
        {
            LogBatteryStatus();
        }

        private static void StartLogTimer()
        {
            // Stopping first keeps exactly one timer running when the setting changes while
            // logging is on.
            StopLogTimer();

            double interval = _registryKey.GetDoubleValue(INTERVAL, 3);
            _powerConsumptionLogTimer = new Timer();
            // The interval is stored in minutes. Example: 3 becomes 180000 milliseconds.
            _powerConsumptionLogTimer.Interval = interval * 60 * 1000;
            _powerConsumptionLogTimer.Elapsed += OnTimedEvent;
            _powerConsumptionLogTimer.Start();

            // One entry is logged at once, so a change is confirmed without waiting a full
            // interval.
            LogBatteryStatus();
        }

        private static void StopLogTimer()
        {
            if (_powerConsumptionLogTimer != null)
            {
                _powerConsumptionLogTimer.Stop();
                _powerConsumptionLogTimer.Dispose();
                _powerConsumptionLogTimer = null;
            }
        }

        private static void OnRegChanged(object sender, EventArgs e)
        {
            if (_registryKey.GetBooleanValue(LOG_ENABLE, false))
            {
                StartLogTimer();
            }
            else
            {
                StopLogTimer();
            }
        }

        private static void LogBatteryStatus()
        {
            string batteryChargeStatus = powerStatus.BatteryChargeStatus.ToString();
            // BatteryLifePercent is a fraction. "P0" formats 0.85 as 85 percent with no decimals.
            string batteryLifePercent = powerStatus.BatteryLifePercent.ToString("P0");
            string message = $"BatteryChargeStatus: {batteryChargeStatus}, BatteryLifePercent: {batteryLifePercent}";

            OMENEventSource.Log.Info(message);
        }
    }
}

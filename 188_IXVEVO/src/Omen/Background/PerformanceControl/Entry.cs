using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.PerformanceControlModule.Models;

namespace IXVEVO.Omen.Background.PerformanceControl
{
    /// <summary>
    /// Runs the power-control algorithm the factory picks for this device. It only sends on the
    /// pipes (PowerControlBase); no command arriving from the UI or the overlay is handled here.
    /// </summary>
    public class Entry : BaseEntry
    {
        private PowerControlBase _powerControl;

        public override bool Initial()
        {
            base.Initial();
            _powerControl = PowerControlFactory.Get();
            _powerControl.InitSettings();
            return StartPowerControl();
        }

        /// <summary>
        /// Start() only marks the algorithm as running; the monitor thread and the heartbeat are
        /// started here, and Stop() ends all three.
        /// </summary>
        private bool StartPowerControl()
        {
            // The saved user settings, read as the background game service reads them.
            _powerControl.CurrentSettings = new FanControlModel().RestoreStorageSettingsV1();
            _powerControl.CurrentMode = _powerControl.CurrentSettings.Mode;
            if (!_powerControl.Start())
            {
                return false;
            }
            _powerControl.StartMonitorThread();
            _powerControl.StartHearbeatTimer();
            return true;
        }

        public override void UserLogon()
        {
            StartPowerControl();
        }

        public override void UserLogout()
        {
            _powerControl?.Stop();
        }

        public override bool Dispose()
        {
            _powerControl?.Stop();
            return true;
        }
    }
}

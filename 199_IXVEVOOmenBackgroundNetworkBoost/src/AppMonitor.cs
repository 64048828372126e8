/*
 * Wraps a BackgroundWorker that is created in the constructor with cancellation enabled;
 * StopThread asks it to cancel, but only while it is busy.
 */
using System.ComponentModel;

namespace IXVEVO.Omen.Background.NetworkBooster
{
   public class AppMonitor
    {

        BackgroundWorker _appMonitorWorker;

        public void StopThread()
        {
            if (_appMonitorWorker.IsBusy)
            {
                _appMonitorWorker.CancelAsync();
            }
        }
        public AppMonitor()
        {
            if (_appMonitorWorker == null)
            {
                _appMonitorWorker = new BackgroundWorker();
                // CancelAsync throws unless this is set, so StopThread depends on it.
                _appMonitorWorker.WorkerSupportsCancellation = true;
            }
        }
    }
}

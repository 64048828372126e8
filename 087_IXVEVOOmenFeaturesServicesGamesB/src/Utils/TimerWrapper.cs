/*
 * Wraps System.Timers.Timer behind ITimer. Start enables a timer that runs the callback on every
 * interval and calls Start again after a three-second delay. Stop halts the timer and clears it.
 */
using System.Threading.Tasks;
using System.Timers;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    class TimerWrapper : ITimer
    {
        private Timer _timer;

        public void Start(double interval, System.Action callback)
        {
            _timer = new Timer(interval);
            _timer.Elapsed += (sender, e) => callback();
            _timer.Enabled = true;
            Task.Run(async () =>
            {
                await Task.Delay(3000);
                _timer.Start();
            });
        }

        public void Stop()
        {
            _timer?.Stop();
            _timer = null;
        }
    }
}

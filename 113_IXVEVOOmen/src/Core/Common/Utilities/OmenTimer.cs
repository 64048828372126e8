/*
 * A DispatcherTimer that ticks every interval seconds (3 by default) and stops itself after at
 * most maxCount, or 100, counted ticks.
 */
using System;
using System.Windows.Threading;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public class OmenTimer : DispatcherTimer
    {
        protected const int DEFAULT_LOADER_TIME = 3;
        const int DEFAULT_TIMEOUT = 300; 

        int count;
        public OmenTimer(EventHandler eventHandler = null, double interval = DEFAULT_LOADER_TIME, int maxCount = 100)
        {
            Interval = TimeSpan.FromSeconds(interval);

            if (eventHandler != null)
                Tick += eventHandler;

            Tick += (_, e) =>
            {
                // This handler runs after the caller's. With maxCount 5, tick 6 stops the timer,
                // so the caller's handler runs six times. The count is then reset for a later
                // Start.
                if(++count > maxCount || count > 100)
                {
                    base.Stop();
                    count = 0;
                }
            };
        }
    }
}

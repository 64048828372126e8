using IXVEVO.Omen.Core.Common.Utilities;
using System;

namespace IXVEVO.Omen.GameLauncher
{
    /// <summary>
    /// A one-shot timer: the first tick stops it, so the extra handler passed in runs once per
    /// Start.
    /// </summary>
    public class LoaderTimer : OmenTimer
    {
        /// <summary>
        /// The interval default of 3.0 is passed straight to OmenTimer together with 100.
        /// </summary>
        public LoaderTimer(EventHandler extraEventHandler = null, double interval = 3.0)
            : base(extraEventHandler, interval, 100)
        {
            Tick += Timer_Tick;
        }

        /// <summary>
        /// Handles the <see cref="E:Tick" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            Stop();
        }
    }
}

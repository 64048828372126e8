/*
 * Timer that stops itself on its own Tick, so each Start gives one tick; any extra handler passed
 * in is handed to the base OmenTimer.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Module.Utilities
{
    public class LoaderTimer : OmenTimer
    {
        public LoaderTimer(EventHandler extraEventHandler = null, double interval = 3) : base(extraEventHandler, interval, 100)
        {
            this.Tick += new EventHandler(Timer_Tick);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            this.Stop();
        }
    }
}

/*
 * Fails only when Windows reports the power line as offline, so Online and Unknown both pass. The
 * other members are empty because the status is read fresh on each Run.
 */
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using System;
using System.Windows.Forms;

namespace IXVEVO.Omen.Background.PerformanceControl.CleanCreek
{
    public class PowerAdapterCriterion : ICriterion, IDisposable
    {
        public PowerAdapterCriterion()
        {

        }
        public void Dispose()
        {
        }

        public void StartMonitor()
        {
        }

        public void StopMonitor()
        {
        }

        public CleanCreekCriterion Run(int value = 0)
        {
            if (SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Offline)
            {
                return CleanCreekCriterion.ErrorDcMode;
            }
            return CleanCreekCriterion.OK;
        }
    }
}

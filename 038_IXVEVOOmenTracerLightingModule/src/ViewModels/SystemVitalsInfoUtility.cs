/*
 * Holds, behind a lazily created singleton, a static table of the four system-vital readings, each
 * starting at 0, a static table from owner objects to update delegates, and a public delegate
 * field whose signature takes such a reading table.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.TracerLightingModule.Enums;
using Newtonsoft.Json;

namespace IXVEVO.Omen.TracerLightingModule.ViewModels
{
    public class SystemVitalsInfoUtility : IDisposable
    {
        private static SystemVitalsInfoUtility _instance = null;
        /// <summary>
        /// Same parameter type as LightingZoneBindingValue.UpdateSystemVitalsInfo, so that method
        /// fits this delegate.
        /// </summary>
        public delegate void SystemVitalsInfoUpdate(Dictionary<SystemVitals, double> Msg);
        public SystemVitalsInfoUpdate SystemVitalsInfoHandler;
        private static Dictionary<object, SystemVitalsInfoUpdate> callbackTable = new Dictionary<object, SystemVitalsInfoUpdate>();
        private static Dictionary<SystemVitals, double> systemVitalsData = new Dictionary<SystemVitals, double>()
        {
            { SystemVitals.CpuTemperature, 0 },
            { SystemVitals.GpuTemperature, 0 },
            { SystemVitals.CpuUtilization, 0 },
            { SystemVitals.GpuUtilization, 0 },
        };

        public static SystemVitalsInfoUtility Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SystemVitalsInfoUtility();
                }
                return _instance;
            }
        }
        private SystemVitalsInfoUtility()
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Created unsignalled, so a wait on it blocks until Set is called.
        /// </summary>
        private ManualResetEvent systemVitalsManualResetEvent = new ManualResetEvent(false);


    }
}

/*
 * Keeps one shared SystemVitalsInfoUtility, created through the private constructor on the first
 * read of Instance and reused after that. The same class also holds a static table of four system
 * vitals readings, each starting at 0, and a public delegate field that can be given a dictionary
 * of readings.
 */
using System.Collections.Generic;
using System.Threading;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.TyphonLightingModule.Enums;

namespace IXVEVO.Omen.TyphonLightingModule.ViewModels
{
    public class SystemVitalsInfoUtility : System.IDisposable
    {
        private ManualResetEvent systemVitalsManualResetEvent = new ManualResetEvent(false);

        //decleare a way to handle Event field
        public delegate void SystemVitalsInfoUpdate(Dictionary<SystemVitals, double> Msg);

        #region singleton
        /// <summary>
        /// Stays null until Instance is first read; the private constructor below leaves Instance
        /// as the only way to obtain an object.
        /// </summary>
        private static SystemVitalsInfoUtility _instance = null;
        private SystemVitalsInfoUtility() { }
        #endregion


        #region GetModeGetPreset
        // Callback table
        private static Dictionary<object, SystemVitalsInfoUpdate> callbackTable = new Dictionary<object, SystemVitalsInfoUpdate>();
        //frontend Update 
        public SystemVitalsInfoUpdate SystemVitalsInfoHandler;

        //Data Get Data Structure
        private static Dictionary<SystemVitals, double> systemVitalsData = new Dictionary<SystemVitals, double>
        {
            {SystemVitals.CpuTemperature, 0},
            {SystemVitals.GpuTemperature, 0},
            {SystemVitals.CpuUtilization, 0},
            {SystemVitals.GpuUtilization, 0}
        };
        #endregion

        public void Dispose()
        {
        }
        public static SystemVitalsInfoUtility Instance
        {
            get
            {
                // Only the first read creates the object. Every later read returns that same
                // object.
                if (_instance == null)
                {
                    _instance = new SystemVitalsInfoUtility();
                }

                return _instance;
            }
        }
    }
}

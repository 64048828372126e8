/*
 * Widget model that loads and saves the plugin settings through a FileHandler and reads system
 * readings. LoadConfig blocks until the file read finishes and supplies an all-on fallback when
 * the list is empty. Temperature and percentage calls are passed through to
 * SystemPerformanceHelper. RAM usage is worked out from the dictionaries returned by a
 * per-instance RAM status object.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Threading.Tasks;
using SystemAdvPerformanceHelper = IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper;

namespace SystemVitalsCompactPlugin.Models
{
    /// <summary>
    /// Immutable holder for minimum, average and maximum frame rates, set once in the constructor.
    /// </summary>
    public class FpsEventArgs
    {
        public FpsEventArgs(int minFrameRate, int avgFrameRate, int maxFrameRate)
        {
            _minFrameRate = minFrameRate;
            _avgFrameRate = avgFrameRate;
            _maxFrameRate = maxFrameRate;
        }

        public int minFrameRate()
        {
            return _minFrameRate;
        }

        public int avgframeRate()
        {
            return _avgFrameRate;
        }

        public int maxFrameRate()
        {
            return _maxFrameRate;
        }

        private int _minFrameRate;
        private int _avgFrameRate;
        private int _maxFrameRate;
    }

    /// <summary>
    /// Setting keys whose strings equal the field names of FileHandler.Config.
    /// </summary>
    public static class ConfigID
    {
        public const string CPU = "CPU";
        public const string GPU = "GPU";
        public const string RAM = "RAM";
        public const string FPS = "FPS";
        public const string NET_UP = "NET_UP";
        public const string NET_DOWN = "NET_DOWN";
        public const string VERTICAL_ORIENTATION = "VERTICAL_ORIENTATION";
    }

    public class SystemVitalsCompactPluginWidgetModel
    {
        private FileHandler fh = new FileHandler();

        /// <summary>
        /// Static, so one unit value is shared by every model instance.
        /// </summary>
        public static TemperatureUnit _temperatureUnit = TemperatureUnit.C;

        /// <summary>
        /// Blocks the caller until the read completes. Task.Run moves the async read to the thread
        /// pool, so Wait does not need the caller's context to finish.
        /// </summary>
        public List<FileHandler.Config> LoadConfig()
        {
            Task<List<FileHandler.Config>> task = Task.Run(async () => await fh.ReadConfigFile().ConfigureAwait(false));
            task.Wait();

            if (task.Result.Count > 0)
            {
                return task.Result;
            }
            else
            {
                // Fallback used when the file holds an empty array: a single entry with every
                // option on, including VERTICAL_ORIENTATION.
                return new List<FileHandler.Config>{ new FileHandler.Config
                    {
                        CPU = true,
                        GPU = true,
                        RAM = true,
                        FPS = true,
                        NET_UP = true,
                        NET_DOWN = true,
                        VERTICAL_ORIENTATION = true
                    }
                };
            }

        }
        public async Task SaveConfigFile(List<FileHandler.Config> newConfig)
        {
            await fh.SaveConfigFile(newConfig);
        }

        public void Close()
        {
        }

        /// <summary>
        /// Logger named after the declaring type.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public void StartTrace()
        {
            _log.Info("[Model] StartTrace()");
        }

        [ExcludeFromCodeCoverage]
        public async Task<SystemPerformanceItem> GetSystemPerformance()
        {
            // The delay makes the method yield once before it builds the result.
            await Task.Delay(1);
            return new SystemPerformanceItem()
            {
                ram_Percentage = GetRamUsage()
            };
        }

        public async Task<string> GetTemperature(OmenHsaConsts.SystemType systemType)
        {
            return await SystemPerformanceHelper.GetTemperature(systemType);
        }

        public async Task<double> GetPercentage(OmenHsaConsts.SystemType systemType)
        {
            return await SystemPerformanceHelper.GetPercentage(systemType);
        }

        /// <summary>
        /// The RAM and network status objects belong to each instance, while the two speed fields
        /// below are static and shared.
        /// </summary>
        public SystemAdvPerformanceHelper.RAM.Status _ram = new SystemAdvPerformanceHelper.RAM.Status();
        public SystemAdvPerformanceHelper.Network.Status _net = new SystemAdvPerformanceHelper.Network.Status();
        public static double _networkUploadSpeed = 0;
        public static double _networkDownloadSpeed = 0;

        /// <summary>
        /// Scans every dictionary from _ram.Update(); the last one that holds both keys sets Used
        /// and Total. For example, Used 6 and Total 16 give 100*6/16 = 37.5, returned as "37.5%"
        /// (the decimal separator follows the current culture).
        /// </summary>
        public string GetRamUsage()
        {
            double Used = 0, Total = 0;
            foreach (Dictionary<string, double> dict in _ram.Update())
            {
                if (dict.ContainsKey("RAM_USED") && dict.ContainsKey("RAM_TOTAL"))
                {
                    Used = dict["RAM_USED"];
                    Total = dict["RAM_TOTAL"];
                }

            }

            // A Total of zero, or no dictionary carrying both keys, yields "--" and avoids
            // dividing by zero.
            if (Total > 0)
            {
                return ((100 * Used / Total).ToString("F1") + "%");
            }

            return "--";
        }
    }
}

using SystemAdvPerformanceHelper = IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper;
using log4net;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Threading.Tasks;

namespace SystemVitals.Models
{
    /// <summary>
    /// Settings file and RAM reading of the System Vitals widget (the compact plug-in 084 has the
    /// same model for its own settings).
    /// </summary>
    public class SystemVitalsWidgetModel
    {
        private FileHandler fh = new FileHandler();

        /// <summary>
        /// Blocks the caller until the read finishes. Task.Run keeps the read's continuations off
        /// the caller's synchronization context, so waiting from a UI thread does not deadlock on
        /// them. An empty list is replaced by an all-visible default.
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
                return new List<FileHandler.Config>{ new FileHandler.Config
                    {
                        CPU = true,
                        GPU = true,
                        RAM = true,
                        FPS = true,
                        NET = true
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

        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public void StartTrace()
        {
            _log.Info("[Model] StartTrace()");
        }

        [ExcludeFromCodeCoverage]
        public async Task<SystemPerformanceItem> GetSystemPerformance()
        {
            await Task.Delay(1);
            return new SystemPerformanceItem()
            {
                ram_Percentage = GetRamUsage()
            };
        }

        public SystemAdvPerformanceHelper.RAM.Status _ram = new SystemAdvPerformanceHelper.RAM.Status();

        /// <summary>
        /// Keeps the values from the last dictionary in _ram.Update() that has both keys. Example:
        /// 6144 used of 16384 total gives "37.5%"; "--" when no total was read.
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

            if (Total > 0)
            {
                return ((100 * Used / Total).ToString("F1") + "%");
            }

            return "--";
        }
    }
}

using System;
using System.Collections.Generic;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    /// <summary>
    /// Information stored about an optimized app.
    /// </summary>
    public class OptimizeAppInfo
    {
        /// <param name="app">The app that was optimized.</param>
        /// <param name="optimizedTime">The UTC time the app was optimized.</param>
        /// <param name="optimizeConfigFileInfos">A list of config file information used during optimization.</param>
        public OptimizeAppInfo(App app, DateTime optimizedTime, int targetFps, IReadOnlyList<OptimizeConfigFileInfo> optimizeConfigFileInfos, string boostSettings, string performanceSettings)
        {
            // The list is stored as given, not copied, so later changes by the caller show
            // through.
            App = app;
            OptimizedTime = optimizedTime;
            TargetFps = targetFps;
            OptimizeConfigFileInfos = optimizeConfigFileInfos;
            // Stores the settings text itself, not a path to it.
            this.BoostConfig = boostSettings;
            this.PerformanceConfig = performanceSettings;
        }

        /// <summary>
        /// The app that was optimized.
        /// </summary>
        public App App { get; }

        /// <summary>
        /// The UTC time the app was optimized.
        /// </summary>
        public DateTime OptimizedTime { get; }

        /// <summary>
        /// The target FPS used when optimizing.
        /// </summary>
        public int TargetFps { get; }

        /// <summary>
        /// Optimization information about config files used during optimization.
        /// </summary>
        public IReadOnlyList<OptimizeConfigFileInfo> OptimizeConfigFileInfos { get; }

        /// <summary>
        /// Contents of boost config used during optimization.
        /// </summary>
        public string BoostConfig { get; }

        /// <summary>
        /// Contents of performance config used during optimization.
        /// </summary>
        public string PerformanceConfig { get; }
    }
}

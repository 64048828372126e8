using System;
using System.IO;

namespace GameBoosterLib.ProcessOptimize
{
    /// <summary>
    /// Files holding the fixed process lists, as JSON arrays of names, next to the program.
    /// </summary>
    public static class ProcessApiConsts
    {
        public static readonly string ProcessBlackListPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProcessBlackList.json");
        public static readonly string GPUPriorityWhiteListPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GPUPriorityWhiteList.json");
        public static readonly string SystemProcessWhiteListPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SystemProcessWhiteList.json");
    }
}

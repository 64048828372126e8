using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace GameBoosterLib.SystemOptimizer
{
    /// <summary>
    /// Raises the minimum processor state of the active power scheme to 100 % while boosted and
    /// puts the saved value back on resume, through powercfg.
    /// </summary>
    public static class ProcessorOptimizer
    {
        private const string ProcThrottleMin = "SUB_PROCESSOR PROCTHROTTLEMIN";
        private const int BoostMinState = 100;
        private const int DefaultMinState = 5;
        private const int PowercfgTimeoutMs = 10000;

        private static int? _savedAcMinState;
        private static int? _savedDcMinState;

        public static Task<bool> CheckSupport()
        {
            return Task.Run(() => ReadMinState(out _, out _));
        }

        public static bool Boost()
        {
            if (!ReadMinState(out int ac, out int dc)) return false;
            _savedAcMinState = ac;
            _savedDcMinState = dc;
            return WriteMinState(BoostMinState, BoostMinState);
        }

        public static bool Resume()
        {
            if (_savedAcMinState == null || _savedDcMinState == null) return false;
            bool ret = WriteMinState(_savedAcMinState.Value, _savedDcMinState.Value);
            if (ret) { _savedAcMinState = null; _savedDcMinState = null; }
            return ret;
        }

        public static bool RestoreDefault()
        {
            return WriteMinState(DefaultMinState, DefaultMinState);
        }

        private static bool ReadMinState(out int ac, out int dc)
        {
            ac = dc = 0;
            if (!RunPowercfg("/query SCHEME_CURRENT " + ProcThrottleMin, out string output)) return false;
            var acMatch = Regex.Match(output, @"AC Power Setting Index:\s*0x([0-9a-fA-F]+)");
            var dcMatch = Regex.Match(output, @"DC Power Setting Index:\s*0x([0-9a-fA-F]+)");
            if (!acMatch.Success || !dcMatch.Success) return false;
            ac = Convert.ToInt32(acMatch.Groups[1].Value, 16);
            dc = Convert.ToInt32(dcMatch.Groups[1].Value, 16);
            return true;
        }

        private static bool WriteMinState(int ac, int dc)
        {
            return RunPowercfg($"/setacvalueindex SCHEME_CURRENT {ProcThrottleMin} {ac}", out _)
                && RunPowercfg($"/setdcvalueindex SCHEME_CURRENT {ProcThrottleMin} {dc}", out _)
                && RunPowercfg("/setactive SCHEME_CURRENT", out _);
        }

        private static bool RunPowercfg(string args, out string output)
        {
            output = string.Empty;
            try
            {
                var info = new ProcessStartInfo("powercfg.exe", args) { UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = true };
                using (var p = Process.Start(info))
                {
                    var read = p.StandardOutput.ReadToEndAsync();
                    if (!p.WaitForExit(PowercfgTimeoutMs)) { p.Kill(); return false; }
                    output = read.Result;
                    return p.ExitCode == 0;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("ProcessorOptimizer powercfg " + args + " : " + ex.Message);
                return false;
            }
        }
    }
}

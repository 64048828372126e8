/*
 * Turns command-line switches into StateMachine states, then applies the value that goes with each
 * state. The values go either to IntelXTUHelper's static settings or to an OcObject supplied by
 * the caller. ValueMaps.SetValue takes as its state argument the kind of StateMachine value that
 * ArgumentMaps.GetValue returns. Two switches, -reboot and -unexpectedreboot, take effect at
 * lookup time by setting helper flags, and both return Options. Any state that SetValue has no
 * case for, Options included, prints a usage line instead of throwing.
 */
using IXVEVO.Omen.CommonData;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Model.Device;
using System.Management;

namespace IXVEVO.Omen.OmenAutoOC
{
    #region "Automation State Machine enum "
    /// <summary>
    /// Byte-backed. Options is 0, which is also default(StateMachine), so a lookup that fails lands
    /// on it. The other states run in order from 16 to 42.
    /// </summary>
    public enum StateMachine : byte
    {
        Options = 0,
        ProfileName = 16,
        Iteration = 17,
        outputfilename = 18,
        dumpprofile = 19,
        interval = 20,
        reboot = 21,
        PID = 22,
        PValue = 23,
        CID = 24,
        CValue = 25,
        chipFamily = 26,
        cpuTopSpeed = 27,
        cacheTopSpeed = 28,
        targetVoltage = 29,
        disPlay = 30,
        StateOfCpuSpeed = 31,
        StateOfCacheSpeed = 32,
        StateOfCpuBenchmark = 33,
        StateOfCacheBenchmark = 34,
        StateOfVoltageCpuBenchmark = 35,
        StateOfCompletion = 36,
        cpuRatio = 37,
        cacheRatio = 38,
		BenchmarkScore = 39,
        ambientTemp = 40,
        GPUOnly = 41,
        VoltageBumpIndx = 42
    }
    #endregion
    #region "ArgumentMaps Class "
    public class ArgumentMaps
    {
        /// <summary>
        /// The default comparer is ordinal and case-sensitive, so "-pid" does not match "-Pid".
        /// </summary>
        private static Dictionary<string, StateMachine> _argCollection = new Dictionary<string, StateMachine>();
        
        /// <summary>
        /// Runs once, before the class is first used. Add throws on a repeated key, so each switch
        /// may appear only once here. -reboot and -unexpectedreboot are not added because GetValue
        /// handles them before the lookup.
        /// </summary>
        static ArgumentMaps()
        {
            _argCollection.Add("-t", StateMachine.Iteration);
            _argCollection.Add("-f", StateMachine.ProfileName);
            _argCollection.Add("-o", StateMachine.outputfilename);
            _argCollection.Add("-dumpprofile", StateMachine.dumpprofile);
            _argCollection.Add("-d", StateMachine.interval);
            _argCollection.Add("-Pid", StateMachine.PID);
            _argCollection.Add("-Pvalue", StateMachine.PValue);
            _argCollection.Add("-Cid", StateMachine.CID);
            _argCollection.Add("-Cvalue", StateMachine.CValue);
            _argCollection.Add("-chip", StateMachine.chipFamily);
            _argCollection.Add("-cpuTopSpeed", StateMachine.cpuTopSpeed);
            _argCollection.Add("-cacheTopSpeed", StateMachine.cacheTopSpeed);
            _argCollection.Add("-targetVoltage", StateMachine.targetVoltage);
            _argCollection.Add("-display", StateMachine.disPlay);
            _argCollection.Add("-cpuRatio", StateMachine.cpuRatio);
            _argCollection.Add("-cacheRatio", StateMachine.cacheRatio);
            _argCollection.Add("-BenchmarkScore", StateMachine.BenchmarkScore);
            _argCollection.Add("-ambientTemp", StateMachine.ambientTemp);
            _argCollection.Add("-GPUOnly", StateMachine.GPUOnly);
            _argCollection.Add("-VoltageBumpIndx", StateMachine.VoltageBumpIndx);
            _argCollection.Add("-stateOfCpuSpeed", StateMachine.StateOfCpuSpeed);
            _argCollection.Add("-stateOfCacheSpeed", StateMachine.StateOfCacheSpeed);
            _argCollection.Add("-stateOfCpuBenchmark", StateMachine.StateOfCpuBenchmark);
            _argCollection.Add("-stateOfCacheBenchmark", StateMachine.StateOfCacheBenchmark);
            _argCollection.Add("-stateOfVoltageCpuBenchmark", StateMachine.StateOfVoltageCpuBenchmark);
            _argCollection.Add("-stateOfCompletion", StateMachine.StateOfCompletion);
        }

        /// <summary>
        /// For an unknown switch, TryGetValue leaves result at default, which is Options. The
        /// return value alone therefore cannot tell an unknown switch apart from -reboot or
        /// -unexpectedreboot.
        /// </summary>
        public static StateMachine GetValue(string argument)
        {            
            StateMachine result = StateMachine.Options;
            switch (argument)
            {
                case "-reboot":
                    // Works only by side effect: the flag is set and Options is returned.
                    IntelXTUHelper.RequiredReboot = true;
                    break;
                case "-unexpectedreboot":
                    IntelXTUHelper.UnexpectedReboot = true;
                    break;
                default:
                    _argCollection.TryGetValue(argument, out result);
                    break;
            }
            return result;
        }
    }
    #endregion
    #region "ValueMaps Class "
    public class ValueMaps
    {
        /// <summary>
        /// Applies one value according to objState, which must unbox to StateMachine. The Parse
        /// calls use the current culture and throw FormatException or OverflowException on bad
        /// text, such as "abc", or "-5" for an id. These exceptions propagate to the caller.
        /// </summary>
        public static void SetValue(Object objState , string var, OcObject ocObject)
        {
            switch((StateMachine)objState)
            {
                case StateMachine.PID:
                    {
                        IntelXTUHelper.ParentTuneId = UInt32.Parse(var);
                        break;
                    }
                case StateMachine.PValue:
                    {
                        IntelXTUHelper.ParentTuneValue = Decimal.Parse(var);
                        break;
                    }
                case StateMachine.CID:
                    {
                        IntelXTUHelper.ChildTuneId = UInt32.Parse(var);
                        break;
                    }
                case StateMachine.CValue:
                    {
                        IntelXTUHelper.ChildTuneValue = Decimal.Parse(var);
                        break;
                    }
                case StateMachine.ProfileName:
                    {
                        // On failure only a log line is written and the method returns, so the
                        // caller gets no signal.
                        if(! IntelXTUHelper.AddProfile(var))
                        {
                            OMENEventSource.Log.Info("SetValue(), AddProfile() failed...");
                            return;
                        }                    
                        break;
                    }
                case StateMachine.interval:
                    {
                        IntelXTUHelper.IntervalMs = int.Parse(var);
                        break;
                    }
                case StateMachine.chipFamily:
                    {
                        // Case-sensitive substring test: "Core i7-8750H" gives true, but "I7"
                        // gives false.
                        IntelXTUHelper.IsCpuI7 = var.Contains("i7");
                        break;
                    }
                case StateMachine.cpuTopSpeed:
                    {
                        IntelXTUHelper.CpuTopSpeed = int.Parse(var);
                        break;
                    }
                case StateMachine.cacheTopSpeed:
                    {
                        IntelXTUHelper.CacheTopSpeed = int.Parse(var);
                        break;
                    }
                case StateMachine.targetVoltage:
                    {
                        IntelXTUHelper.VoltageTarget = Decimal.Parse(var);
                        break;
                    }
                case StateMachine.cpuRatio:
                    {
                        // cpuRatio, cacheRatio and BenchmarkScore are the only cases that write to
                        // ocObject, so only they need it to be non-null.
                        ocObject.CpuAcoresRatio = Decimal.Parse(var);
                        break;
                    }
                case StateMachine.cacheRatio:
                    {
                        ocObject.CacheCoreRatio = Decimal.Parse(var);
                        break;
                    }
				case StateMachine.BenchmarkScore:
                    {
                        ocObject.BenchmarkScore = Decimal.Parse(var);
                        break;
                    }
                case StateMachine.ambientTemp:
                    {
                        IntelXTUHelper.AmbientTemperature = int.Parse(var);
                        break;
                    }
                case StateMachine.GPUOnly:
                    {
                        // Upper-casing first makes "true", "True" and "TRUE" all match. Any text
                        // containing those letters, such as "untrue", also counts as true.
                        IntelXTUHelper.GPUOnlyTest = var.ToUpper().Contains("TRUE");
                        break;
                    }
                case StateMachine.VoltageBumpIndx:
                    {
                        IntelXTUHelper.VoltageBumpIndx = int.Parse(var);
                        break;
                    }
                case StateMachine.Iteration:
                    {
                        // Accepted with no effect, which keeps -t out of the usage message below.
                        break;
                    }
                // Reached by Options and by every mapped state with no case here, such as
                // outputfilename, dumpprofile and the StateOf states. It prints the value, not the
                // switch.
                default:
                    {                        
                        Console.WriteLine("unknown option {0}", var);
                        Console.WriteLine("usage: -t number of iteration -f profile name -o output file name -dumpprofile profile name -d interval in ms");
                        break;
                    }
            }
        }
    }
    #endregion
}

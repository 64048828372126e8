/*
 * Drives one auto-overclocking run in three steps: it parses argument tokens into an action and
 * option values, picks a tuning algorithm for the CPU, and hands the action to it. ProcessCommands
 * fills the shared _ocObject and _stateMachine. Init starts the Intel XTU SDK and builds the
 * algorithm around that same _ocObject and the AutoOcSettings instance. Start then runs the
 * algorithm with the chosen action. If Init finds no matching algorithm, Start does nothing and
 * GetDynamicAdjustmentThread returns null.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using System;
using System.Threading;

namespace IXVEVO.Omen.OmenAutoOC
{
    using Intel.Overclocking.SDK;

    public class AutoOverclocking
    {
        public bool IsOverClockingAble { get; private set; }

        /// <summary>
        /// Action chosen by ArgumentParser and passed to the algorithm by Start.
        /// </summary>
        private StateMachine _stateMachine;
        /// <summary>
        /// Parser state: Options means the next token is an option or an action, and any other
        /// value names the option still waiting for its value.
        /// </summary>
        private StateMachine _state;
        /// <summary>
        /// Filled by ValueMaps.SetValue during parsing and shared with the algorithm built in Init.
        /// </summary>
        private OcObject _ocObject;
        public Algorithm _algorithm;
        public bool IsRebooting;
        public AutoOcSettings AutoOcSettings;

        public const string FeatureString = "Undervolting";

        public AutoOverclocking()
        {
            _ocObject = new OcObject();
            AutoOcSettings = new AutoOcSettings();
        }
        /// <summary>
        /// Inputs from StateOfCpuSpeed through StateOfCompletion select the action passed to the
        /// algorithm. Every other input names the option whose value comes next.
        /// </summary>
        private void ArgumentParser(string var)
        {
            StateMachine input = ArgumentMaps.GetValue(var);
            if ((input >= StateMachine.StateOfCpuSpeed) &&
                (input <= StateMachine.StateOfCompletion))
            {
                _stateMachine = input;
                return;
            }
            _state = input;
        }

        public bool ProcessCommands(string[] args)
        {
            // Returns false for null or empty input without touching the parse state.
            if ((args == null) || (args.Length == 0))
            {
                return false;
            }

            this.LogInfo("Parsing args..., args = " + string.Join(" ", args));
            // An option token followed by a value token sets _state to that option, passes the
            // value to ValueMaps.SetValue, and returns _state to Options. An action token leaves
            // _state at Options, so the token after it is parsed again. The state is not reset
            // between calls, so a trailing option with no value carries over to the next call.
            foreach (string str in args)
            {
                if (_state == StateMachine.Options)
                {
                    ArgumentParser(str);
                    continue;
                }
                ValueMaps.SetValue(_state, str, _ocObject);
                _state = StateMachine.Options;
            }

            this.LogInfo($"_ocObject.CpuAcoresRatio = {_ocObject.CpuAcoresRatio}, _ocObject.CacheCoreRatio = {_ocObject.CacheCoreRatio}");

            return true;
        }

        public void Init(string mode)
        {
            this.LogInfo("Init Intel XTU service");
            // The SDK service is started and initialised before support is queried or benchmark
            // and tuning are set up.
            IntelXTUHelper.StartSDKService();
            IntelXTUHelper.Init();
            IsOverClockingAble = IntelXTUHelper.IsOverclockSupported;
            this.LogInfo("Setup benchmark and tuning");
            IntelXTUHelper.BenchmarkSet();
            IntelXTUHelper.SetupTune();

            string familyName = IntelXtuSdkWrapper.GetProcessorFamily();
            this.LogInfo($"{this}, familyName = {familyName}");

            // An exact, case-sensitive match on "Undervolting" selects the undervolting algorithm
            // whatever the processor family is.
            if (mode.Equals(FeatureString))
            {
                this.LogInfo("Init AlgorithmUnderVoltage");
                _algorithm = new AlgorithmUnderVoltage(_ocObject, AutoOcSettings);
                IntelXTUHelper.AlgoVer = AlgorithmVersion.UndervoltingV0;
                return;
            }

            // Family names are matched exactly as the SDK returns them.
            switch (familyName)
            {
                case "kabylake":
                    this.LogInfo("Init AlgorithmV10");
                    _algorithm = new AlgorithmV10(_ocObject, AutoOcSettings);
                    IntelXTUHelper.AlgoVer = AlgorithmVersion.V10;
                    break;

                case "coffeelake":
                case "cometlake":
                    this.LogInfo("Init AlgorithmV11");
                    _algorithm = new AlgorithmV11(_ocObject, AutoOcSettings);
                    IntelXTUHelper.AlgoVer = AlgorithmVersion.V11;
                    break;

                case "rocketlake":
                    this.LogInfo("Init AlgorithmV12");
                    _algorithm = new AlgorithmV12(_ocObject, AutoOcSettings);
                    IntelXTUHelper.AlgoVer = AlgorithmVersion.V12;
                    break;

                default:
                    this.LogError("unknown CPU family name...");
                    // For an unknown family, three device types fall back to AlgorithmV11, and any
                    // other device leaves _algorithm unchanged.
                    var deviceType = DeviceModel.Instance.GetDeviceByWmi();
                    switch (deviceType)
                    {
                        case IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums.DeviceType.MelioVictus:
                        case IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums.DeviceType.MelioOmen:
                        case IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums.DeviceType.LarkHalo4080:
                            this.LogInfo("Init AlgorithmV11");
                            _algorithm = new AlgorithmV11(_ocObject, AutoOcSettings);
                            IntelXTUHelper.AlgoVer = AlgorithmVersion.V11;
                            break;
                    }    
                    break;
            }
        }

        public void Start()
        {
            // ProcessCommands must run before this for _stateMachine to hold the requested action.
            _algorithm?.Run(_stateMachine);
        }

        public Thread GetDynamicAdjustmentThread()
        {
            return _algorithm?.GetDynamicAdjustmentThread();
        }
    }
}

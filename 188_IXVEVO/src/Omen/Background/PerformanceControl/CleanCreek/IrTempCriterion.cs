/*
 * Checks an infrared temperature against a threshold, using its own named pipe server rather than
 * a shared callback. StartMonitor creates and starts the server, then registers it for IR_TEMP_NB
 * updates. Incoming messages are parsed on a background task, which caches the integer
 * temperature. StopMonitor unregisters, disposes the server and clears the reading, and Run falls
 * back to that reading when passed 0.
 */
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.Utilities;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.PerformanceControl.CleanCreek
{
    public class IrTempCriterion : ICriterion, IDisposable
    {
        private readonly string _pipeServerNamePM;
        private PipeServerV3 _pipeServerPM;
        private int _irTemp;
        private readonly int _threashold;
        public IrTempCriterion(string pipeName, int threashold)
        {
            // Session id and class name in the pipe name keep the automatic and manual flows, and
            // each session, on separate pipes.
            _pipeServerNamePM = $"{pipeName}.{nameof(IrTempCriterion)}{Process.GetCurrentProcess().SessionId}";
            _threashold = threashold;
        }

        public void Dispose()
        {
            StopMonitor();
        }

        public void StartMonitor()
        {
            // Because of the null check, repeated StartMonitor calls create and register only one
            // server.
            if (_pipeServerPM == null)
            {
                _pipeServerPM = new PipeServerV3(_pipeServerNamePM, PerformanceMonitorCallback);
                _pipeServerPM.StartServer();
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, _pipeServerNamePM,
                    PerformanceMonitorRegisterType.IR_TEMP_NB, 1000);
            }
        }

        public void StopMonitor()
        {
            if (_pipeServerPM != null)
            {
                // Registration is withdrawn while the server still exists. The server is then
                // disposed and the field cleared, so a later StartMonitor starts afresh.
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServerNamePM,
                    PerformanceMonitorRegisterType.IR_TEMP_NB, 1000);
                _pipeServerPM.Dispose();
                _pipeServerPM = null;
            }
            _irTemp = 0;
        }

        private void PerformanceMonitorCallback(object obj)
        {
            var perseusRevMsg = (PerseusRevMsg)obj;
            var jsonStr = perseusRevMsg.SendParameter as string;
            if (perseusRevMsg.FuncType == (int)PerformanceMonitorRegisterType.IR_TEMP_NB)
            {
                // Parsing runs on a task, so the cached value updates after the callback returns,
                // and a Run right after a message may still see the previous reading.
                Task.Run(() =>
                {
                    var perfMonitor = JsonConvert.DeserializeObject<PerformanceMonitorData_Temp>(jsonStr);
                    _irTemp = perfMonitor.TemperatureInt;
                });
            }
        }

        public CleanCreekCriterion Run(int value = 0)
        {
            if (value == 0)
            {
                value = _irTemp;
            }

            if (value > _threashold)
            {
                return CleanCreekCriterion.ErrorHighIrTemp;
            }
            return CleanCreekCriterion.OK;
        }
    }
}

using System;
using System.Diagnostics;
using System.Threading;
using IXVEVO.Omen.Background.PerformanceControl;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using Newtonsoft.Json;
using Xunit;

namespace IXVEVO.Tests.BackgroundPerformanceControl
{
    public class EntryPipeTests
    {
        /// <summary>
        /// The performance page's client (002 FanControlModel) sends a reload that asks for PL1 to
        /// be reset; the plug-in serves PerformanceControlFg&lt;session&gt; and hands it to the power control.
        /// Reading the saved settings needs the device model and profile storage, so Windows only.
        /// </summary>
        [Cryptography.WindowsOnlyFact]
        public void ReloadSettingsFromThePerformancePageResetsThePowerControl()
        {
            var powerControl = new DummyPowerControl();
            CoreCommon.PlainPipeTests.StartOutsideTestContext(new Entry(powerControl).StartPipeServers);
            var client = new PipeClientV2("PerformanceControlFg" + Process.GetCurrentProcess().SessionId, null, false);

            client.SendMsg(new PerseusRevMsg
            {
                SendParameter = new PerformanceControlMsg
                {
                    Command = (int)PerformanceControlCmd.ReloadSettings,
                    Data = JsonConvert.SerializeObject(new PerformanceControlReloadSettings(resetPL1: true))
                }
            });

            Assert.True(SpinWait.SpinUntil(() => powerControl.NeedResetPL1, TimeSpan.FromSeconds(10)));
            Assert.True(powerControl.NeedResetParam);
        }
    }
}

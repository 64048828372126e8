using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.AutoOverclockingModule.Models.UnderVoltage;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    /// <summary>
    /// The undervolting page's live panel: the temperature, speed and voltage readouts and their
    /// history chart, and the CPU stress test the user runs before and after undervolting.
    /// </summary>
    public class UnderVoltageInfoControlViewModel : BaseHistoryChartControlViewModel
    {
        /// <summary>
        /// The history keeps at most this many one-second samples (the chart's 600 slots).
        /// </summary>
        private const int HISTORY_MAX = 600;

        private readonly IAutoOverclockingControlModel _model;
        private TestConfigStress _testConfigStress;

        public UnderVoltageInfoControlViewModel(IAutoOverclockingControlModel model)
        {
            _model = model;
            HistoryCollection = new ObservableCollection<TestConfigStruct>();
            RealTimeCollection = GetRealTimeCollection();
            MonitorWorker.DoWork += MonitorWorker_DoWork;
        }

        private ObservableCollection<RealTimeStruct> GetRealTimeCollection()
        {
            return new ObservableCollection<RealTimeStruct>
            {
                GetRealTimeStruct("#bf80ff", "#a044ff", Properties.Resources.Text_Undervolting_CPU_Temp, "32", "˚C"),
                GetRealTimeStruct("#0fd3fa", "#0f84fa", Properties.Resources.Text_Undervolting_CPU_Speed, "4.50", "GHz"),
                GetRealTimeStruct("#fcb316", "#ee212e", Properties.Resources.Text_Undervolting_CPU_Voltage, "1.00", "v"),
            };
        }

        private RealTimeStruct GetRealTimeStruct(string hexStartColor, string hexEndColor, string valueInfo, string valueString, string valueUnit)
        {
            return new RealTimeStruct
            {
                ColorLabel = new ColorPickerMenuItem
                {
                    MenuStyle = Application.Current?.Resources["ColorLabelStyle"] as Style,
                    MenuColor = GetGradientBrushByHex(hexStartColor, hexEndColor, 0.75),
                },
                ValueInfo = new MenuItem
                {
                    MenuStyle = Application.Current?.Resources["RTStringStyle"] as Style,
                    MenuName = valueInfo,
                },
                ValueUnit = new MenuItem
                {
                    MenuStyle = Application.Current?.Resources["RTValueStyle"] as Style,
                    MenuName = valueUnit,
                },
                ValueString = new MenuItem
                {
                    MenuStyle = Application.Current?.Resources["RTValueStyle"] as Style,
                    MenuName = valueString,
                }
            };
        }

        /// <summary>
        /// Samples once a second until StopMonitor cancels. The XTU monitors are started first.
        /// </summary>
        private void MonitorWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = sender as BackgroundWorker;
            _model.StartIntelOCMonitors();
            while (true)
            {
                Thread.Sleep(1000);
                if (bw.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                Task.Factory.StartNew(async () =>
                {
                    // The new point starts as a copy of the previous one, so a value that is not
                    // read keeps its last value instead of dropping to zero.
                    TestConfigStruct localModel = new TestConfigStruct();
                    if (HistoryCollection.Count > 0)
                    {
                        localModel.VoltageValue = HistoryCollection.Last().VoltageValue;
                        localModel.FrequencyValue = HistoryCollection.Last().FrequencyValue;
                        localModel.TempratureValue = HistoryCollection.Last().TempratureValue;
                    }
                    try
                    {
                        localModel.TempratureValue = Convert.ToDecimal(Math.Round(await OmenHsaClient.GetCpuTemperature()));
                        // No file gives the XTU monitor ids of the CPU speed and core voltage, so
                        // those two keep their last value.
                    }
                    catch (Exception ex)
                    {
                        this.LogError($"UV monitor {ex.Message}", nameof(MonitorWorker_DoWork));
                    }

                    Application.Current?.Dispatcher.Invoke(() =>
                    {
                        while (HistoryCollection.Count >= HISTORY_MAX)
                        {
                            HistoryCollection.RemoveAt(0);
                        }
                        HistoryCollection.Add(localModel);
                    });

                    // While the pointer is over the chart the readouts show the point under it.
                    if (IsMouseOverLine)
                    {
                        return;
                    }
                    RealTimeCollection[0].ValueString.MenuName = localModel.TempratureValue.ToString("0");
                    RealTimeCollection[1].ValueString.MenuName = localModel.FrequencyValue.ToString("0.00");
                    RealTimeCollection[2].ValueString.MenuName = localModel.VoltageValue.ToString("0.00");
                });
            }
        }

        /// <summary>
        /// Loads every logical core until StopRunTest; the end or a failure is reported with
        /// TestCompleted or TestCrashed.
        /// </summary>
        public void StartRunTest()
        {
            try
            {
                _testConfigStress = new TestConfigStress();
                _testConfigStress.SetTestConfigCallBack(OnTestConfigCallBack);
                // No time limit: the test runs until the user stops it.
                _testConfigStress.CPUBurningStart(Environment.ProcessorCount, int.MaxValue);
            }
            catch (Exception ex)
            {
                this.LogError($"StartRunTest {ex.Message}", nameof(StartRunTest));
                OmenPubSubEventBase<OverclockingIntelEvent<OCEvtStruct>, OCEvtStruct>.Instance.Publish(
                    new OCEvtStruct { ocEvtEnum = BenchmarkEnum.TestCrashed, ocEvtData = ex.Message });
            }
        }

        public void StopRunTest()
        {
            _testConfigStress?.CPUStressExit();
            _testConfigStress = null;
        }

        private void OnTestConfigCallBack(bool isRuningTest, int progress)
        {
            if (!isRuningTest)
            {
                OmenPubSubEventBase<OverclockingIntelEvent<OCEvtStruct>, OCEvtStruct>.Instance.Publish(
                    new OCEvtStruct { ocEvtEnum = BenchmarkEnum.TestCompleted, ocEvtData = progress });
            }
        }
    }
}

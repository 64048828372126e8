/*
 * Runs a background loop that keeps adjusting the CPU long-term power limit (PL1), and picks one
 * of two algorithms at start. If the current PL1 reads zero, the fixed algorithm sets a preset PL1
 * from GPU temperature. Otherwise the dynamic algorithm runs rounds under ApplySettingsLock. Each
 * round samples system data, reacts to an externally stored PL1, switches TGP when GPU usage
 * crosses a threshold, and may hand the round to the IR-sensor check. It then updates sliding
 * windows of CPU temperature and throttling, and on Context.Status either raises or lowers PL1.
 * The rolling state sits in Context and a few fields that persist across rounds and are cleared
 * when performance mode is left.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.Background.PerformanceControl {
    public class AdaptivePowerControl : PowerControlBase {
        /// <summary>
        /// GPU temperature at or below which the fixed algorithm uses PL1Preset1; above it, a lower
        /// preset or a mode-specific preset is chosen.
        /// </summary>
        private const int GpuTemperatureThreshold = 70;

        private const int PL1Preset1 = 45;

        private const int PL1Preset2Default = 35;

        private const int PL1Preset2PerformanceMaxQ = 40;

        private const int PL1Preset2PerformanceMaxP = 45;

        private const int PL1FluctuationThreshold = 70;

        /// <summary>
        /// GPU usage strictly above this counts as high and turns TGP on through SetTGPAsync(true).
        /// </summary>
        private const int GpuUsageThreshold = 80;

        /// <summary>
        /// An average CPU temperature above this, or any throttling in the long window, shrinks a
        /// PL1 raise to one step; CpuTemperatureThresholdLower is the matching low side.
        /// </summary>
        private const int CpuTemperatureThreshold = 90;

        /// <summary>
        /// Hard cap on notebook PL1 after an increase in ProcessThrottlingNo.
        /// </summary>
        private const int NbPL1UpperBound = 90;

        private const int NbPL1UpperBoundDefaultMode = 55;

        private const int CpuTemperatureThresholdLower = 85;

        /// <summary>
        /// Write position in the three-slot ring CpuTempList.
        /// </summary>
        private int _indexCpuTemp;

        /// <summary>
        /// Round counter modulo RecorderLong; ProcessThrottlingNo applies PL1 only when it is zero,
        /// so increases land once per RecorderLong rounds.
        /// </summary>
        private int _increaseCounter;

        /// <summary>
        /// Baseline CPU/GPU temperatures captured when the IR temperature first reaches the low
        /// level; zero means no baseline yet.
        /// </summary>
        private double _tempCpuForIR;

        private double _tempGpuForIR;

        /// <summary>
        /// SetPL1DefaultValue runs first so PL1DefaultValue is ready; a PL1 read of zero selects
        /// the fixed algorithm, any other value the dynamic one.
        /// </summary>
        public override void MonitorThread(object data) {
            this.LogInfo("Enter MonitorThread()", "MonitorThread");
            SetPL1DefaultValue();
            if (GetPL1() == decimal.Zero) {
                AlgoPowerControlFix();
                return;
            }
            AlgoPowerControlDynamic();
        }

        private void AlgoPowerControlFix() {
            // Desktops return at once, so they get no fixed-preset control.
            if (DeviceModel.IsDesktop) {
                return;
            }
            while (IsRunning) {
                if (NoWayToSetPL1()) {
                    this.LogError("No way to set PL1. Leaving the algorithm...", "AlgoPowerControlFix");
                    return;
                }
                try {
                    ApplySettingsLock.Wait();
                    int gpuTemperature = (int)_gpu_Perf_Data.TemperatureRawDouble;
                    DebugLog("gpuTemperature = [" + gpuTemperature.ToString() + "], IsPerformanceMode = [" + IsPerformanceMode.ToString() + "], IsGraphicsCardMaxQ = [" + IsGraphicsCardMaxQ.ToString() + "]");
                    // A non-positive reading is treated as no data, and PL1 is left as it is for
                    // that round.
                    if (gpuTemperature > 0) {
                        decimal pl1;
                        // Example: at 70 the limit is 45; at 75 in performance mode it is 40 with
                        // MaxQ and 45 without; outside performance mode it is 35.
                        if (gpuTemperature <= GpuTemperatureThreshold) {
                            pl1 = PL1Preset1;
                        } else if (IsPerformanceMode) {
                            pl1 = IsGraphicsCardMaxQ ? PL1Preset2PerformanceMaxQ : PL1Preset2PerformanceMaxP;
                        } else {
                            pl1 = PL1Preset2Default;
                        }
                        SetPL1(pl1, decimal.Zero);
                    }
                } catch (Exception ex) {
                    this.LogError(string.Format("{0}", ex), "AlgoPowerControlFix");
                } finally {
                    ApplySettingsLock.Release();
                    // Sleeping in finally keeps the IntervalAlgoLong pacing even after an
                    // exception.
                    Thread.Sleep(PowerContextSettings.IntervalAlgoLong);
                }
            }
        }

        private void ProcessThrottlingNo() {
            DebugLog("enter ProcessThrottlingNo()");
            // Power at or near the limit while the platform reports throttling moves the state to
            // 1 with no PL1 change; the next round goes to ProcessThrottlingYes.
            if (Context.CpuPower <= Context.CpuPL1 + (decimal)PowerContextSettings.PL1DeltaValue && Context.IsThrottling) {
                Context.Status = 1;
                DebugLog("Throttling!");
                return;
            }
            // PL1 is raised only when power is close to it; e.g. with PL1 50 and ratio 0.9, power
            // of 45 or more qualifies.
            if (Context.CpuPower >= Context.CpuPL1 * PowerContextSettings.WorkingRatioPL1) {
                DebugLog("CpuPower exceeds the threshold.");
                decimal increase = PowerContextSettings.Increase;
                // Average over the three-slot ring filled by UpdateCpuTempList.
                double averageCpuTemp = Context.CpuTempList.Average();
                if (averageCpuTemp > CpuTemperatureThreshold || Context.ThrottlingCount30 > 0) {
                    increase = decimal.One;
                }
                if (averageCpuTemp < CpuTemperatureThresholdLower && Context.ThrottlingCount30 == 0) {
                    increase = 10;
                }
                decimal newPL1 = Context.CpuPL1 + increase;
                if (DeviceModel.IsDesktop) {
                    if (newPL1 > (decimal)PowerContextSettings.DtPL1UpperBound) {
                        newPL1 = (decimal)PowerContextSettings.DtPL1UpperBound;
                    }
                } else {
                    // Notebook path: blocks on the async GPU usage query to get a live value.
                    double gpuUsage = Task.Run(async () => await SystemPerformanceHelper.GetPercentage(OmenHsaConsts.SystemType.GPU)).Result;
                    float batteryLifePercent = SystemInformation.PowerStatus.BatteryLifePercent;
                    // When the battery is below 90% and the GPU is over 30% busy, the raise is
                    // dropped. PL1 above NbPL1UpperBound steps down by one per round but never
                    // below the bound; otherwise it is held. Either way it is applied at once,
                    // whatever the round counter. Example: bound 60, PL1 62 gives 61.
                    if (batteryLifePercent < 0.9f && gpuUsage > 30d) {
                        if (Context.CpuPL1 > (decimal)PowerContextSettings.NbPL1UpperBound) {
                            Context.CpuPL1--;
                            newPL1 = Context.CpuPL1;
                            if (newPL1 < (decimal)PowerContextSettings.NbPL1UpperBound) {
                                newPL1 = (decimal)PowerContextSettings.NbPL1UpperBound;
                            }
                        } else if (Context.CpuPL1 == (decimal)PowerContextSettings.NbPL1UpperBound) {
                            newPL1 = (decimal)PowerContextSettings.NbPL1UpperBound;
                        } else {
                            newPL1 = Context.CpuPL1;
                        }
                        SetPL1(newPL1, decimal.Zero);
                    } else if (batteryLifePercent < 0.93f && Context.GpuUsage > 30d) {
                        newPL1 = Context.CpuPL1;
                    }
                    // Final notebook cap of 90, whatever the settings bound.
                    if (newPL1 > NbPL1UpperBound) {
                        newPL1 = NbPL1UpperBound;
                    }
                }
                // Applied only on the round where the counter wraps to zero.
                if (IsPerformanceMode && _increaseCounter == 0) {
                    SetPL1(newPL1, decimal.Zero);
                }
            } else if (IsPerformanceMode && _increaseCounter == 0) {
                SetPL1(Context.CpuPL1, decimal.Zero);
            }
        }

        /// <summary>
        /// Keeps a sliding window of GPU-busy flags. Once the window is full, GpuHitRate becomes
        /// the gaming or video tolerance that ProcessThrottlingList30s compares throttling against.
        /// Example: DataCount 10 and UsageCount 6 with 7 busy samples gives UsageGaming.
        /// </summary>
        private void DetermineGpuScenario() {
            int hitCount = 0;
            Context.GpuUsage = (int)Task.Run(async () => await SystemPerformanceHelper.GetPercentage(OmenHsaConsts.SystemType.GPU)).Result;
            if (Context.GpuUsage > PowerContextSettings.GpuSettings.UsageThreshold) {
                Context.GpuList.Add(1);
            } else {
                Context.GpuList.Add(0);
            }
            // One sample is added per call, so removing one keeps the window at DataCount.
            if (Context.GpuList.Count > PowerContextSettings.GpuSettings.DataCount) {
                Context.GpuList.RemoveAt(0);
            }
            hitCount = Context.GpuList.FindAll(x => x == 1).Count;
            // Until the window is full, GpuHitRate keeps its previous value.
            if (Context.GpuList.Count >= PowerContextSettings.GpuSettings.DataCount) {
                if (hitCount >= PowerContextSettings.GpuSettings.UsageCount) {
                    Context.GpuHitRate = PowerContextSettings.GpuSettings.UsageGaming;
                    return;
                }
                Context.GpuHitRate = PowerContextSettings.GpuSettings.UsageVideo;
            }
        }

        private void ProcessThrottlingList30s() {
            var throttled = Context.ThrottlingList30.FindAll(x => x == 1);
            // ThrottlingCount30 is refreshed even before the window fills, because
            // ProcessThrottlingNo reads it.
            Context.ThrottlingCount30 = throttled.Count;
            // Once the long window is full, the state becomes 1 if throttled samples exceed
            // GpuHitRate and 0 otherwise; this is the only place that sets it back to 0.
            if (Context.ThrottlingList30.Count >= PowerContextSettings.RecorderLong) {
                if (Context.ThrottlingCount30 > Context.GpuHitRate) {
                    Context.Status = 1;
                    return;
                }
                Context.Status = 0;
            }
        }

        private void ProcessThrottlingList3s() {
            var throttled = Context.ThrottlingList3.FindAll(x => x == 1);
            Context.ThrottlingCount3 = throttled.Count;
            // The list is trimmed to RecorderShort, so the count reaching it means every recent
            // sample throttled. BufferCount3s equal to RecorderShort requires that many fresh
            // samples since the last decrease. Example: RecorderShort 3, PL1 50, Decrease 5 gives
            // 45, then three more throttled rounds are needed.
            if (Context.ThrottlingCount3 >= PowerContextSettings.RecorderShort && Context.BufferCount3s == PowerContextSettings.RecorderShort) {
                decimal newPL1 = Context.CpuPL1 - PowerContextSettings.Decrease;
                if (DeviceModel.IsDesktop) {
                    // Floor is PL1DefaultValue on desktops and NbPL1LowerBoundMaxQ on notebooks.
                    if (newPL1 < PL1DefaultValue.Value) {
                        newPL1 = PL1DefaultValue.Value;
                    }
                } else {
                    int lowerBound = PowerContextSettings.NbPL1LowerBoundMaxQ;
                    if (newPL1 < lowerBound) {
                        newPL1 = lowerBound;
                    }
                }
                if (IsPerformanceMode) {
                    SetPL1(newPL1, decimal.Zero);
                }
                // Restarting the buffer count spaces decreases at least RecorderShort rounds
                // apart.
                Context.BufferCount3s = 0;
            }
        }

        private void ProcessThrottlingYes() {
            DebugLog("enter ProcessThrottlingYes()");
            ProcessThrottlingList3s();
        }

        private void AlgoPowerControlDynamic() {
            int sleepInterval = PowerContextSettings.IntervalAlgoShort;
            decimal storedPL1 = default(decimal);
            bool isHandled = false;
            bool? lastHighGpuUsage = null;
            bool isHighGpuUsage = false;
            while (IsRunning) {
                if (NoWayToSetPL1()) {
                    this.LogError("No way to set PL1. Leaving the algorithm...", "AlgoPowerControlDynamic");
                    return;
                }
                try {
                    ApplySettingsLock.Wait();
                    // The flag is cleared before the default PL1 is applied, so the reset runs
                    // once per request.
                    if (NeedResetParam) {
                        DebugLog("NeedResetParam = " + NeedResetParam.ToString());
                        NeedResetParam = false;
                        SetPL1DefaultValue();
                        SetPL1(PL1DefaultValue.Value, decimal.Zero);
                    }
                    if (IsPerformanceMode) {
                        // The counter wraps; the log shows it 1-based.
                        _increaseCounter = (_increaseCounter + 1) % PowerContextSettings.RecorderLong;
                        DebugLog("");
                        DebugLog("----- Round (" + (_increaseCounter + 1).ToString() + ") -----");
                        GetSystemData();
                        DebugLog("AlgoPowerControlDynamic(), CpuPL1 = " + Context.CpuPL1.ToString() + ", CpuPower = " + Context.CpuPower.ToString() + ", IsThrottling = " + Context.IsThrottling.ToString() + ", GpuUsage = " + Context.GpuUsage.ToString() + ", CpuTemp = " + Context.CpuTemp.ToString());
                        DebugLog("AlgoPowerControlDynamic(), Status = " + Context.Status.ToString());
                        DebugLog("CurrentMode = " + CurrentMode.ToString());
                        // A stored value of zero means nothing is stored. A different value is
                        // treated as an external change: desktops switch to Default mode with the
                        // long interval, and notebooks adopt the value. A continue still runs
                        // finally, so the lock is released and the sleep happens.
                        storedPL1 = Convert.ToDecimal(ReadDataFromStorage(PowerControlBase.RegKeyPL1));
                        if (storedPL1 != decimal.Zero && storedPL1 != Context.CpuPL1) {
                            this.LogInfo("PL1 setting was changed externally", "AlgoPowerControlDynamic");
                            if (DeviceModel.IsDesktop) {
                                CurrentMode = PerformanceMode.Default;
                                sleepInterval = PowerContextSettings.IntervalAlgoLong;
                                continue;
                            }
                            SetPL1(storedPL1, decimal.Zero);
                        }
                        isHighGpuUsage = Context.GpuUsage > GpuUsageThreshold;
                        // lastHighGpuUsage starts null so the first round always sends a TGP
                        // setting; afterwards only changes do.
                        if (lastHighGpuUsage != isHighGpuUsage) {
                            lastHighGpuUsage = isHighGpuUsage;
                            SetTGPAsync(isHighGpuUsage);
                        }
                        // When handled, the temperature and throttling updates are skipped. The IR
                        // counter is advanced here because continue bypasses the later increment.
                        if (CheckIfHandledByIrSensor(ref isHandled)) {
                            DebugLog("Handled by IR sensor.");
                            IrSensorCounter = (IrSensorCounter + 1) % PowerContextSettings.IrCycle;
                            sleepInterval = PowerContextSettings.IntervalAlgoShort;
                            continue;
                        }
                        // The temperature ring is updated before the throttling lists, and
                        // UpdateThrottlingList recomputes Status, so the switch sees this round's
                        // data; statuses other than 0 and 1 do nothing.
                        UpdateCpuTempList();
                        UpdateThrottlingList();
                        switch (Context.Status) {
                            case 0:
                                ProcessThrottlingNo();
                                break;
                            case 1:
                                ProcessThrottlingYes();
                                break;
                        }
                    } else {
                        // Leaving performance mode clears the counters and IR baselines, and nulls
                        // the GPU flag so TGP is sent again on return.
                        IrSensorCounter = _increaseCounter = 0;
                        _tempCpuForIR = _tempGpuForIR = 0d;
                        lastHighGpuUsage = null;
                    }
                    // The IR check runs once every IrCycle rounds, when this counter is zero.
                    IrSensorCounter = (IrSensorCounter + 1) % PowerContextSettings.IrCycle;
                    sleepInterval = PowerContextSettings.IntervalAlgoShort;
                } catch (Exception ex) {
                    this.LogError(string.Format("{0}", ex), "AlgoPowerControlDynamic");
                } finally {
                    ApplySettingsLock.Release();
                    // sleepInterval goes back to short at the end of each normal round, after any
                    // long wait forced by an external change.
                    Thread.Sleep(sleepInterval);
                }
            }
        }

        private void UpdateCpuTempList() {
            // Until all three slots are written, the average also includes the list's starting
            // values.
            Context.CpuTempList[_indexCpuTemp] = Context.CpuTemp;
            _indexCpuTemp = (_indexCpuTemp + 1) % 3;
        }

        private void UpdateThrottlingList() {
            DetermineGpuScenario();
            // A throttling flag is recorded only when power is within PL1 plus the delta; above
            // that, a reported throttle counts as 0.
            if (Context.CpuPower <= Context.CpuPL1 + (decimal)PowerContextSettings.PL1DeltaValue) {
                int throttling = Convert.ToInt32(Context.IsThrottling);
                Context.ThrottlingList30.Add(throttling);
                Context.ThrottlingList3.Add(throttling);
            } else {
                Context.ThrottlingList30.Add(0);
                Context.ThrottlingList3.Add(0);
            }
            // Trims both windows to their configured lengths.
            if (Context.ThrottlingList30.Count > PowerContextSettings.RecorderLong) {
                Context.ThrottlingList30.RemoveAt(0);
            }
            if (Context.ThrottlingList3.Count > PowerContextSettings.RecorderShort) {
                Context.ThrottlingList3.RemoveAt(0);
            }
            // Saturates at RecorderShort, which is the value ProcessThrottlingList3s waits for.
            if (Context.BufferCount3s < PowerContextSettings.RecorderShort) {
                Context.BufferCount3s++;
            }
            ProcessThrottlingList30s();
            DebugLog("UpdateThrottlingList(), ListCount30s = " + Context.ThrottlingList30.FindAll(x => x == 1).Count.ToString());
            DebugLog("UpdateThrottlingList(), ListCount3s = " + Context.ThrottlingList3.FindAll(x => x == 1).Count.ToString());
        }

        /// <summary>
        /// isHandled is passed by ref from the caller's loop, so on rounds where IrSensorCounter is
        /// nonzero the last result is returned again. A handled check therefore skips normal
        /// processing for the whole IR cycle.
        /// </summary>
        private bool CheckIfHandledByIrSensor(ref bool isHandled) {
            if (IrSensorCounter == 0) {
                isHandled = false;
                // Example with threshold 50: low band 45–47, middle 48–49, high 50 and up.
                int lowLevel = PowerContextSettings.IrSensorThreshold - 5;
                int middleLevel = PowerContextSettings.IrSensorThreshold - 2;
                int highLevel = PowerContextSettings.IrSensorThreshold;
                DebugLog("CheckIfHandledByIrSensor() triggers, IrSensorThreshold = " + highLevel.ToString());
                int tempIr = Context.IrTemp;
                DebugLog("tempIr = " + tempIr.ToString() + ", _tempCpuForIR = " + _tempCpuForIR.ToString() + ", _tempGpuForIR = " + _tempGpuForIR.ToString() + ", current CpuTemp = " + Context.CpuTemp.ToString() + ", current GpuTemp = " + Context.GpuTemp.ToString());
                if (tempIr >= lowLevel) {
                    // On first reaching the low level the baseline is only captured, so that round
                    // is not handled.
                    if (_tempCpuForIR == 0d || _tempGpuForIR == 0d) {
                        _tempCpuForIR = Context.CpuTemp;
                        _tempGpuForIR = Context.GpuTemp;
                        DebugLog("update CPU/GPU temperature, _tempCpuForIR = " + _tempCpuForIR.ToString() + ", _tempGpuForIR = " + _tempGpuForIR.ToString());
                    } else if (tempIr >= lowLevel && tempIr <= lowLevel + 2) {
                        DebugLog("--- In low level");
                        if (Context.CpuTemp >= _tempCpuForIR && Context.GpuTemp >= _tempGpuForIR) {
                            _tempCpuForIR = Context.CpuTemp;
                            _tempGpuForIR = Context.GpuTemp;
                            DebugLog("update CPU/GPU temperature, _tempCpuForIR = " + _tempCpuForIR.ToString() + ", _tempGpuForIR = " + _tempGpuForIR.ToString());
                            isHandled = true;
                        }
                    } else if (tempIr >= middleLevel && tempIr <= middleLevel + 1) {
                        DebugLog("--- In middle level");
                        isHandled = true;
                    } else if (tempIr >= highLevel) {
                        DebugLog("--- In high level");
                        // In the high band PL1 drops by 5, floored at NbPL1LowerBoundMaxQ; hitting
                        // the floor also turns TGP off.
                        decimal newPL1 = Context.CpuPL1 - 5;
                        int lowerBound = PowerContextSettings.NbPL1LowerBoundMaxQ;
                        if (newPL1 <= lowerBound) {
                            newPL1 = lowerBound;
                            SetTGPAsync(false);
                        }
                        SetPL1(newPL1, decimal.Zero);
                        isHandled = true;
                    }
                } else {
                    // Falling below the low level clears the baseline, so the next approach
                    // captures it again.
                    _tempCpuForIR = _tempGpuForIR = 0d;
                }
            }
            return isHandled;
        }
    }
}

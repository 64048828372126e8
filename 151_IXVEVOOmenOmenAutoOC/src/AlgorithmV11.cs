/*
 * Runs an overclocking search as a state machine, then keeps a background thread that changes the
 * applied profile based on sensor averages. Run reads back stored profiles, sets control 48 and
 * builds the tuning tables and flow. It then hands off to TuningAlgorithm, which calls one Process
 * method per state: a core-ratio sweep, a cache-ratio sweep, a combined sweep with a voltage bump,
 * and completion. Each sweep writes resume arguments through AutoOcSettings.WriteArgs before it
 * tunes, and calls Restart between stages. The monitor thread and the timer callbacks share the
 * sampling sums, _timer, _activeProfile and _waitHandle.
 */
using IXVEVO.Omen.CommonData;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using System.Linq;
using Timer = System.Timers.Timer;

namespace IXVEVO.Omen.OmenAutoOC
{
	public class AlgorithmV11 : Algorithm
	{
		private const int TimerInterval = 100;

		private const int BenchmarkTimeout = 120;

		private const int DefaultProfileNo = -1;

		/// <summary>
		/// Core and cache ratios used as sweep start points and as the fallback profile; the
		/// constructor fills them from stored settings, or from two SDK controls' default values
		/// when none are stored.
		/// </summary>
		private XTUDefaultSetting _defaultSetting;

		/// <summary>
		/// Set in PickProfile to the top-scoring profile's AverageTemperature; PerformanceMonitor
		/// treats a higher sampled average as over the bound.
		/// </summary>
		private decimal _tempUpperBound;

		/// <summary>
		/// Holds either the periodic trigger timer or the data-collection timer; each Set method
		/// replaces it and StopTimer stops and disposes whichever one is current.
		/// </summary>
		private Timer _timer;

		private int _reentry;

		/// <summary>
		/// Running sums while sampling; PerformanceMonitor divides them by _samplingCount to get
		/// averages, then zeroes them for the next window.
		/// </summary>
		private decimal _activeCoreAvg;

		private decimal _cpuTempAvg;

		private decimal _cpuUTZAvg;

		private decimal _freqAvg;

		/// <summary>
		/// Number of samples taken in the current window; at a 100 ms interval the window closes
		/// once count times interval exceeds 30000, that is on the 301st sample.
		/// </summary>
		private decimal _samplingCount;

		/// <summary>
		/// ProfileNo indexes the profiles sorted by descending XtuScore, so 0 is the best profile
		/// and -1 marks the default profile.
		/// </summary>
		private ActiveProfile _activeProfile = new ActiveProfile();

		private OcProfile _defaultProfile = new OcProfile();

		/// <summary>
		/// Set by the data-collection handler when a window ends, which wakes the monitor thread
		/// blocked in WaitOne.
		/// </summary>
		private readonly EventWaitHandle _waitHandle = new AutoResetEvent(false);

		/// <summary>
		/// Per-core utilization sums indexed by physical core, with room for 24 cores;
		/// PerformanceMonitor averages them across cores.
		/// </summary>
		private decimal[] _cpuUtzAvgArray = new decimal[24];

		public AlgorithmV11(OcObject ocObject, AutoOcSettings autoOcSettings)
			: base(ocObject, autoOcSettings)
		{
			// Static flag on the helper, so it applies to the whole process rather than to this
			// instance.
			IntelXTUHelper.IsActiveCoreMode = true;
			_defaultSetting = OcUtility.GetXTUDefaultSetting();
			// With no stored defaults, the first SDK control's DefaultValue becomes the core ratio
			// and the second's becomes the cache ratio.
			if (_defaultSetting == null)
			{
				dynamic control = IntelXtuSdkWrapper.GetControl(3489660933u);
				dynamic control2 = IntelXtuSdkWrapper.GetControl(76u);
				_defaultSetting = new XTUDefaultSetting();
				_defaultSetting.CoreRatio = (int)control.DefaultValue;
				_defaultSetting.CacheRatio = (int)control2.DefaultValue;
			}
		}

		/// <summary>
		/// Readback runs under the helper's shared lock; the table-building steps run after it in a
		/// fixed order, and TuningAlgorithm comes last because it indexes TurningObjectList.
		/// </summary>
		public override void Run(StateMachine stateMachine)
		{
			lock (IntelXTUHelper.Lock)
			{
				// Readback gets true only when resuming in the CPU-speed state.
				bool flag = stateMachine == StateMachine.StateOfCpuSpeed;
				this.LogInfo("Read back Auto-OC profile", "Run");
				IntelXTUHelper.ReadbackProfile(flag);
			}
			this.LogInfo("SetPL1()", "Run");
			SetPL1();
			this.LogInfo("Run EstablishProfilingTable()", "Run");
			IntelXTUHelper.EstablishProfilingTable();
			this.LogInfo("Run CreateTunningMap()", "Run");
			IntelXTUHelper.CreateTunningMap();
			this.LogInfo("Run CreateTurningFlow()", "Run");
			IntelXTUHelper.CreateTurningFlow();
			this.LogInfo("Run TuningAlgorithm()", "Run");
			TuningAlgorithm(stateMachine);
		}

		/// <summary>
		/// Returns an unstarted background thread, so it does not keep the process alive; its body
		/// runs the profile monitor loop.
		/// </summary>
		public override Thread GetDynamicAdjustmentThread()
		{
			return new Thread(ThreadDynamicPerformanceMonitor)
			{
				IsBackground = true
			};
		}

		/// <summary>
		/// Tunes control 48 to a value chosen by the device type read through WMI; an unlisted type
		/// leaves num at 0 and nothing is tuned.
		/// </summary>
		private void SetDefaultPL1()
		{
			decimal num = default(decimal);
			switch (DeviceModel.Instance.GetDeviceByWmi())
			{
			case DeviceEnums.DeviceType.OMEN_HAS_INTEL_14_GEN:
				num = new decimal(155);
				break;
			case DeviceEnums.DeviceType.OMEN_HAS_INTEL_11_GEN:
			case DeviceEnums.DeviceType.OMEN_HAS_INTEL_12_GEN:
				num = new decimal(170);
				break;
			}
			if (num > 0m)
			{
				IntelXTUHelper.Tune(48u, num);
			}
		}

		/// <summary>
		/// Same shape as SetDefaultPL1 but with different per-device values; an unlisted device
		/// type leaves control 48 untouched.
		/// </summary>
		private void SetPL1()
		{
			decimal num = default(decimal);
			switch (DeviceModel.Instance.GetDeviceByWmi())
			{
			case DeviceEnums.DeviceType.OMEN_HAS_INTEL_13_GEN:
				num = new decimal(165);
				break;
			case DeviceEnums.DeviceType.OMEN_HAS_INTEL_11_GEN:
			case DeviceEnums.DeviceType.OMEN_HAS_INTEL_12_GEN:
				num = new decimal(200);
				break;
			case DeviceEnums.DeviceType.OMEN_HAS_INTEL_14_GEN:
				num = new decimal(200);
				break;
			}
			if (num > 0m)
			{
				IntelXTUHelper.Tune(48u, num);
			}
		}

		/// <summary>
		/// Each Process method may change stateMachine by ref, and the loop dispatches again until
		/// completion, an unhandled state, the cache-speed state or a stop request.
		/// </summary>
		private void TuningAlgorithm(StateMachine stateMachine)
		{
			// The first object's child chain carries the core ratios and the second's carries the
			// cache ratios; the Process methods receive them in that order.
			TuningObject child = IntelXTUHelper.TurningObjectList[0].Child;
			TuningObject child2 = IntelXTUHelper.TurningObjectList[1].Child;
			this.LogInfo($"{"TuningAlgorithm"}(), stateMachine = {stateMachine}", "TuningAlgorithm");
			while (true)
			{
				switch (stateMachine)
				{
				default:
					return;
				case StateMachine.StateOfCpuSpeed:
				case StateMachine.StateOfCpuBenchmark:
					// Clearing saved progress makes a later voltage stage start its bar from the
					// default 50.
					AutoOcSettings.Delete("CurrentProgress");
					ProcessStateOfCpuBenchmark(child, child2);
					break;
				case StateMachine.StateOfCacheBenchmark:
					UIHelper.UpdateProgress(20, 2);
					ProcessStateOfCacheBenchmark(child, child2, ref stateMachine);
					break;
				case StateMachine.StateOfVoltageCpuBenchmark:
				{
					// Resumes the progress bar from the value a previous voltage pass saved,
					// otherwise from 50.
					int num = 50;
					object obj = AutoOcSettings.Read("CurrentProgress");
					if (obj != null)
					{
						num = (int)obj;
					}
					UIHelper.UpdateProgress(num, 2);
					ProcessStateOfVoltageCpuBenchmark(child, child2, ref stateMachine);
					break;
				}
				case StateMachine.StateOfCompletion:
					UIHelper.UpdateProgress(100, 2);
					ProcessStateOfCompletion(child, child2);
					return;
				case StateMachine.StateOfCacheSpeed:
					return;
				}
				if (CheckIfStopOC())
				{
					break;
				}
			}
		}

		private void ProcessStateOfCpuBenchmark(TuningObject cpuAcores, TuningObject cacheCores)
		{
			int num = 0;
			int num2 = 0;
			this.LogInfo("enter ProcessStateOfCpuBenchmark()", "ProcessStateOfCpuBenchmark");
			// Control 34 is reset to 0 and the cache ratio to its default before the core sweep;
			// if the cache apply needs a reboot, arguments to resume this state are written and
			// Restart is called.
			dynamic control = IntelXtuSdkWrapper.GetControl(34u);
			this.LogInfo($"voltage offset active value: {control.ActiveValue.ToString()}, voltage offset tuned value: 0 (default)", "ProcessStateOfCpuBenchmark");
			if (IntelXTUHelper.Tune(34u, 0m))
			{
				Thread.Sleep(DelayApply);
			}
			control = IntelXtuSdkWrapper.GetControl(cacheCores.Id);
			this.LogInfo($"default active value: {control.ActiveValue.ToString()}, tuned value: {OcObject.CacheCoreRatio}", "ProcessStateOfCpuBenchmark");
			if (IntelXTUHelper.Tune(cacheCores.Id, _defaultSetting.CacheRatio))
			{
				this.LogInfo("RebootOnApply = " + IntelXTUHelper.RebootOnApply, "ProcessStateOfCpuBenchmark");
				if (IntelXTUHelper.RebootOnApply)
				{
					string text = "-stateOfCpuBenchmark -reboot";
					AutoOcSettings.WriteArgs(text);
					IntelXTUHelper.Restart();
				}
				Thread.Sleep(DelayApply);
			}
			// Walks to the last node of the core-ratio chain; its Value list holds the candidate
			// ratios the sweep steps through.
			while (cpuAcores.Next != null)
			{
				cpuAcores = cpuAcores.Next;
			}
			// A fresh run starts from the default core ratio; after a reboot the ratio already
			// restored into OcObject is kept.
			if (!IntelXTUHelper.RequiredReboot)
			{
				OcObject.CpuAcoresRatio = _defaultSetting.CoreRatio;
			}
			// Finds the start index; if the ratio is absent, num stays 0. For example, values [40,
			// 41, 42] with ratio 41 leave num2 at 2 and num at 1.
			if (cpuAcores.Value.Contains(OcObject.CpuAcoresRatio))
			{
				while (cpuAcores.Value[num2++] != OcObject.CpuAcoresRatio)
				{
				}
				num = num2 - 1;
			}
			this.LogInfo("index = " + num, "ProcessStateOfCpuBenchmark");
			this.LogInfo("CPU core ratio starts at: " + cpuAcores.Value[num], "ProcessStateOfCpuBenchmark");
			while (true)
			{
				UIHelper.UpdateProgress(0, 1);
				// Past the last entry, the highest ratio is handed to the cache stage.
				if (num >= cpuAcores.Value.Count)
				{
					string lastArgs = "-stateOfCacheBenchmark -cpuRatio " + cpuAcores.Value[cpuAcores.Value.Count - 1];
					AutoOcSettings.WriteArgs(lastArgs);
					this.LogInfo("args = " + lastArgs, "ProcessStateOfCpuBenchmark");
					if (!CheckIfStopOC())
					{
						IntelXTUHelper.Restart();
					}
					break;
				}
				// Arguments are written before tuning, so a restart during this step resumes in
				// the cache stage with this ratio.
				string args = "-stateOfCacheBenchmark -cpuRatio " + cpuAcores.Value[num];
				AutoOcSettings.WriteArgs(args);
				this.LogInfo("ProcessStateOfCpuBenchmark(), args = " + args, "ProcessStateOfCpuBenchmark");
				if (CheckIfStopOC())
				{
					break;
				}
				// num advances after it is used; a failed Tune moves straight on to the next ratio
				// without a benchmark.
				if (!IntelXTUHelper.Tune(cpuAcores.Id, cpuAcores.Value[num++]))
				{
					continue;
				}
				this.LogInfo("RebootOnApply = " + IntelXTUHelper.RebootOnApply, "ProcessStateOfCpuBenchmark");
				if (IntelXTUHelper.RebootOnApply)
				{
					string text2 = "-stateOfCpuBenchmark -cpuRatio " + cpuAcores.Value[num - 1] + " -reboot";
					AutoOcSettings.WriteArgs(text2);
					IntelXTUHelper.Restart();
				}
				Thread.Sleep(DelayApply);
				RunBenchmark(out var isDone);
				// Tune used Value[num++], so num-- points back at the ratio just tried: a try at
				// index 3 leaves num at 4, then 3. That ratio goes into the cache-stage arguments.
				if (isDone)
				{
					num--;
					args = "-stateOfCacheBenchmark -cpuRatio " + cpuAcores.Value[num];
					AutoOcSettings.WriteArgs(args);
					this.LogInfo("args = " + args, "ProcessStateOfCpuBenchmark");
					if (!CheckIfStopOC())
					{
						IntelXTUHelper.Restart();
					}
					break;
				}
			}
		}

		private void ProcessStateOfCacheBenchmark(TuningObject cpuAcores, TuningObject cacheCores, ref StateMachine stateMachine)
		{
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			this.LogInfo("enter ProcessStateOfCacheBenchmark()", "ProcessStateOfCacheBenchmark");
			dynamic control = IntelXtuSdkWrapper.GetControl(34u);
			this.LogInfo($"voltage offset active value: {control.ActiveValue.ToString()}, voltage offset tuned value: 0 (default)", "ProcessStateOfCacheBenchmark");
			if (IntelXTUHelper.Tune(34u, 0m))
			{
				Thread.Sleep(DelayApply);
			}
			control = IntelXtuSdkWrapper.GetControl(cacheCores.Id);
			this.LogInfo($"default active value: {control.ActiveValue.ToString()}, tuned value: {OcObject.CacheCoreRatio}", "ProcessStateOfCacheBenchmark");
			Thread.Sleep(DelayApply);
			while (cpuAcores.Next != null)
			{
				cpuAcores = cpuAcores.Next;
			}
			// The search leaves num4 one past the stored core ratio, so subtracting 2 picks the
			// entry just below it; a match at index 5 gives 6, then 4.
			while (cpuAcores.Value[num4++] != OcObject.CpuAcoresRatio)
			{
			}
			num4 -= 2;
			// A fresh run starts the cache sweep at the default cache ratio rather than a restored
			// one.
			if (!IntelXTUHelper.RequiredReboot)
			{
				OcObject.CacheCoreRatio = _defaultSetting.CacheRatio;
			}
			// num ends at the index of the current cache ratio, so Value[num - 1] is the entry
			// just below it.
			while (cacheCores.Value[num3++] != OcObject.CacheCoreRatio)
			{
			}
			num = num3 - 1;
			this.LogInfo("starts ring cache ratio at: " + cacheCores.Value[num], "ProcessStateOfCacheBenchmark");
			// The core is lowered to the selected ratio before the cache sweep; a reboot-requiring
			// apply writes arguments to resume here.
			if (IntelXTUHelper.Tune(cpuAcores.Id, cpuAcores.Value[num4]))
			{
				this.LogInfo("RebootOnApply = " + IntelXTUHelper.RebootOnApply, "ProcessStateOfCacheBenchmark");
				if (IntelXTUHelper.RebootOnApply)
				{
					string args = "-stateOfCacheBenchmark -cpuRatio " + OcObject.CpuAcoresRatio;
					AutoOcSettings.WriteArgs(args);
					IntelXTUHelper.Restart();
				}
				Thread.Sleep(DelayApply);
			}
			// Each pass tries the next cache entry and benchmarks it; the sweep goes on while the
			// next cache ratio does not exceed the chosen core ratio.
			do
			{
				UIHelper.UpdateProgress(0, 1);
				// The resume arguments carry the entry before the one about to be tried.
				string args2 = "-stateOfVoltageCpuBenchmark -cpuRatio " + cpuAcores.Value[num4] + " -cacheRatio " + cacheCores.Value[num - 1];
				AutoOcSettings.WriteArgs(args2);
				this.LogInfo("ProcessStateOfCacheBenchmark(), args = " + args2, "ProcessStateOfCacheBenchmark");
				if (CheckIfStopOC())
				{
					return;
				}
				if (IntelXTUHelper.Tune(cacheCores.Id, cacheCores.Value[num++]))
				{
					this.LogInfo("RebootOnApply = " + IntelXTUHelper.RebootOnApply, "ProcessStateOfCacheBenchmark");
					if (IntelXTUHelper.RebootOnApply)
					{
						string args3 = "-stateOfCacheBenchmark -cpuRatio " + OcObject.CpuAcoresRatio + " -cacheRatio " + cacheCores.Value[num - 1] + " -reboot";
						AutoOcSettings.WriteArgs(args3);
						IntelXTUHelper.Restart();
					}
					Thread.Sleep(DelayApply);
					RunBenchmark(out var isDone);
					// num-- points back at the entry just tried, so num - 1 below is the last
					// entry before it, and that becomes OcObject.CacheCoreRatio.
					if (isDone)
					{
						num--;
						break;
					}
				}
			}
			while (cacheCores.Value[num] <= cpuAcores.Value[num4]);
			// Reached only after the loop, so a stop request inside it leaves the state unchanged;
			// clearing RequiredReboot lets the voltage stage apply its bump.
			stateMachine = StateMachine.StateOfVoltageCpuBenchmark;
			OcObject.CacheCoreRatio = cacheCores.Value[num - 1];
			IntelXTUHelper.RequiredReboot = false;
		}

		private void ProcessStateOfVoltageCpuBenchmark(TuningObject cpuAcores, TuningObject cacheCores, ref StateMachine stateMachine)
		{
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			this.LogInfo("enter ProcessStateOfVoltageCpuBenchmark()", "ProcessStateOfVoltageCpuBenchmark");
			// A -1 entry in VoltageBump ends the search by moving to completion.
			if (IntelXTUHelper.VoltageBump[IntelXTUHelper.VoltageBumpIndx] == -1m)
			{
				stateMachine = StateMachine.StateOfCompletion;
				return;
			}
			// The bump is applied only on a fresh entry, not when resuming after a reboot.
			if (!IntelXTUHelper.RequiredReboot && IntelXTUHelper.Tune(34u, IntelXTUHelper.VoltageBump[IntelXTUHelper.VoltageBumpIndx]))
			{
				this.LogInfo("RebootOnApply = " + IntelXTUHelper.RebootOnApply, "ProcessStateOfVoltageCpuBenchmark");
				if (IntelXTUHelper.RebootOnApply)
				{
					string args = "-stateOfVoltageCpuBenchmark -cacheRatio " + OcObject.CacheCoreRatio + " -reboot";
					AutoOcSettings.WriteArgs(args);
					IntelXTUHelper.Restart();
				}
				Thread.Sleep(DelayApply);
			}
			dynamic control = IntelXtuSdkWrapper.GetControl(cacheCores.Id);
			this.LogInfo($"cache active value : {control.ActiveValue.ToString()}, tuned value: {OcObject.CacheCoreRatio}", "ProcessStateOfVoltageCpuBenchmark");
			// num4 becomes the index of the stored cache ratio and later caps the cache index in
			// the sweep.
			while (cacheCores.Value[num4++] != OcObject.CacheCoreRatio)
			{
			}
			num4--;
			this.LogInfo("new tuned value: " + cacheCores.Value[num4] + ", CacheMax = " + num4, "ProcessStateOfVoltageCpuBenchmark");
			// The bump index advances here, so the arguments written in the loop name the next
			// bump for a later pass.
			IntelXTUHelper.VoltageBumpIndx++;
			while (cpuAcores.Next != null)
			{
				cpuAcores = cpuAcores.Next;
			}
			// The core ratio restarts from default on a fresh entry, or when no ratio was restored
			// (0).
			if (!IntelXTUHelper.RequiredReboot || OcObject.CpuAcoresRatio == 0m)
			{
				OcObject.CpuAcoresRatio = _defaultSetting.CoreRatio;
			}
			while (cpuAcores.Value[num2++] != OcObject.CpuAcoresRatio)
			{
			}
			num = num2 - 1;
			this.LogInfo("CPU core ratio starts at: " + cpuAcores.Value[num], "ProcessStateOfVoltageCpuBenchmark");
			// num3 is the cache index whose value equals the starting core ratio; from there core
			// and cache step up together.
			while (cacheCores.Value[num3] != cpuAcores.Value[num])
			{
				num3++;
			}
			// The best-scoring profile's core ratio is the ceiling for this sweep; indexing [0]
			// requires at least one profile.
			decimal cpuRatio = IntelXTUHelper.OcProfiles.OrderByDescending((OcProfile x) => x.XtuScore).ToList()[0].CpuRatio;
			this.LogInfo("cpuRatioHighest = " + cpuRatio, "ProcessStateOfVoltageCpuBenchmark");
			while (true)
			{
				// Progress is saved so TuningAlgorithm can resume the bar after a restart.
				AutoOcSettings.Write("CurrentProgress", UIHelper.CurrentProgress);
				string args2 = "-stateOfVoltageCpuBenchmark -cacheRatio " + cacheCores.Value[num4] + " -VoltageBumpIndx " + IntelXTUHelper.VoltageBumpIndx;
				AutoOcSettings.WriteArgs(args2);
				if (CheckIfStopOC())
				{
					return;
				}
				// Clamps the cache index to num4, so the cache never passes the stored cache
				// ratio; num3 = 7 with num4 = 5 gives 5.
				num3 = ((num3 < num4) ? num3 : num4);
				// The && short-circuits: num always advances, but num3 advances and the cache is
				// tuned only when the core Tune succeeds.
				if (IntelXTUHelper.Tune(cpuAcores.Id, cpuAcores.Value[num++]) && IntelXTUHelper.Tune(cacheCores.Id, cacheCores.Value[num3++]))
				{
					this.LogInfo("RebootOnApply = " + IntelXTUHelper.RebootOnApply, "ProcessStateOfVoltageCpuBenchmark");
					if (IntelXTUHelper.RebootOnApply)
					{
						string args3 = "-stateOfVoltageCpuBenchmark -cpuRatio " + cpuAcores.Value[num - 1] + " -reboot";
						AutoOcSettings.WriteArgs(args3);
						IntelXTUHelper.Restart();
					}
					Thread.Sleep(DelayApply);
					RunBenchmark(out var isDone);
					if (isDone)
					{
						num--;
						num3--;
						break;
					}
				}
				// Stops once the next core ratio would pass the ceiling taken from the best
				// profile.
				if (cpuAcores.Value[num] > cpuRatio)
				{
					this.LogInfo("exceed cpuRatioHighest, cpuAcores.Value[" + num + "] = " + cpuAcores.Value[num] + ", cpuRatioHighest = " + cpuRatio, "ProcessStateOfVoltageCpuBenchmark");
					break;
				}
			}
			// Both loop exits reach Restart; only a stop request returned earlier.
			IntelXTUHelper.Restart();
		}

		/// <summary>
		/// Takes the highest-XtuScore profile and saves its ratios, voltage offset and score
		/// through a new AutoOcSettings.
		/// </summary>
		protected override void ProcessStateOfCompletion(TuningObject cpuAcores, TuningObject cacheCores)
		{
			this.LogInfo("enter ProcessStateOfCompletion()", "ProcessStateOfCompletion");
			this.LogInfo("Auto-OC has been completed!!!!", "ProcessStateOfCompletion");
			List<OcProfile> source = IntelXTUHelper.OcProfiles.OrderByDescending((OcProfile x) => x.XtuScore).ToList();
			this.LogInfo("The system has been turned to an ultimate performance mode with CPU Core ratio set to: " + source[0].CpuRatio + ", cache ratio: " + source[0].CacheRatio + ", core voltage offset: " + source[0].CoreVoltageOffset + ", benchmark score: " + source[0].XtuScore, "ProcessStateOfCompletion");
			OcObject ocObject = new OcObject
			{
				CpuAcoresRatio = source[0].CpuRatio,
				CacheCoreRatio = source[0].CacheRatio,
				CoreVoltageOffset = source[0].CoreVoltageOffset,
				BenchmarkScore = source[0].XtuScore
			};
			AutoOcSettings autoOcSettings = new AutoOcSettings();
			autoOcSettings.WriteOcObject(ocObject);
		}

		/// <summary>
		/// Right after a search (IsAutoOcDone set), it clears the flag, selects the top profile and
		/// records ProfileNo 0. Otherwise it reuses a stored ProfileNo, where a negative value
		/// selects the default profile.
		/// </summary>
		private void PickProfile()
		{
			this.LogInfo("enter PickProfile()", "PickProfile");
			AutoOcSettings autoOcSettings = new AutoOcSettings();
			object obj = autoOcSettings.Read("IsAutoOcDone");
			List<OcProfile> list = IntelXTUHelper.OcProfiles.OrderByDescending((OcProfile x) => x.XtuScore).ToList();
			// The top profile's average temperature becomes the overheat bound for all later
			// evaluations.
			_tempUpperBound = list[0].AverageTemperature;
			if (obj != null)
			{
				autoOcSettings.Delete("IsAutoOcDone");
				_activeProfile.Current = list[0];
				_activeProfile.ProfileNo = 0;
				_activeProfile.Assign = true;
				autoOcSettings.Write("ProfileNo", _activeProfile.ProfileNo);
				autoOcSettings.Write("IsProfileSet", true);
				return;
			}
			int num;
			if (autoOcSettings.Read("IsProfileSet") != null)
			{
				num = (int)autoOcSettings.Read("ProfileNo");
			}
			else
			{
				num = 0;
				autoOcSettings.Write("ProfileNo", _activeProfile.ProfileNo);
				autoOcSettings.Write("IsProfileSet", true);
			}
			_activeProfile.Current = ((num >= 0) ? list[num] : _defaultProfile);
			_activeProfile.ProfileNo = num;
			_activeProfile.Assign = true;
		}

		/// <summary>
		/// Fallback profile with default ratios and zeroed offset, score and statistics; it must be
		/// filled before PickProfile, which may select it.
		/// </summary>
		private void CreateDefaultProfile()
		{
			this.LogInfo("enter CreateDefaultProfile()", "CreateDefaultProfile");
			_defaultProfile.CpuRatio = _defaultSetting.CoreRatio;
			_defaultProfile.CacheRatio = _defaultSetting.CacheRatio;
			_defaultProfile.AverageCoreVoltage = 0m;
			_defaultProfile.AverageMaxFreq = 0m;
			_defaultProfile.AverageTemperature = 0m;
			_defaultProfile.CoreVoltageOffset = 0m;
			_defaultProfile.XtuScore = 0m;
		}

		/// <summary>
		/// Skips Tune when the control already holds ratio.
		/// </summary>
		private void SettingProfile(uint id, decimal ratio)
		{
			this.LogInfo("enter SettingProfile(id, ratio)", "SettingProfile");
			dynamic control = IntelXtuSdkWrapper.GetControl(id);
			if (control.ActiveValue != ratio && IntelXTUHelper.Tune(id, ratio))
			{
				this.LogInfo("RebootOnApply= " + IntelXTUHelper.RebootOnApply, "SettingProfile");
			}
		}

		/// <summary>
		/// When the core ratio rises, the last node of the chain is tuned, as in the sweeps; a zero
		/// cpuRatio leaves the core untouched.
		/// </summary>
		private void SettingProfile(decimal cpuRatio, decimal cacheRatio)
		{
			this.LogInfo("enter SettingProfile(cpuRatio, cacheRatio)", "SettingProfile");
			TuningObject child = IntelXTUHelper.TurningObjectList[0].Child;
			TuningObject child2 = IntelXTUHelper.TurningObjectList[1].Child;
			AutoOcSettings autoOcSettings = new AutoOcSettings();
			dynamic control = IntelXtuSdkWrapper.GetControl(child.Id);
			if (control.ActiveValue < cpuRatio)
			{
				while (child.Next != null)
				{
					child = child.Next;
				}
			}
			if (cpuRatio > 0m && control.ActiveValue != cpuRatio && IntelXTUHelper.Tune(child.Id, cpuRatio))
			{
				this.LogInfo("RebootOnApply= " + IntelXTUHelper.RebootOnApply, "SettingProfile");
				// SettingRatio is rewritten only if it already exists in the settings.
				if (IntelXTUHelper.RebootOnApply && autoOcSettings.Read("SettingRatio") != null)
				{
					autoOcSettings.Delete("SettingRatio");
					autoOcSettings.Write("SettingRatio", "CPU -reboot");
				}
			}
			control = IntelXtuSdkWrapper.GetControl(child2.Id);
			if (control.ActiveValue != cacheRatio && IntelXTUHelper.Tune(child2.Id, cacheRatio))
			{
				this.LogInfo("RebootOnApply= " + IntelXTUHelper.RebootOnApply, "SettingProfile");
			}
		}

		/// <summary>
		/// Brings cache, core and control 34 in line with _activeProfile.Current, changing each one
		/// only when its active value differs.
		/// </summary>
		private void CheckSettingWithActiveProfile()
		{
			this.LogInfo("enter CheckSettingWithActiveProfile()", "CheckSettingWithActiveProfile");
			TuningObject child = IntelXTUHelper.TurningObjectList[0].Child;
			TuningObject child2 = IntelXTUHelper.TurningObjectList[1].Child;
			dynamic control = IntelXtuSdkWrapper.GetControl(child2.Id);
			if (_activeProfile.Current.CacheRatio != control.ActiveValue)
			{
				SettingProfile(child2.Id, _activeProfile.Current.CacheRatio);
			}
			control = IntelXtuSdkWrapper.GetControl(child.Id);
			if (_activeProfile.Current.CpuRatio > control.ActiveValue)
			{
				while (child.Next != null)
				{
					child = child.Next;
				}
			}
			control = IntelXtuSdkWrapper.GetControl(child.Id);
			if (_activeProfile.Current.CpuRatio != control.ActiveValue)
			{
				SettingProfile(child.Id, _activeProfile.Current.CpuRatio);
			}
			control = IntelXtuSdkWrapper.GetControl(34u);
			if (_activeProfile.Current.CoreVoltageOffset != control.ActiveValue)
			{
				SettingProfile(34u, _activeProfile.Current.CoreVoltageOffset);
			}
		}

		/// <summary>
		/// The timer is disabled while the handler runs so ticks do not overlap, and it is
		/// re-enabled unless the window has ended.
		/// </summary>
		private void DataCollectionTimerHandler(object source, ElapsedEventArgs e, double interval, int state)
		{
			uint physicalCpuCoreCount = IntelXtuSdkWrapper.GetPhysicalCpuCoreCount();
			_timer.Enabled = false;
			_reentry++;
			this._activeCoreAvg += IntelXTUHelper.MonitorLib.GetValue(4u);
			this._cpuTempAvg += IntelXTUHelper.MonitorLib.GetValue(2701131777u);
			this._freqAvg += IntelXTUHelper.MonitorLib.GetValue(5u);
			// Adds one sample per physical core into the 24-slot array.
			for (int i = 0; i < physicalCpuCoreCount; i++)
			{
				_cpuUtzAvgArray[i] += IntelXTUHelper.MonitorLib.GetValue(OmenAutoOcConsts.Cpu_utilization[i]);
			}
			_samplingCount++;
			// At a 100 ms interval, the 301st sample gives 30100 > 30000: the timer is stopped and
			// the monitor thread is woken.
			if ((double)_samplingCount * interval > 30000.0)
			{
				StopTimer();
				_waitHandle.Set();
				this.LogInfo("_waitHandle set ", "DataCollectionTimerHandler");
			}
			else
			{
				_timer.Enabled = true;
			}
			_reentry--;
		}

		private void SetDataCollectionTimer(double interval, int state)
		{
			this.LogInfo("enter SetDataCollectionTimer()", "SetDataCollectionTimer");
			_timer = new Timer();
			_timer.Interval = interval;
			// The lambda captures interval, so the handler can measure the window from the sample
			// count.
			_timer.Elapsed += delegate(object sender, ElapsedEventArgs e)
			{
				DataCollectionTimerHandler(sender, e, interval, state);
			};
			_timer.AutoReset = true;
			_timer.Start();
		}

		/// <summary>
		/// Checked on every tick: collection starts when the temperature reading is above the
		/// active profile's average, or when (not top profile and at least half the cores active)
		/// or (zero active and not default). Integer division makes 7 cores give a threshold of 3.
		/// </summary>
		private void AutoOCtimerHandler(object source, ElapsedEventArgs e)
		{
			decimal value = IntelXTUHelper.MonitorLib.GetValue(4u);
			decimal value2 = IntelXTUHelper.MonitorLib.GetValue(2701131777u);
			uint physicalCpuCoreCount = IntelXtuSdkWrapper.GetPhysicalCpuCoreCount();
			bool flag = value2 > _activeProfile.Current.AverageTemperature;
			bool flag2 = _activeProfile.ProfileNo != 0 && value >= physicalCpuCoreCount / 2 || (value == 0m && _activeProfile.ProfileNo != -1);
			if (flag || flag2)
			{
				StopTimer();
				DebugLog("data collection start because of the temp: " + value2 + " (" + flag + ")");
				DebugLog("data collection start because of the profile No and Acore: " + value + " (" + flag2 + ")");
				// StopTimer runs first, so only the new 100 ms collection timer fires.
				SetDataCollectionTimer(100.0, 0);
			}
		}

		/// <summary>
		/// Disposes the current timer; the next Set call creates a new one.
		/// </summary>
		private void StopTimer()
		{
			DebugLog("enter StopTimer()");
			_timer.Stop();
			_timer.Dispose();
		}

		/// <summary>
		/// Installs the cheap trigger check that AutoOCtimerHandler runs on each tick.
		/// </summary>
		private void SetPeriodicTimer(double interval)
		{
			DebugLog("enter SetPeriodicTimer()");
			_timer = new Timer();
			_timer.Interval = interval;
			_timer.Elapsed += AutoOCtimerHandler;
			_timer.AutoReset = true;
			_timer.Start();
		}

		/// <summary>
		/// Evaluates one finished window: it turns the sums into averages, maybe switches profile,
		/// then clears all sums for the next window.
		/// </summary>
		private void PerformanceMonitor()
		{
			DebugLog("enter PerformanceMonitor()");
			int num = -1;
			int num2 = -1;
			List<OcProfile> list = IntelXTUHelper.OcProfiles.OrderByDescending((OcProfile x) => x.XtuScore).ToList();
			uint physicalCpuCoreCount = IntelXtuSdkWrapper.GetPhysicalCpuCoreCount();
			AutoOcSettings autoOcSettings = new AutoOcSettings();
			// The utilization average is the mean across cores of each core's own average: two
			// cores summing 600 and 1200 over 300 samples give (2 + 4) / 2 = 3.
			_cpuTempAvg /= _samplingCount;
			_activeCoreAvg /= _samplingCount;
			_freqAvg /= _samplingCount;
			for (int i = 0; i < physicalCpuCoreCount; i++)
			{
				_cpuUTZAvg += _cpuUtzAvgArray[i] / _samplingCount;
			}
			_cpuUTZAvg /= physicalCpuCoreCount;
			DebugLog("average acore: " + _activeCoreAvg + ", average cpu utz: " + _cpuUTZAvg + ", average temp: " + _cpuTempAvg + ", _tempUpperBound: " + _tempUpperBound);
			// Over the bound, utilization below 20 falls back to the default profile, and above 40
			// with at least half the cores active looks for a cooler profile; values from 20 to 40
			// change nothing.
			if (_cpuTempAvg > _tempUpperBound)
			{
				if (_cpuUTZAvg < 20m)
				{
					DebugLog("switching to default profile setting cpu: " + _defaultSetting.CoreRatio + ", cache: " + _defaultSetting.CacheRatio);
					_activeProfile.ProfileNo = -1;
					autoOcSettings.Write("ProfileNo", _activeProfile.ProfileNo);
					SettingProfile(_defaultProfile.CpuRatio, _defaultProfile.CacheRatio);
				}
				else if (_cpuUTZAvg > 40m)
				{
					if (_activeCoreAvg >= physicalCpuCoreCount / 2)
					{
						if (_activeProfile.ProfileNo != -1)
						{
							// A frequency average above the profile's AverageMaxFreq, or within
							// 0.1 of it, keeps the profile; sums are reset before the early
							// return.
							if (_freqAvg > list[_activeProfile.ProfileNo].AverageMaxFreq || Math.Abs(_freqAvg - list[_activeProfile.ProfileNo].AverageMaxFreq) * 10m < 1m)
							{
								_cpuTempAvg = 0m;
								_activeCoreAvg = 0m;
								_freqAvg = 0m;
								_cpuUTZAvg = 0m;
								_samplingCount = 0m;
								num = -1;
								num2 = -1;
								Array.Clear(_cpuUtzAvgArray, 0, _cpuUtzAvgArray.Length);
								DebugLog("No Impact to the system performance ");
								return;
							}
						}
						int num3;
						// Prefers the first, best-scoring profile cooler than the active one by at
						// least the overshoot: active 80 and measured 85 needs one below 75.
						// Otherwise it takes the first profile below 80.
						for (num3 = 0; num3 < list.Count; num3++)
						{
							if (num3 != _activeProfile.ProfileNo)
							{
								if (list[num3].AverageTemperature < _activeProfile.Current.AverageTemperature - (_cpuTempAvg - _activeProfile.Current.AverageTemperature))
								{
									num = num3;
									break;
								}
								if (num2 == -1 && list[num3].AverageTemperature < _activeProfile.Current.AverageTemperature)
								{
									num2 = num3;
								}
							}
						}
						num3 = -1;
						if (num != -1)
						{
							num3 = num;
						}
						else if (num2 != -1)
						{
							num3 = num2;
						}
						if (num3 != -1)
						{
							_activeProfile.Current = list[num3];
							_activeProfile.ProfileNo = num3;
							_activeProfile.Assign = true;
							DebugLog("switching to a lower profile setting cpu: " + _activeProfile.Current.CpuRatio + ", cache: " + _activeProfile.Current.CacheRatio);
							autoOcSettings.Write("ProfileNo", _activeProfile.ProfileNo);
							SettingProfile(_activeProfile.Current.CpuRatio, _activeProfile.Current.CacheRatio);
							// Voltage offset is applied separately through control 34 after the
							// ratios.
							SettingProfile(34u, _activeProfile.Current.CoreVoltageOffset);
						}
					}
					else
					{
						DebugLog("heat is coming from GPU likely average acore: " + _activeCoreAvg + ", average cpu utx: " + _cpuUTZAvg);
					}
				}
			}
			else if (_activeProfile.ProfileNo != 0 && _activeCoreAvg >= physicalCpuCoreCount / 2)
			{
				_activeProfile.Current = list[0];
				_activeProfile.ProfileNo = 0;
				_activeProfile.Assign = true;
				autoOcSettings.Write("ProfileNo", _activeProfile.ProfileNo);
				SettingProfile(_activeProfile.Current.CpuRatio, _activeProfile.Current.CacheRatio);
				SettingProfile(34u, _activeProfile.Current.CoreVoltageOffset);
				DebugLog("set it back to the top cpu: " + list[0].CpuRatio + ", cache: " + list[0].CacheRatio);
				DebugLog("average acore: " + _activeCoreAvg + ", average cpu utz: " + _cpuUTZAvg);
			}
			else if (_activeCoreAvg == 0m && _activeProfile.ProfileNo != -1)
			{
				DebugLog("switching to default profile setting cpu: " + _defaultSetting.CoreRatio + ", cache: " + _defaultSetting.CacheRatio);
				_activeProfile.ProfileNo = -1;
				autoOcSettings.Write("ProfileNo", _activeProfile.ProfileNo);
				SettingProfile(_defaultProfile.CpuRatio, _defaultProfile.CacheRatio);
			}
			// Zeroes the sums and the count so the next window starts clean.
			_samplingCount = 0m;
			_cpuTempAvg = 0m;
			_activeCoreAvg = 0m;
			_freqAvg = 0m;
			_cpuUTZAvg = 0m;
			num = -1;
			num2 = -1;
			Array.Clear(_cpuUtzAvgArray, 0, _cpuUtzAvgArray.Length);
		}

		private void ThreadDynamicPerformanceMonitor(object state)
		{
			this.LogInfo("enter ThreadDynamicPerformanceMonitor()", "ThreadDynamicPerformanceMonitor");
			if (CheckIfStopOC())
			{
				this.LogInfo("User canceled.", "ThreadDynamicPerformanceMonitor");
				// On a stop request, the incomplete profile file is replaced by its backup, when
				// one exists, before profiles are read back.
				if (System.IO.File.Exists(OmenAutoOcConsts.TuningProfilePath))
				{
					this.LogInfo("delete current incomplete profile list", "ThreadDynamicPerformanceMonitor");
					System.IO.File.Delete(OmenAutoOcConsts.TuningProfilePath);
				}
				if (System.IO.File.Exists(OmenAutoOcConsts.TuningProfileBakPath))
				{
					this.LogInfo("Restore old profile list", "ThreadDynamicPerformanceMonitor");
					System.IO.File.Copy(OmenAutoOcConsts.TuningProfileBakPath, OmenAutoOcConsts.TuningProfilePath, overwrite: true);
				}
				IntelXTUHelper.ReadbackProfile(false);
			}
			// With no profiles loaded, the same preparation steps that Run uses are performed
			// here.
			if (IntelXTUHelper.OcProfiles == null)
			{
				IntelXTUHelper.ReadbackProfile(false);
				IntelXTUHelper.EstablishProfilingTable();
				IntelXTUHelper.CreateTunningMap();
				IntelXTUHelper.CreateTurningFlow();
			}
			if (IntelXTUHelper.OcProfiles.Count == 0)
			{
				this.LogInfo("No available profiles...", "ThreadDynamicPerformanceMonitor");
				return;
			}
			// Order matters: the default profile must exist before PickProfile may choose it, and
			// PickProfile sets _activeProfile before the check and the timer read it.
			CreateDefaultProfile();
			PickProfile();
			CheckSettingWithActiveProfile();
			SetPeriodicTimer(100.0);
			this.LogInfo("Enter the loop...", "ThreadDynamicPerformanceMonitor");
			// Each wake runs one evaluation and restarts the periodic trigger; the thread never
			// leaves this loop.
			while (true)
			{
				_waitHandle.WaitOne();
				DebugLog("Thread woke up");
				_waitHandle.Reset();
				PerformanceMonitor();
				SetPeriodicTimer(100.0);
			}
		}
	}
}

/*
 * Runs a timed CPU load with one worker thread per logical core. Each worker is pinned to its core
 * and waits on its own ManualResetEvent, so all workers start together. CPUBurningStart creates
 * and pins the workers, releases them, then starts two timers. The one-shot timer ends the run by
 * setting exitFlg and reporting (false, 100) through the callback. The other timer reports every
 * second while the run lasts. CPUStressExit stops both timers and joins the workers, so it needs
 * CPUBurningStart to have run first.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Diagnostics;
using System.Timers;
using System.Windows;
using System.Windows.Media.Animation;

using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.AutoOverclockingModule.Models.UnderVoltage
{
    internal class TestConfigStress
    {
        /// <summary>
        /// isRuningTest is true for each once-a-second report and false for the final report; the
        /// int is the value each timer sends.
        /// </summary>
        public delegate void TestConfigCallBack(bool isRuningTest, int progracess);

        /// <summary>
        /// Static, so it is shared by every instance and holds workers from every run.
        /// </summary>
        static List<Thread> wThreads = new List<Thread>();

        /// <summary>
        /// Guards exitFlg between the run timer's handler and isItrunning.
        /// </summary>
        static object lock_ = new object();

        TestConfigCallBack OnTestConfigCallBack;

        /// <summary>
        /// Every worker loop polls this flag; the run timer or CPUStressExit sets it to end the
        /// loops.
        /// </summary>
        bool exitFlg = false;

        System.Timers.Timer aTimer;
        System.Timers.Timer uiTimer;

        /// <summary>
        /// One gate per logical core, indexed by the core number passed to each worker.
        /// </summary>
        ManualResetEvent[] WaitEvent;

        public void SetTestConfigCallBack(TestConfigCallBack _callBack)
        {
            // Uses += so that every registered callback receives each report.
            OnTestConfigCallBack += _callBack;
        }

        /// <summary>
        /// Fires once when the run time elapses; it stops the one-second timer, then reports
        /// completion as (false, 100).
        /// </summary>
        private void CPUBurningtimerhandler(Object source, ElapsedEventArgs e)
        {
            lock (lock_)
            {
                exitFlg = true;

                uiTimer.Stop();
                OnTestConfigCallBack?.Invoke(false, 100);
            }
            this.LogInfo("timer expired ....");
        }

        private void UiTimerHandler(object source, ElapsedEventArgs e)
        {
            // SignalTime.Second is the seconds field of the clock time at which the timer fired (0
            // to 59), not the time elapsed since start; a tick at 10:15:42 sends 42.
            OnTestConfigCallBack?.Invoke(true, e.SignalTime.Second);
        }

        private void setTimer(uint interval)
        {
            this.LogInfo("setTimer()");
            // interval is in milliseconds; for example, 60000 ends the run after one minute,
            // because AutoReset is false and the timer fires once.
            aTimer = new System.Timers.Timer();
            aTimer.Interval = interval;
            aTimer.Elapsed += CPUBurningtimerhandler;
            aTimer.AutoReset = false;
            aTimer.Start();

            uiTimer = new System.Timers.Timer();
            uiTimer.Interval = 1000;
            uiTimer.Elapsed += UiTimerHandler;
            uiTimer.AutoReset = true;
            uiTimer.Start();
        }

        //===========================================================================
        // Actual core intensive function 
        //===========================================================================
        private void Lucas_Lehmer(uint p)
        {
            int s = 4;
            double M = Math.Pow(2, p) - 1;
            int i;
            for (i = 0; i < (p - 2); i++)
            {
                s = (int)((s * s - 2) % M);
            }
        }

        private void CPUBurning(object no)
        {
            int CPUSpeedLevel = 0;
            int[] CPUSpeedLevels = new int[] { 100 };

            // Blocks until CPUBurningStart, or its catch block, sets this core's gate.
            WaitEvent[(int)no].WaitOne();
            while (!exitFlg)
            {
                // TimeSpan(long) counts 100 ns ticks, so 10000 - 100*100 gives 0 ticks;
                // Sleep(TimeSpan.Zero) only yields, and the loop spins until exitFlg is set.
                Thread.Sleep(new TimeSpan(10000 - CPUSpeedLevels[0] * 100));
                CPUSpeedLevel = CPUSpeedLevel % 8;
            }
        }

        /// <summary>
        /// Returns OS thread IDs, which differ from managed thread IDs.
        /// </summary>
        private static List<int> GetListOfRunningThreadIds()
        {
            List<int> threadIdList = new List<int>();
            foreach (ProcessThread item in Process.GetCurrentProcess().Threads)
            {
                threadIdList.Add(item.Id);
            }

            return threadIdList;
        }

        private List<ProcessThread> GetListOfRunningThread()
        {
            List<ProcessThread> threadIdList = new List<ProcessThread>();
            foreach (ProcessThread item in Process.GetCurrentProcess().Threads)
            {
                threadIdList.Add(item);
            }

            return threadIdList;
        }

        private void CreateNSetAffinityThreadToSpecificCore(int CoreNumber)
        {
            // Takes a snapshot of the thread IDs before starting the worker, so the worker's OS
            // thread can be found by difference afterwards.
            List<int> oldIdThlist = GetListOfRunningThreadIds();

            Thread t;
            t = new Thread(CPUBurning);
            wThreads.Add(t);
            t.Start(CoreNumber);

            List<ProcessThread> th = GetListOfRunningThread();
            List<int> newIdThlist = GetListOfRunningThreadIds();

            // What remains are the IDs that appeared after the snapshot; if none appeared,
            // newIdThlist[0] throws and CPUBurningStart's catch releases every gate.
            newIdThlist.RemoveAll(thId => oldIdThlist.Contains(thId));
            if (th.Count > 1)
            {
                this.LogInfo("more than one thread remaining in the list ????");
            }

            for (int i = 0; i < th.Count; i++)
            {
                if (th[i].Id == newIdThlist[0])
                {
                    // Bit mask with only bit CoreNumber set, e.g. core 3 gives 0b1000; long shift
                    // limits this to cores 0-62.
                    th[i].ProcessorAffinity = (IntPtr)(1L << CoreNumber);
                }
            }
            // Pauses one second per core, so starting 8 cores takes about 8 seconds before the
            // gates open.
            Thread.Sleep(1000);
        }


        /// <summary>
        /// runningTIme is the run length in milliseconds, handed to setTimer.
        /// </summary>
        public void CPUBurningStart(decimal Logicalcore_cnt, uint runningTIme)
        {
            this.LogInfo("enter CPUBurningStart()");

            // Cleared first so that a flag left set by an earlier run does not stop the new
            // workers at once.
            exitFlg = false;
            this.LogInfo($"logical count: {Logicalcore_cnt}");

            WaitEvent = new ManualResetEvent[(int)Logicalcore_cnt];

            for (int i = 0; i < Logicalcore_cnt; i++)
            { WaitEvent[i] = new ManualResetEvent(false); }

            try
            {
                for (int i = 0; i < Logicalcore_cnt; i++)
                {
                    CreateNSetAffinityThreadToSpecificCore(i);
                }
                // let Threads run
                for (int i = 0; i < Logicalcore_cnt; i++)
                {
                    // Set only after every thread is pinned; if creation throws, the catch below
                    // sets every gate so started threads are released.
                    WaitEvent[i].Set();
                }
            }
            catch (Exception ex)
            {
                // After releasing the gates the method continues to setTimer, so the run still
                // ends after runningTIme.
                for (int i = 0; i < Logicalcore_cnt; i++)
                { WaitEvent[i].Set(); }
                //handling failed cause of CPU not support too many Cores
                this.LogInfo("\nMessage ---\n" + ex.Message);
                this.LogInfo("\nHelpLink ---\n" + ex.HelpLink);
                this.LogInfo("\nSource ---\n" + ex.Source);
                this.LogInfo("\nStackTrace ---\n" + ex.StackTrace);
                this.LogInfo($"\nTargetSite ---\n{ex.TargetSite}");
            }

            // Started only after every worker has been created, so the run time does not include
            // the one-second pause per core.
            setTimer(runningTIme);
        }

        public bool isItrunning()
        {
            // Reads exitFlg under the same lock that the run timer's handler uses to set it.
            lock (lock_)
            {
                return !exitFlg;
            }
        }

        public void CPUStressExit()
        {
            this.LogInfo("enter CPUStressExit()");
            // Setting the flag lets the worker loops end; the timers are stopped and disposed
            // next, and both are null unless setTimer has already run.
            exitFlg = true;
            aTimer.Stop();
            aTimer.Dispose();
            uiTimer.Stop();
            uiTimer.Dispose();

            foreach (Thread thd in wThreads)
            {
                // Only threads whose state is exactly Running at this moment are joined.
                if (thd.ThreadState == System.Threading.ThreadState.Running)
                { thd.Join(); }
            }
        }
    }
}

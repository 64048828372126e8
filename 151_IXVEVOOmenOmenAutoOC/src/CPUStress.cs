/*
 * Generates a timed CPU load by starting one worker thread per logical processor and pinning each
 * worker's OS thread to its core. Each worker blocks on its own ManualResetEvent until release,
 * then loops and yields its time slice until a one-shot timer sets exitFlg. A second one-shot
 * timer reports progress at half the running time. CPUBurningStart must run before CPUStressExit,
 * which stops both timers and joins the workers still marked Running.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Timers;

namespace IXVEVO.Omen.OmenAutoOC
{
    /// <summary>
    /// Runs a timed load with one worker thread pinned to each logical processor. Workers start
    /// only after thread creation and pinning have finished or failed.
    /// </summary>
    public class CPUStress
    {
        /// <summary>
        /// Set by the run timer, polled by the workers and cleared at each start.
        /// </summary>
        private bool exitFlg;
        private System.Timers.Timer aTimer;
        private System.Timers.Timer uiTimer;
        /// <summary>
        /// Static, so threads from every run and every instance accumulate here and are all visited
        /// by CPUStressExit.
        /// </summary>
        private static List<Thread> wThreads = new List<Thread>();
        /// <summary>
        /// One event per logical processor, indexed by the core number each worker receives.
        /// </summary>
        private ManualResetEvent[] WaitEvent;
        private static object lock_ = new object();

        private void CPUBurningtimerhandler(object source, ElapsedEventArgs e)
        {
            lock (lock_)
            {
                exitFlg = true;
            }
            this.LogInfo("timer expired ....");
        }

        private void UiTimerHandler(object source, ElapsedEventArgs e)
        {
            UIHelper.UpdateProgress(0, 1);
            this.LogInfo("UI timer expired ....");
        }

        private void setTimer(uint interval)
        {
            this.LogInfo("setTimer()");

            aTimer = new System.Timers.Timer();
            // The interval is in milliseconds: for example, 60000 ends the run after 60 s and
            // fires the UI timer at 30 s, because interval / 2 is integer division.
            aTimer.Interval = interval;
            aTimer.Elapsed += CPUBurningtimerhandler;
            // AutoReset false makes each timer fire only once.
            aTimer.AutoReset = false;
            aTimer.Start();

            uiTimer = new System.Timers.Timer();
            uiTimer.Interval = interval / 2;
            uiTimer.Elapsed += UiTimerHandler;
            uiTimer.AutoReset = false;
            uiTimer.Start();
        }

        private void Lucas_Lehmer(uint p)
        {
            int lucas_term = 4;
            double mersenne = Math.Pow(2.0, p) - 1;

            for (int i = 0; i < p - 2; i++)
            {
                lucas_term = (int)(((lucas_term * lucas_term) - 2) % mersenne);
            }
        }

        private void CPUBurning(object no)
        {
            int x = 0;
            int[] a = {100};

            this.LogInfo($"thread running: {no}");
            // Each worker blocks here until all threads have been created and pinned, or creation
            // has failed.
            WaitEvent[(int)no].WaitOne();
            while (!exitFlg)
            {
                // a[0] is 100, so the span is 10000 - 100 * 100 = 0 ticks, and the sleep only
                // yields the rest of the time slice while keeping the core busy.
                Thread.Sleep(new TimeSpan(10000 - (a[0] * 100)));
                x %= 8;
            }
        }

        private static List<int> GetListOfRunningThreadIds()
        {
            List<int> thIds = new List<int>();
            Process hostProc = Process.GetCurrentProcess();
            IEnumerator enumerator = hostProc.Threads.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ProcessThread th = (ProcessThread)enumerator.Current;
                thIds.Add(th.Id);
            }
            return thIds;
        }

        private List<ProcessThread> GetListOfRunningThread()
        {
            List<ProcessThread> thIds = new List<ProcessThread>();
            Process hostProc = Process.GetCurrentProcess();
            IEnumerator enumerator = hostProc.Threads.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ProcessThread th = (ProcessThread)enumerator.Current;
                thIds.Add(th);
            }
            return thIds;
        }

        private void CreateNSetAffinityThreadToSpecificCore(int CoreNumber)
        {
            // Thread ids are captured before and after the start so the new OS thread can be found
            // by difference.
            List<int> oldIdThlist = GetListOfRunningThreadIds();
            Thread tmpThread = new Thread(new ParameterizedThreadStart(CPUBurning));

            this.LogInfo($"adding thread: {CoreNumber}");
            wThreads.Add(tmpThread);
            this.LogInfo($"starting thread: {CoreNumber}");
            tmpThread.Start(CoreNumber);

            List<ProcessThread> thList = GetListOfRunningThread();
            List<int> newIdThlist = GetListOfRunningThreadIds();
            // Only ids that appeared after Start remain, and the first one is taken as the worker.
            // If no new id appears, indexing throws and the catch in CPUBurningStart releases
            // every worker.
            newIdThlist.RemoveAll(thId => oldIdThlist.Contains(thId));

            if (thList.Count > 1)
            {
                this.LogInfo("more than one thread remaining in the list ????");
            }

            for (int i = 0; i < thList.Count; i++)
            {
                if (thList[i].Id == newIdThlist[0])
                {
                    // The mask has one bit per core, so this only works for core numbers below 63.
                    thList[i].ProcessorAffinity = new IntPtr(1L << CoreNumber);
                }
            }
            this.LogInfo($"launching thread: {CoreNumber}");
            // Each core adds a one-second pause, so eight logical processors delay the release of
            // the workers by at least eight seconds.
            Thread.Sleep(1000);
        }

        public void CPUBurningStart(decimal Logicalcore_cnt, uint runningTIme)
        {
            this.LogInfo("enter CPUBurningStart()");

            exitFlg = false;

            this.LogInfo($"logical count: {Logicalcore_cnt}");

            WaitEvent = new ManualResetEvent[(int)Logicalcore_cnt];

            for (int i = 0; i < Logicalcore_cnt; i++)
            {
                WaitEvent[i] = new ManualResetEvent(false);
            }

            try
            {
                for (int i = 0; i < Logicalcore_cnt; i++)
                {
                    CreateNSetAffinityThreadToSpecificCore(i);
                }
                for (int i = 0; i < Logicalcore_cnt; i++)
                {
                    WaitEvent[i].Set();
                }
            }
            catch (Exception ex)
            {
                this.LogInfo("\nMessage ---\n" + ex.Message);
                this.LogInfo("\nHelpLink ---\n" + ex.HelpLink);
                this.LogInfo("\nSource ---\n" + ex.Source);
                this.LogInfo("\nStackTrace ---\n" + ex.StackTrace);
                this.LogInfo($"\nTargetSite ---\n{ex.TargetSite}");
                // On failure the events are still set, so threads that have already started do not
                // wait forever.
                for (int i = 0; i < Logicalcore_cnt; i++)
                {
                    WaitEvent[i].Set();
                }
            }

            // The run time counts from here, after every worker has been released or creation has
            // failed.
            setTimer(runningTIme);
        }

        public bool isItrunning()
        {
            // Reads the flag under the same lock that the timer handler takes.
            lock (lock_)
            {
                return !exitFlg;
            }
        }

        public void CPUStressExit()
        {
            this.LogInfo("enter CPUStressExit()");

            // Throws if CPUBurningStart has not created the timers.
            aTimer.Stop();
            aTimer.Dispose();

            uiTimer.Stop();
            uiTimer.Dispose();

            foreach (Thread t in wThreads)
            {
                this.LogInfo($"wait for thread: {t.ManagedThreadId}");
                this.LogInfo($"thread state: {t.ThreadState}");
                // Only threads reporting Running are joined, and Join waits until the worker's
                // loop sees exitFlg set.
                if (t.ThreadState == System.Threading.ThreadState.Running)
                {
                    t.Join();
                }
            }
        }
    }
}

/*
 * Keeps four bindable values about physical memory up to date from a background loop: total, free
 * and used as localized text, plus a bar width. The constructor starts a BackgroundWorker whose
 * loop sleeps five seconds and then calls UpdateMemoryUsage, so the values stay null until the
 * first pass ends. UpdateMemoryUsage is throttled by a shared Stopwatch, reads the memory status
 * on a pool thread and writes the properties through SetProperty. Dispose only asks the loop to
 * stop.
 */
using GameBoosterLib.SystemOptimizer;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using Prism.Mvvm;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Globalization;
using SystemCleanerLib.CommonUtilities;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.GameBoosterSubViewModel
{
    public class MemoryControlViewModel : BindableBase, IDisposable
    {
        #region Properties

        private string _strTotalMemory;
        public string StrTotalMemory
        {
            get
            {
                return _strTotalMemory;
            }
            set
            {
                SetProperty(ref _strTotalMemory, value);
            }
        }

        private string _strFreeMemory;
        public string StrFreeMemory
        {
            get
            {
                return _strFreeMemory;
            }
            set
            {
                SetProperty(ref _strFreeMemory, value);
            }
        }

        private string _strUsedMemory;
        public string StrUsedMemory
        {
            get
            {
                return _strUsedMemory;
            }
            set
            {
                SetProperty(ref _strUsedMemory, value);
            }
        }

        private int _memoryUsageWidth;
        public int MemoryUsageWidth
        {
            get
            {
                return _memoryUsageWidth;
            }
            set
            {
                SetProperty(ref _memoryUsageWidth, value);
            }
        }

        #endregion
        PipeClient msgToMemoryUsage = new PipeClient("GameBoosterUpdateMemoryUsagePipeString", false);
        /// <summary>
        /// Times the gap since the last refresh began. It is not running until the first
        /// UpdateMemoryUsage call, and that is what lets the first call through.
        /// </summary>
        Stopwatch _timeStamp;
        BackgroundWorker _worker;
        public MemoryControlViewModel()
        {
            _timeStamp = new Stopwatch();
            _worker = new BackgroundWorker();
            _worker.DoWork += new DoWorkEventHandler(UpdateValue);
            // Cancellation must be enabled before the worker is used, or CancelAsync in Dispose
            // throws InvalidOperationException.
            _worker.WorkerSupportsCancellation = true;
            _worker.RunWorkerAsync();
        }

        private void UpdateValue(object sender, DoWorkEventArgs e)
        {
            
            // Cancellation is checked only between passes, so after Dispose the loop can still
            // sleep up to five seconds and run one more refresh.
            while (!_worker.CancellationPending)
            {
                
                System.Threading.Thread.Sleep(5000);
                UpdateMemoryUsage();
            }
        }

        public async void UpdateMemoryUsage()
        {
            // A call is skipped when the previous one began less than 5000 ms ago, so callers
            // outside the loop cannot refresh more often than that.
            if (_timeStamp.IsRunning && (_timeStamp.ElapsedMilliseconds < 5000))
            {
                return;
            }
            // Restarted before the work runs, so the five-second window counts from the start of a
            // refresh, not its end.
            _timeStamp.Restart();

            await Task.Run(() =>
            {
                MemoryCacheUtility.NativeMethods.MemoryStatusEx memStatus = MemoryCacheUtility.GetMemoryInfo();
                var total = SizeCaculateUtility.ConvertSizePresent(Convert.ToInt64(memStatus.TotalPhysicalMemory), 2);
                var free = SizeCaculateUtility.ConvertSizePresent(Convert.ToInt64(memStatus.AvailablePhysicalMemory), 2);
                // Used memory is total minus available, taken before conversion; 16 GB total with
                // 6 GB available gives 10 GB.
                var used = SizeCaculateUtility.ConvertSizePresent(Convert.ToInt64(memStatus.TotalPhysicalMemory - memStatus.AvailablePhysicalMemory), 2);

                // For any culture whose name contains "ar", such as ar-SA, the digits in each
                // display string pass through ConvertToEasternArabicNumerals.
                var totalString = CultureInfo.CurrentCulture.Name.Contains("ar") ? StringUtilities.ConvertToEasternArabicNumerals(total.ShowString) : total.ShowString;
                var freeString =  CultureInfo.CurrentCulture.Name.Contains("ar") ? StringUtilities.ConvertToEasternArabicNumerals(free.ShowString) : free.ShowString;
                var usedString = CultureInfo.CurrentCulture.Name.Contains("ar") ? StringUtilities.ConvertToEasternArabicNumerals(used.ShowString) : used.ShowString;

                // Each resource string is a format pattern that takes the converted size text as
                // its single argument.
                StrTotalMemory = (string.Format(Resources.Text_Memory_Detail_Total, totalString));
                StrFreeMemory = (string.Format(Resources.Text_Memory_Detail_Free, freeString));
                StrUsedMemory = (string.Format(Resources.Text_Memory_Detail_Used, usedString));
                // The bar width is twice the memory load, so a load of 40 gives a width of 80.
                MemoryUsageWidth = Convert.ToInt32(memStatus.MemoryLoad) * 2;
                return;
            });
        }
        #region IDisposable
        /// <summary>
        /// Only signals the loop; the worker thread ends on its own after its current sleep, and
        /// any exception from CancelAsync is swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_worker != null)
                {
                    _worker.CancelAsync();
                }
            }
            catch { }
        }
        #endregion

    }
}

/*
 * Keeps the text of a system cleaner result panel in step with scans and cleans: three rows
 * (tweaks, clean-up size, disk defragment), each with a description and two value columns, plus a
 * last-cleaned time and a description brush, all raised as change-notifying properties through
 * SetProperty. SetDefaultString resets the rows to placeholders, UpdateScanResult fills them from
 * the list view models in SystemCleanerDataDictionary, and UpdateCleanResult and
 * UpdateAutoCleanResult switch to the clean descriptions, the latter filling values from clean
 * reports. StartMonitor runs a background loop that re-reads the last clean time from the model
 * every 30 seconds until Dispose requests cancellation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Media;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using IXVEVO.Omen.SystemOptimizer;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.Properties;

using Prism.Mvvm;
using SystemCleanerLib.CleanupOptimizer;
using SystemCleanerLib.CommonUtilities;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.SystemCleanerSubViewModel
{
    public class ScanResultViewModel : BindableBase, IDisposable
    {
        private ISystemOptimizerModel _model;

        /// <summary>
        /// Text copies of the last scan's values, written only by UpdateScanResult before being
        /// pushed into the row properties.
        /// </summary>
        private string _scanResult_CleanUpSize;
        private string _scanResult_CleanUpTotalSize;
        private string _scanResult_TweakItems;
        private string _scanResult_TweakTotalItems;
        private string _scanResult_DisksCounts;
        private string _scanResult_DisksTotalCounts;

        /// <summary>
        /// Assigned from outside; it must hold SYSTEM_TWEAKS, SYSTEM_CLEAN_UP and DISK_DEFRAGMENT
        /// entries before UpdateScanResult or UpdateAutoCleanResult run, or the indexer throws.
        /// </summary>
        public Dictionary<SystemCleanerCategory, SystemCleanerListViewModel> SystemCleanerDataDictionary { get; set; }

        /// <summary>
        /// Placeholder shown until the model reports a clean time, and again whenever it reports
        /// none.
        /// </summary>
        private string _lastCleanedDay = "--";

        public string LastCleanedDay
        {
            get { return _lastCleanedDay; }
            set
            {
                SetProperty(ref _lastCleanedDay, value);
            }
        }

        private SolidColorBrush _descriptionForeground;

        public SolidColorBrush DescriptionForeground
        {
            get { return _descriptionForeground; }
            set
            {
                SetProperty(ref _descriptionForeground, value);
            }
        }

        private SolidColorBrush descriptionDefault = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
        private SolidColorBrush textComplete = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#49F296"));



        /// <summary>
        /// Created lazily by StartMonitor and cleared by Dispose, so a non-null value means a
        /// monitor loop is running or being cancelled.
        /// </summary>
        private BackgroundWorker _worker;

        /// <summary>
        /// The model must be non-null, because SetLastCleanTime reads from it here, before any
        /// monitoring starts.
        /// </summary>
        public ScanResultViewModel(ISystemOptimizerModel model)
        {
            _model = model;

            DescriptionForeground = descriptionDefault;
            SetLastCleanTime();
            SetDefaultString();
        }

        public void StartMonitor()
        {
            // Guarded so repeated calls start only one loop; a new one can start only after
            // Dispose has nulled the field.
            if (_worker == null)
            {
                _worker = new BackgroundWorker();
                _worker.DoWork += UpdateLastCleanDay;
                _worker.WorkerSupportsCancellation = true;
                _worker.RunWorkerAsync();
            }
        }

        private void UpdateLastCleanDay(object sender, DoWorkEventArgs e)
        {
            var worker = (BackgroundWorker)sender;
            // Cancellation is checked only between sleeps, so after CancelAsync the loop can run
            // up to 30 more seconds before DoWork returns.
            while (!worker.CancellationPending)
            {
                // Runs on the worker thread, so the LastCleanedDay change notification is raised
                // from that thread rather than the one that created the view model.
                SetLastCleanTime();
                Thread.Sleep(30000);
            }
        }

        public void SetDefaultString()
        {
            // Any stage other than Complete selects the default brush.
            SetTextColor(ServiceOperator.Stop);
            ItemResult_1 = Resources.Text_Scan_TweaksDescription;
            SizeResult_1 = Resources.Text_Scan_CleanUpDescription;
            DiskResult_1 = Resources.Text_Scan_DiskDefragmentDescription;

            // Matches the "-" initial values of the value fields, so a reset looks the same as a
            // fresh instance.
            ItemResult_2 = ItemResult_3 = "-";
            SizeResult_2 = SizeResult_3 = "-";
            DiskResult_2 = DiskResult_3 = "-";
        }

        public void SetLastCleanTime()
        {
            var lastTime = _model.GetLastCleanTime();

            if (lastTime == null)
            {
                LastCleanedDay = "--";
                return;
            }
            // Formatted with the en-US general date and time pattern, so the text does not depend
            // on the machine's culture.
            LastCleanedDay = lastTime.Value.ToString(new CultureInfo("en-US"));
        }

        private string _itemResult_1;

        public string ItemResult_1
        {
            get { return _itemResult_1; }
            set
            {
                SetProperty(ref _itemResult_1, value);
            }
        }

        private string _itemResult_2 = "-";

        public string ItemResult_2
        {
            get { return _itemResult_2; }
            set
            {
                SetProperty(ref _itemResult_2, value);
            }
        }

        private string _itemResult_3 = "-";

        public string ItemResult_3
        {
            get { return _itemResult_3; }
            set
            {
                SetProperty(ref _itemResult_3, value);
            }
        }

        private string _sizeResult_1;

        public string SizeResult_1
        {
            get { return _sizeResult_1; }
            set
            {
                SetProperty(ref _sizeResult_1, value);
            }
        }

        private string _sizeResult_2 = "-";

        public string SizeResult_2
        {
            get { return _sizeResult_2; }
            set
            {
                SetProperty(ref _sizeResult_2, value);
            }
        }

        private string _sizeResult_3 = "-";

        public string SizeResult_3
        {
            get { return _sizeResult_3; }
            set
            {
                SetProperty(ref _sizeResult_3, value);
            }
        }

        private string _diskResult_1;

        public string DiskResult_1
        {
            get { return _diskResult_1; }
            set
            {
                SetProperty(ref _diskResult_1, value);
            }
        }

        private string _diskResult_2 = "-";

        public string DiskResult_2
        {
            get { return _diskResult_2; }
            set
            {
                SetProperty(ref _diskResult_2, value);
            }
        }

        private string _diskResult_3 = "-";

        public string DiskResult_3
        {
            get { return _diskResult_3; }
            set
            {
                SetProperty(ref _diskResult_3, value);
            }
        }



        /// <summary>
        /// Column 2 holds the selected amount and column 3 the full amount found, for each of the
        /// three rows.
        /// </summary>
        public void UpdateScanResult()
        {
            var tweaksCount = 0;
            var tweaksTotalCount = 0;

            tweaksCount = SystemCleanerDataDictionary[SystemCleanerCategory.SYSTEM_TWEAKS].SelectCount;

            // The total counts sub-items, not list entries: three entries with 2, 4 and 1
            // sub-items give 7, while column 2 shows SelectCount.
            foreach (var item in SystemCleanerDataDictionary[SystemCleanerCategory.SYSTEM_TWEAKS].ListData)
            {
                tweaksTotalCount += item.GetSubItemCount();
            }

            _scanResult_TweakItems = tweaksCount.ToString();
            _scanResult_TweakTotalItems = tweaksTotalCount.ToString();

            ItemResult_1 = Resources.Text_Scan_TweaksDescription;
            ItemResult_2 = _scanResult_TweakItems;
            ItemResult_3 = _scanResult_TweakTotalItems;



            // Both calls return size objects whose ShowString is the display text, so no unit
            // formatting happens here.
            var cleanUpTotalSize = SystemCleanerDataDictionary[SystemCleanerCategory.SYSTEM_CLEAN_UP].GetTotalSize();
            var cleanUpSelectedSize = SystemCleanerDataDictionary[SystemCleanerCategory.SYSTEM_CLEAN_UP].GetSelectedSize();

            _scanResult_CleanUpSize = cleanUpSelectedSize.ShowString;
            _scanResult_CleanUpTotalSize = cleanUpTotalSize.ShowString;

            SizeResult_1 = Resources.Text_Scan_CleanUpDescription;
            SizeResult_2 = _scanResult_CleanUpSize;
            SizeResult_3 = _scanResult_CleanUpTotalSize;

            _scanResult_DisksCounts = SystemCleanerDataDictionary[SystemCleanerCategory.DISK_DEFRAGMENT].SelectCount.ToString();
            // Unlike the tweaks row, the disk total is the number of list entries rather than a
            // sub-item sum.
            _scanResult_DisksTotalCounts = SystemCleanerDataDictionary[SystemCleanerCategory.DISK_DEFRAGMENT].ListData.Count.ToString();

            DiskResult_1 = Resources.Text_Scan_DiskDefragmentDescription;
            DiskResult_2 = _scanResult_DisksCounts;
            DiskResult_3 = _scanResult_DisksTotalCounts;

        }

        /// <summary>
        /// Only the descriptions and brush change; the value columns keep whatever was last
        /// written.
        /// </summary>
        public void UpdateCleanResult()
        {
            SetTextColor(ServiceOperator.Complete);
            ItemResult_1 = Resources.Text_Clean_TweaksDescription;
            SizeResult_1 = Resources.Text_Clean_CleanUpDescription;
            DiskResult_1 = Resources.Text_Clean_DiskDefragmentDescription;
        }

        /// <summary>
        /// A category missing from cleanReports leaves its accumulators at zero, so that row shows
        /// "0" and "0" rather than failing.
        /// </summary>
        public void UpdateAutoCleanResult(Dictionary<SystemCleanerCategory, List<Report>> cleanReports)
        {
            UpdateCleanResult();

            #region Clean Tracks
            // Sum of SizeDiff over every clean-up report, shown as the amount cleaned.
            long untouchableSize = 0;
            if (cleanReports.ContainsKey(SystemCleanerCategory.SYSTEM_CLEAN_UP))
            {
                foreach (var item in cleanReports[SystemCleanerCategory.SYSTEM_CLEAN_UP])
                {
                    untouchableSize += item.SizeDiff;
                }
            }

            // Total is what the list still reports plus what was cleaned: 300 bytes remaining and
            // reports of 100 and 200 give 300 cleaned and 600 total.
            var cleanUpTotalSizeCalculated = SizeCaculateUtility.ConvertSizePresent(SystemCleanerDataDictionary[SystemCleanerCategory.SYSTEM_CLEAN_UP].GetTotalSize().ActualSize + untouchableSize, 2);

            var tracksSize = SizeCaculateUtility.ConvertSizePresent(untouchableSize, 2);

            SizeResult_2 = tracksSize.ShowString;
            SizeResult_3 = cleanUpTotalSizeCalculated.ShowString;

            #endregion

            #region Tweaks
            var tweaksCleaned = 0;
            var tweaksTotal = 0;

            if (cleanReports.ContainsKey(SystemCleanerCategory.SYSTEM_TWEAKS))
            {
                var report = cleanReports[SystemCleanerCategory.SYSTEM_TWEAKS];
                foreach (var item in report)
                {
                    // Counts reports whose State is true; with five reports of which three are
                    // true the row shows "3" and "5".
                    tweaksCleaned += (item.State) ? 1 : 0;
                }

                // Total is the number of reports, not the number of list entries.
                tweaksTotal = report.Count;
            }

            ItemResult_2 = tweaksCleaned.ToString();
            ItemResult_3 = tweaksTotal.ToString();
            #endregion

            #region DiskDefragment
            var disksCleaned = 0;
            var disksTotal = 0;
            if (cleanReports.ContainsKey(SystemCleanerCategory.DISK_DEFRAGMENT))
            {
                var report = cleanReports[SystemCleanerCategory.DISK_DEFRAGMENT];
                foreach (var item in report)
                {
                    disksCleaned += (item.State) ? 1 : 0;
                }

                disksTotal = report.Count;
            }

            DiskResult_2 = disksCleaned.ToString();
            DiskResult_3 = disksTotal.ToString();
            #endregion

        }


        /// <summary>
        /// Only Complete gets the textComplete brush; every other stage falls back to
        /// descriptionDefault.
        /// </summary>
        public void SetTextColor(ServiceOperator stage)
        {
            if (stage == ServiceOperator.Complete)
            {
                DescriptionForeground = textComplete;
                return;
            }

            DescriptionForeground = descriptionDefault;

        }

        /// <summary>
        /// Only requests cancellation and drops the reference; the loop ends on its own after its
        /// current sleep, and any exception is written to the console instead of being rethrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_worker != null)
                {
                    _worker.CancelAsync();
                    _worker = null;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

        }

    }

}

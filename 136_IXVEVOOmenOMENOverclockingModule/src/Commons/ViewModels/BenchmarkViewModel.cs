/*
 * Keeps a short benchmark history for a chart. Results are loaded from and saved to the
 * BenchmarkDataHelper singleton, and the newest five are mirrored into LineChartItems along with
 * the last score as text. AddBenchmarkData appends a result, drops the oldest once there are more
 * than five, saves, and then calls UpdateChart. UpdateChart reads the history back from storage
 * before refilling the chart, so the chart shows what was loaded rather than only what is in
 * memory. SetBoundary supplies the value range and its label strings, and the two commands are
 * assigned from outside.
 */
using IXVEVO.Omen.Core.Common.IntelSDK;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.ReleaseNotes.Prism;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IXVEVO.Omen.OMENOverclockingModule.Commons.ViewModels
{
    public class BenchmarkViewModel : BindableBase
    {
        public int BoundaryMinValue
        {
            get { return _boundaryMinValue; }
            set
            {
                SetProperty(ref _boundaryMinValue, value);
            }
        }

        public int BoundaryMaxValue
        {
            get { return _boundaryMaxValue; }
            set
            {
                SetProperty(ref _boundaryMaxValue, value);
            }
        }

        public string MaxValueStr
        {
            get { return _maxValueStr; }
            set { SetProperty(ref _maxValueStr, value); }
        }

        public string MinValueStr { 
            get { return _minValueStr; } 
            set { SetProperty(ref _minValueStr, value); } 
        }

        public ObservableCollection<BenchmarkResult> LineChartItems
        {
            get
            {
                return _lineChartItems;
            }
            set
            {
                SetProperty(ref _lineChartItems, value);
            }
        }

        public List<BenchmarkResult> BenchMarkHistory
        {
            get
            {
                return _benchMarkHistory;
            }
            set
            {
                SetProperty(ref _benchMarkHistory, value);
            }
        }

        private int _boundaryMinValue;
        private int _boundaryMaxValue;
        private string _maxValueStr;
        private string _minValueStr;
        private ObservableCollection<BenchmarkResult> _lineChartItems;
        private List<BenchmarkResult> _benchMarkHistory;
        private DelegateCommand<object> _runBenchMarkCommand;
        private DelegateCommand<object> _cancelBenchMarkCommand;
        /// <summary>
        /// Default width of 120 until a binding or caller sets another.
        /// </summary>
        private double _buttonWidth = 120;

        /// <summary>
        /// Both collections start empty, so UpdateChart and AddBenchmarkData can run before
        /// anything is loaded.
        /// </summary>
        public BenchmarkViewModel()
        {
            LineChartItems = new ObservableCollection<BenchmarkResult>();

            BenchMarkHistory = new List<BenchmarkResult>();
        }

        /// <summary>
        /// Label strings are set together with the numbers so they always match; for example,
        /// SetBoundary(0, 100) gives MinValueStr "0" and MaxValueStr "100".
        /// </summary>
        public void SetBoundary(int min, int max)
        {
            BoundaryMaxValue = max;
            BoundaryMinValue = min;
            MaxValueStr = max.ToString();
            MinValueStr = min.ToString();
        }

        public void UpdateChart()
        {
            // A null result keeps the current history. If the helper itself throws,
            // GetBenchmarkDatas returns an empty list, and that empty list does replace the
            // history.
            var tmpBenchMarks = GetBenchmarkDatas();
            if (tmpBenchMarks != null)
            {
                BenchMarkHistory = tmpBenchMarks;
            }

            var chartItems = GetLatestData();
            // Clearing and refilling the same instance raises CollectionChanged on it, so bindings
            // to LineChartItems stay attached.
            LineChartItems.Clear();

            if (chartItems.Count > 0)
            {
                foreach (var item in chartItems)
                {
                    LineChartItems.Add(item);
                }
                // With an empty history the score string is not touched and keeps its previous
                // text.
                LastScoreStr = chartItems.Last().BenchmarkScore.ToString();
            }
            
        }

        public void AddBenchmarkData(BenchmarkResult latestData)
        {
            if (BenchMarkHistory != null)
            {
                BenchMarkHistory.Add(latestData);
                this.LogInfo($"[OMEN OC] BenchmarkViewModel AddBenchmarkData data added    {latestData.ResultDate} {latestData.ResultTime}.   ");
            }
            // no more than 5
            if (BenchMarkHistory.Count > 5)
            {
                BenchMarkHistory.RemoveAt(0);
                this.LogInfo($"[OMEN OC] BenchmarkViewModel AddBenchmarkData data count > 5, remove first one.");
            }
            // Saving comes before UpdateChart because UpdateChart reloads the history from
            // storage.
            SaveBenchmarkHistory();
            UpdateChart();

        }

        private List<BenchmarkResult> GetBenchmarkDatas()
        {
            List<BenchmarkResult> results = new List<BenchmarkResult>();
            try
            {
                results = BenchmarkDataHelper.Instance.GetBenchmarkHistory();
                // Each loaded item has ConvertResultTime applied before it is used.
                results.ForEach(item => item.ConvertResultTime());
            }
            catch (Exception e)
            {
                this.LogException(e, "[OMEN OC] BenchmarkViewModel GetBenchMarkDatas.");
            }
            return results;
        }

        private ObservableCollection<BenchmarkResult> GetLatestData(int latestCount = 5)
        {
            ObservableCollection<BenchmarkResult> latestHistory = new ObservableCollection<BenchmarkResult>();
            // The loop starts at Count - latestCount and skips negative indices. With three
            // entries, i runs from -2 to 2 and only items 0 to 2 are added. With eight entries,
            // items 3 to 7 are added.
            for (int i = BenchMarkHistory.Count - latestCount; i < BenchMarkHistory.Count; i++)
            {
                if (i >= 0)
                {
                    latestHistory.Add(BenchMarkHistory[i]);
                }
            }
            return latestHistory;
        }

        /// <summary>
        /// Returns the helper's save result, or false when there is no history to save.
        /// </summary>
        public bool SaveBenchmarkHistory()
        { 
            bool saveCheck = false;
            if (BenchMarkHistory != null)
            {
                saveCheck = BenchmarkDataHelper.Instance.SetBenchmarkHistory(BenchMarkHistory);
            }
            this.LogInfo($"[OMEN OC] BenchmarkViewModel SaveBenchmarkHistory success={saveCheck}    count={BenchMarkHistory.Count}.");
            return saveCheck;
        }

        /// <summary>
        /// Public setter: the command is supplied from outside, and this class does not create it.
        /// </summary>
        public DelegateCommand<object> RunBenchMarkCommand
        {
            get { return _runBenchMarkCommand; }
            set { SetProperty(ref _runBenchMarkCommand, value); }
        }

        public DelegateCommand<object> CancelBenchMarkCommand
        {
            get { return _cancelBenchMarkCommand; }
            set { SetProperty(ref _cancelBenchMarkCommand, value); }
        }

        public double ButtonWidth
        {
            get { return _buttonWidth; }
            set { SetProperty(ref _buttonWidth, value); }
        }

        private int _progress;
        public int Progress { 
            get { return _progress; } 
            set { SetProperty(ref _progress, value); } 
        }

        private string _lastScoreStr;
        public string LastScoreStr
        {
            get { return _lastScoreStr; }
            set { SetProperty(ref _lastScoreStr, value); }
        }
    }
}

/*
 * Keeps a rolling series of readings for a small line chart and builds the text label for one
 * point. AddData appends each reading to a visible window of at most EqualOfHorizental points and
 * to a history of at most 600. It then widens the min/max boundary to cover the reading and
 * refreshes MenuData for the point at MouseHoverIndex. The label comes from GetDataString, which
 * scales the value by ValueDenominator and ValuePoints. Once SetDynamicFormat has turned on the
 * exceed format, large values use it instead. Labels built before any format call use the
 * defaults: divide by 1 and unit "unit".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Common.Extensions;

using System.Reflection;
using IXVEVO.Omen.OMENOverclockingModule.Models;

namespace IXVEVO.Omen.OMENOverclockingModule.Commons.ViewModels
{
    public class SimpleLineChartViewModel : MenuItem
    {

        public ObservableCollection<SimpleLineChartData> LineChartItems { get; set; }
        /// <summary>
        /// Latest 600 points, trimmed from the front by AddData independently of the shorter
        /// visible window in LineChartItems.
        /// </summary>
        public List<SimpleLineChartData> CacheHistory { get; set; }

        /// <summary>
        /// Visible window width: AddData keeps at most this many points in LineChartItems, and
        /// AlwaysShowLastData targets its last slot.
        /// </summary>
        private int _equalOfHorizental = 60;
        private int _equalOfVertical = 100;
        private int _valueDenominator = 1;
        private string _valueUnit = "unit";  // for average value
        private int _exceedDenominator = 1;
        private string _exceedUnit = "unit"; // for max value

        public SimpleLineChartViewModel()
        {
            this.LineChartItems = new ObservableCollection<SimpleLineChartData>();
            this.CacheHistory = new List<SimpleLineChartData>();
            // Horizontal gradient (angle 0) between the two given colors, used as the line brush
            // until Linebrush is replaced.
            this.Linebrush = new LinearGradientBrush(Color.FromRgb(15, 211, 250), Color.FromRgb(15, 132, 250), 0);
        }


        // X-axis display Linear Gradient Brush.
        private LinearGradientBrush _linebrush;

        public LinearGradientBrush Linebrush
        {
            get
            {
                return _linebrush;
            }

            set
            {
                SetProperty(ref _linebrush, value);
            }
        }


        private SolidColorBrush _singlebrush;

        public SolidColorBrush Singlebrush
        {
            get
            {
                return _singlebrush;
            }

            set
            {
                SetProperty(ref _singlebrush, value);
            }
        }


        // Data boundary value. Period.
        private int _boundaryMinValue;

        /// <summary>
        /// Starts at 0 and is only ever lowered by AddData, so a chart whose data stays positive
        /// keeps 0 as its minimum unless SetBoundary moves it.
        /// </summary>
        public int BoundaryMinValue
        {
            get
            {
                return _boundaryMinValue;
            }

            set
            {
                SetProperty(ref _boundaryMinValue, value);
            }
        }

        private int _boundaryMaxValue;

        /// <summary>
        /// AddData raises this whenever a point exceeds it and never lowers it; only SetBoundary
        /// can shrink the range.
        /// </summary>
        public int BoundaryMaxValue
        {
            get
            {
                return _boundaryMaxValue;
            }

            set
            {
                SetProperty(ref _boundaryMaxValue, value);
            }
        }

        private int _startValue;

        public int StartValue
        {
            get
            {
                return _startValue;
            }

            set
            {
                SetProperty(ref _startValue, value);
            }
        }

        /// <summary>
        /// Resets the range, but later AddData calls can still widen it: SetBoundary(0, 100)
        /// followed by a point of 130 makes BoundaryMaxValue 130.
        /// </summary>
        public void SetBoundary(int min, int max, int start = 0)
        {
            BoundaryMinValue = min;
            BoundaryMaxValue = max;
            StartValue = start;
        }

        public int EqualOfHorizental
        {
            get
            {
                return _equalOfHorizental;
            }

            set
            {
                SetProperty(ref _equalOfHorizental, value);
            }
        }

        public int EqualOfVertical
        {
            get
            {
                return _equalOfVertical;
            }

            set
            {
                SetProperty(ref _equalOfVertical, value);
            }
        }

        public void SetScaleValue(int equalHorizental, int equalVertical)
        {
            EqualOfHorizental = equalHorizental;
            EqualOfVertical = equalVertical;
        }


        /// <summary>
        /// Strings in type 'SimpleLineChartData' based legend data.
        /// </summary>
        public virtual void AddData(SimpleLineChartData data)
        {
            CacheHistory.Add(data);

            // Limited the cache history size, avoid out of range exception during convert value.
            if (CacheHistory.Count > 600)
            {
                CacheHistory.RemoveAt(0);
            }

            // Add too many value will appeared "Stack overflow error."
            if (LineChartItems.Count >= EqualOfHorizental)
            {
                // Drops the oldest point before appending, so with the default width of 60 the
                // 61st point evicts the first and the window slides by one; each call removes at
                // most one item.
                LineChartItems.RemoveAt(0);
            }

            LineChartItems.Add(data);

            // Boundaries only widen: with a range of 0..100, a value of 130 raises the maximum to
            // 130, and it stays there after that point leaves the window.
            if (data.IntValue > BoundaryMaxValue)
            {
                BoundaryMaxValue = (int)data.IntValue;
            }

            if (data.IntValue < BoundaryMinValue)
            {
                BoundaryMinValue = (int)data.IntValue;
            }

            // Refreshes the label for the hovered slot, so once the window slides, the same index
            // shows a newer point.
            ShowSelectingData(MouseHoverIndex);
        }

        /// <summary>
        /// Indices at or past the current point count are ignored, leaving MouseHoverIndex and
        /// MenuData unchanged.
        /// </summary>
        public void UserSelectIndex(int index = 0)
        {
            if (LineChartItems == null)
            {
                return;
            }

            if (LineChartItems.Count > index)
            {
                MouseHoverIndex = index;
                ShowSelectingData(index);
            }
        }

        /// <summary>
        /// With width 60 and only 10 points, index 59 is past the end, so ShowSelectingData falls
        /// back to item 9, the newest; once the window is full, slot 59 is the newest point anyway.
        /// MenuData is not refreshed here but on the next AddData.
        /// </summary>
        public void AlwaysShowLastData()
        {
            MouseHoverIndex = EqualOfHorizental - 1;
        }

        // can be used to show power supply, temperature... etc.
        private void ShowSelectingData(int index = 0)
        {
            // An index past the end shows the newest point instead; on an empty list Last() throws
            // InvalidOperationException, which is logged and leaves MenuData empty.
            try
            {
                if (LineChartItems.Count > index)
                {
                    var data = LineChartItems[index];
                    this.MenuData = GetDataString(data);
                }
                else
                {
                    MenuData = "";

                    var data = LineChartItems.Last();
                    if (data != null)
                    {
                        this.MenuData = GetDataString(data);
                    }
                }
            }
            catch (Exception ex)
            {
                // Avoid out of AddData/ShowSelectingData conflict, index of list maybe changed.
                this.LogException(ex, "", MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Index into LineChartItems, not CacheHistory; it may exceed the item count, as
        /// AlwaysShowLastData sets it.
        /// </summary>
        private int _mouseHoverIndex;

        public int MouseHoverIndex
        {
            get
            {
                return _mouseHoverIndex;
            }

            set
            {
                SetProperty(ref _mouseHoverIndex, value);
            }
        }

        /// <summary>
        /// value default(/1), ex. value 1005(MHz) -> 1.005(GHz), 
        ///                              Denominator = 1000
        ///                              Point =3
        ///                              Unit = GHz
        /// </summary>

        public int ValueDenominator
        {
            get
            {
                return _valueDenominator;
            }

            set
            {
                SetProperty(ref _valueDenominator, value);
            }
        }

        //期望 Float 的小數點
        private int _valuePoints;

        /// <summary>
        /// Only 2 and 3 give fixed decimals in GetDataString; any other value, including 0, uses
        /// default double formatting.
        /// </summary>
        public int ValuePoints
        {
            get
            {
                return _valuePoints;
            }

            set
            {
                SetProperty(ref _valuePoints, value);
            }
        }

        public string ValueUnit
        {
            get
            {
                return _valueUnit;
            }

            set
            {
                SetProperty(ref _valueUnit, value);
            }
        }

        /// <summary>
        /// SetDataFormat(1000, 2, "GHz") turns 1234 into "1.23 GHz"; the defaults print the raw
        /// value with unit "NA".
        /// </summary>
        public void SetDataFormat(int denominator = 1, int point = 0, string unit = "NA")
        {
            ValueDenominator = denominator;
            ValuePoints = point;
            ValueUnit = unit;
        }


        // Exceed Format need to call set 'SetDynamicFormat' before 'AddData'.
        private int _exceedValue;

        public int ExceedValue
        {
            get
            {
                return _exceedValue;
            }

            set
            {
                SetProperty(ref _exceedValue, value);
            }
        }

        public int ExceedDenominator
        {
            get
            {
                return _exceedDenominator;
            }

            set
            {
                SetProperty(ref _exceedDenominator, value);
            }
        }

        private int _exceedPoints;

        public int ExceedPoints
        {
            get
            {
                return _exceedPoints;
            }

            set
            {
                SetProperty(ref _exceedPoints, value);
            }
        }

        public string ExceedUnit
        {
            get
            {
                return _exceedUnit;
            }

            set
            {
                SetProperty(ref _exceedUnit, value);
            }
        }

        /// <summary>
        /// Only SetDynamicFormat sets this, and nothing here clears it, so once on, the exceed
        /// format applies to every later label at or above ExceedValue.
        /// </summary>
        public bool DynamicChangeUnit { get; set; }

        /// <summary>
        /// With a MHz normal format, SetDynamicFormat(1000, 1000, 1, "GHz") leaves 950 in the
        /// normal format but shows 1260 as "1.3 GHz".
        /// </summary>
        public void SetDynamicFormat(int valueExceed = 1, int denominatorExceed = 1, int pointExceed = 0, string unitExceed = "NA")
        {
            DynamicChangeUnit = true;

            ExceedValue = valueExceed;
            ExceedPoints = pointExceed;
            ExceedDenominator = denominatorExceed;
            ExceedUnit = unitExceed;
        }

        public string GetDataString(SimpleLineChartData data)
        {
            var result = string.Empty;

            if (data == null)
            {
                this.LogInfo("[OMEN OC] SimpleLineChartViewModel GetDataString data = NULL");
                return result;
            }

            try
            {
                // Denominators below 1 skip the normal format and are logged, leaving result empty
                // unless the exceed format below replaces it.
                if (ValueDenominator >= 1)
                {
                    var dataval = (double)data.IntValue / ValueDenominator;
                    var dataString = string.Empty;

                    switch (ValuePoints)
                    {
                        case 2:
                            dataString = (dataval).ToString("0.00");
                            break;
                        case 3:
                            dataString = (dataval).ToString("0.000");
                            break;
                        default:
                            dataString = (dataval).ToString();
                            break;
                    }

                    result = dataString + " " + ValueUnit;
                }
                else
                {
                    this.LogError("[OMEN OC] SimpleLineChartViewModel GetDataString wrong format");
                }

                // Runs after the normal format and overrides it; Math.Round drops trailing zeros,
                // so with 2 points 1200/1000 prints "1.2", not "1.20".
                if (DynamicChangeUnit && data.IntValue >= ExceedValue)
                {
                    var standard = Math.Round((double)data.IntValue / (double)ExceedDenominator, ExceedPoints);
                    result = string.Format("{0} {1}", standard.ToString(), ExceedUnit);
                }
            }
            catch (Exception ex)
            {
                // Whatever result held when the error occurred is returned; an ExceedPoints
                // outside 0..15 makes Math.Round throw, so the normal-format string is kept.
                ex.LogError("");
            }

            return result;
        }
    }
}

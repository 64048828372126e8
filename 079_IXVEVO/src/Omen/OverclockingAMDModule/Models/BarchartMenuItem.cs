/*
 * Holds the bindable state of a bar chart menu: its bars, the y-axis range, the bar under the
 * pointer, the selected bar, a tooltip item and an untyped data object. Every setter goes through
 * the inherited SetProperty so that views refresh.
 */
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public class BarchartMenuItem : OCAMDMenuItem
    {
        /// <summary>
        /// The minimum starts at the largest double and the maximum (below) at the smallest, so the
        /// range stays inverted until both are assigned.
        /// </summary>
        private double _yAxisMinValue = double.MaxValue;
        /// <summary>
        /// -1 lies outside every index of BarCollection, so it stands for no bar under the pointer.
        /// The selected index below uses the same convention.
        /// </summary>
        private int _userMouseInBarIndex = -1;
        private int _userMouseSelectBarIndex = -1;
        private double _yAxisMaxValue = double.MinValue;
        private ObservableCollection<IMenuItem> _barCollection = new ObservableCollection<IMenuItem>();
        private UIType _type;
        private object _menuBarchartData;
        private IMenuItem _toolTipItem;

        public UIType UIType
        {
            get { return _type; }
            set
            {
                SetProperty(ref _type, value);
            }
        }

        public object MenuBarchartData
        {
            get { return _menuBarchartData; }
            set
            {
                SetProperty(ref _menuBarchartData, value);
            }
        }

        public double YAxisMinValue
        {
            get => _yAxisMinValue;
            set
            {
                SetProperty(ref _yAxisMinValue, value);
            }
        }

        public int UserMouseInBarIndex
        {
            get => _userMouseInBarIndex;
            set
            {
                SetProperty(ref _userMouseInBarIndex, value);
            }
        }

        public int UserMouseSelectBarIndex
        {
            get => _userMouseSelectBarIndex;
            set
            {
                SetProperty(ref _userMouseSelectBarIndex, value);
            }
        }

        public double YAxisMaxValue
        {
            get => _yAxisMaxValue;
            set
            {
                SetProperty(ref _yAxisMaxValue, value);
            }
        }

        /// <summary>
        /// The getter is read-only, so the collection instance never changes. Bars are added or
        /// removed in place, and views learn of this through the collection's own change events.
        /// </summary>
        public ObservableCollection<IMenuItem> BarCollection
        {
            get => _barCollection;
        }

        public IMenuItem ToolTipItem
        {
            get { return _toolTipItem; }
            set
            {
                SetProperty(ref _toolTipItem, value);
            }
        }
    }
}

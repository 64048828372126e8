/*
 * Supplies the data for the benchmark line chart. The data is available only once the Intel SDK
 * client reports it is initialized. In that case the view model exposes the model's LineChartItems
 * collection itself, so items the model adds appear in the chart. It also exposes two fixed text
 * labels, "1500" and "500", styled with "BrenchmarkTextStyle". InitalizeCheck lets callers query
 * SDK readiness again after construction.
 */
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.IntelSDK;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Mvvm;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class AutoOverclockingLineChartViewModel : BindableBase
    {
        private IAutoOverclockingControlModel _intelModel;
        private MenuItem _maxValue;
        private MenuItem _minValue;
        private ObservableCollection<BenchmarkResult> _lineChartItems;
        private Visibility _defautView;
        public AutoOverclockingLineChartViewModel(IAutoOverclockingControlModel intelModel)
        {
            _intelModel = intelModel;
            // If the SDK is not ready, LineChartItems, MaxValue and MinValue stay null and are
            // never filled later by this class.
            if (!OmenHsaClient.IsIntelSDKInitialized())
            {
                return;
            }
            LineChartItems = _intelModel.LineChartItems;
            // The fields are set directly rather than through the properties, which is enough
            // because no binding exists yet during construction.
            _maxValue = new MenuItem
            {
                MenuName = "1500",
                MenuStyle = ResourceDictionaryHelper.ResourceDictionary["BrenchmarkTextStyle"] as Style
            };
            _minValue = new MenuItem
            {
                MenuName = "500",
                MenuStyle = ResourceDictionaryHelper.ResourceDictionary["BrenchmarkTextStyle"] as Style
            };
        }

        /// <summary>
        /// Queries the SDK on each call instead of caching, so it can report true after
        /// construction returned early.
        /// </summary>
        public bool InitalizeCheck()
        {
            return OmenHsaClient.IsIntelSDKInitialized();
        }

        public MenuItem MaxValue
        {
            get {
                return _maxValue;
            }
            set { SetProperty(ref _maxValue, value); }
        }

        public MenuItem MinValue
        {
            get
            {
                return _minValue;
            }
            set { SetProperty(ref _minValue, value); }
        }

        public ObservableCollection<BenchmarkResult> LineChartItems
        {
            get
            {
                return _lineChartItems;
            }
            set { SetProperty(ref _lineChartItems, value); }
        }

        /// <summary>
        /// Never assigned here, so it keeps the default Visibility value, Visible, until another
        /// caller sets it.
        /// </summary>
        public Visibility DefaultView
        {
            get { return _defautView; }
            set { SetProperty(ref _defautView, value); }
        }
    }
}

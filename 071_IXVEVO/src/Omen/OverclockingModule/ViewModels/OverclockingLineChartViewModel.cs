/*
 * Supplies a benchmark line chart with its data points and two fixed axis labels. The constructor
 * loads anything only when the Intel SDK is initialized; otherwise the items and both labels stay
 * null. InitalizeCheck lets callers ask the model about that state again. The points come from the
 * model's collection, and the labels are built once through the model's menu-item and style
 * helpers.
 */
using System.Windows;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.OverclockingModule.Models;
using IXVEVO.Omen.OverclockingModule.Properties;
using Prism.Commands;
using Prism.Mvvm;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.UI.Common;

namespace IXVEVO.Omen.OverclockingModule.ViewModels
{
    public class OverclockingLineChartViewModel : BindableBase, IOverclockingViewModel
    {
        private IOverclockingModel _intelModel;
        private IMenuItem maxValue;
        private IMenuItem minValue;
        private ObservableCollection<BenchmarkResult> lineChartItems;
        public OverclockingLineChartViewModel(IOverclockingModel intelModel)
        {
            _intelModel = intelModel;

            if (!_intelModel.IsIntelSDKInitialized())
            {
                return;
            }

            // These values go to the backing fields rather than the properties, so no change
            // notification is raised. Any binding made after construction still reads them.
            lineChartItems = _intelModel.GetLineChartItems;
            // The label texts "1500" and "500" are fixed strings. Both use the same size-16,
            // centered style with the HighContrast_Text_Grey brush from application resources, and
            // the as cast yields null if that resource is not a SolidColorBrush.
            maxValue = _intelModel.GetFixedMenuItem(true, "1500", _intelModel.GetBaseDescStyle(new Thickness(0),
                                               Application.Current.Resources["HighContrast_Text_Grey"] as SolidColorBrush,
                                               16, TextAlignment.Center, double.NaN, VerticalAlignment.Center, HorizontalAlignment.Center)
                                               , true, true, true);
            minValue = _intelModel.GetFixedMenuItem(true, "500", _intelModel.GetBaseDescStyle(new Thickness(0),
                                               Application.Current.Resources["HighContrast_Text_Grey"] as SolidColorBrush,
                                               16, TextAlignment.Center, double.NaN, VerticalAlignment.Center, HorizontalAlignment.Center)
                                               , true, true, true);
        }

        public bool InitalizeCheck()
        {
            return _intelModel.IsIntelSDKInitialized();
        }

        public IMenuItem MaxValue
        {
            get { return maxValue; }
            set { this.SetProperty(ref maxValue, value, nameof(MaxValue)); }
        }

        public IMenuItem MinValue
        {
            get { return minValue; }
            set { this.SetProperty(ref minValue, value, nameof(MinValue)); }
        }

        public ObservableCollection<BenchmarkResult> LineChartItems
        {
            get { return lineChartItems; }
            set { this.SetProperty(ref lineChartItems, value, nameof(LineChartItems)); }
        }
    }
}

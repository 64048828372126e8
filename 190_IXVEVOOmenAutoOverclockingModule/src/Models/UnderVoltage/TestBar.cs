/*
 * Holds the data for the undervolting test bar chart. Each TestBar carries its name item, popup
 * outline points, bar values and popup rows. Each PopupData row pairs a key and a value item with
 * an EnhanceBarViewModel. That view model is the only class here that raises change notifications,
 * so its width, text, colour and visibility can change after binding.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.AutoOverclockingModule.Models.UnderVoltage
{
    public class TestBar
    {
        /// <summary>
        /// These are plain auto-properties, so replacing one after binding does not notify the
        /// view; change the contents of the collections instead.
        /// </summary>
        public IMenuItem TestName { get; set; }

        public PointCollection PopupPoints { get; set; }

        public ObservableCollection<double> BarCollection { get; set; }

        public ObservableCollection<PopupData> UVPopupData { get; set; }
    }

    public class PopupData
    {
        public IMenuItem PopupKey { get; set; }

        public IMenuItem PopupValue { get; set; }

        /// <summary>
        /// EnhanceValue which will be pop up in the bar chart window
        /// </summary>
        public EnhanceBarViewModel EnhanceBar { get; set; }
    }

    public class EnhanceBarViewModel : BindableBase
    {
        private double _eanhanceWidth;
        /// <summary>
        /// SetProperty raises PropertyChanged only when the new value differs from the stored one.
        /// </summary>
        public double EanhanceWidth
        {
            get { return _eanhanceWidth; }
            set { SetProperty(ref _eanhanceWidth, value); }
        }

        private string _enhanceValue;
        public string EnhanceValue
        {
            get { return _enhanceValue; }
            set { SetProperty(ref _enhanceValue, value); }
        }

        private Brush _enhanceColor;
        public Brush EnhanceColor
        {
            get { return _enhanceColor; }
            set { SetProperty(ref _enhanceColor, value); }
        }

        private bool _visible;
        public bool Visible
        {
            get { return _visible; }
            set { SetProperty(ref _visible, value); }
        }
    }
}

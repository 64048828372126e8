/*
 * Plain data holder for one CPU core slider: text items for the title, current value, minimum and
 * maximum with their units, the numeric range, tick step, default and previous values, and a
 * command for value changes. Nothing here keeps Min below Max or the value inside the range.
 */
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using System.Windows;
 using Prism.Commands;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class CPUCoreSlider
    {
        public CONTROL_ID ControlID { get; set; }
        public IMenuItem ControlTitle { get; set; }
        public IMenuItem ControlValue { get; set; }
        public IMenuItem ControlValueUnit { get; set; }
        public IMenuItem TextControlSliderMin { get; set; }
        public IMenuItem TextControlSliderMinUnit { get; set; }
        public IMenuItem TextControlSliderMax { get; set; }
        public IMenuItem TextControlSliderMaxUnit { get; set; }
        public double ControlSliderMax { get; set; }
        public double ControlSliderMin { get; set; }
        public double ControlSliderTick { get; set; }
        public double ControlDefaultValue { get; set; }
        public double ControlPreviousValue { get; set; }
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> ControlSliderValueChanged { get; set; }
    }
}

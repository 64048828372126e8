/*
 * Holds one CPU core slider's menu text items, numeric range, step and value-changed command as
 * settable properties with no logic of their own.
 */
using System.Windows;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.AMDCurveOptimizerModule.Models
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
        /// <summary>
        /// Nothing here ties these three values together, so whoever fills them must keep the
        /// minimum at or below the maximum.
        /// </summary>
        public double ControlSliderMax { get; set; }
        public double ControlSliderMin { get; set; }
        public double ControlSliderTick { get; set; }
        /// <summary>
        /// Receives the slider's old and new values in the WPF event args; it stays null until
        /// assigned.
        /// </summary>
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> ControlSliderValueChanged { get; set; }
    }
}

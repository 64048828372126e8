/*
 * Contracts for a keyboard color picker that combines a basic palette of color buttons with hue
 * and brightness sliders. Each slider has a value, a thumb brush, a track image, a focusable flag
 * and a command that receives the WPF value-changed arguments. Border sizes and a basic-section
 * visibility shape the layout, and the V2 contract adds a height for the basic section.
 */
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Utilities;
using Prism.Events;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Prism.Commands;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public delegate void KBColorPickerEventHandler(Object o);
    public interface IKBBasicAdvColorPickerControlViewModel
    {
        string ColorPickerBasicColorLabel { get; set; }
        ObservableCollection<IMenuItem> ColorButtonCollection { get; set; }

        double BorderHeight { get; set; }
        double BorderWidth { get; set; }

        string LabelHue { get; set; }
        string LabelBright { get; set; }

        Visibility VisibilityBasic { get; set; }

        SolidColorBrush HueThumbColor { get; set; }

        string HueSliderImage { get; set; }
        SolidColorBrush BrightThumbColor { get; set; }

        string BrightSliderImage { get; set; }

        /// <summary>
        /// The parameter's OldValue and NewValue give both ends of a slider move, for example 0.2
        /// to 0.5.
        /// </summary>
        DelegateCommand<RoutedPropertyChangedEventArgs<double>> HueValueChanged { get; set; }

        DelegateCommand<RoutedPropertyChangedEventArgs<double>> BrightValueChanged { get; set; }

        double BrightValue { get; set; }

        double HueValue { get; set; }

        bool HueFocusable { get; set; }

        bool BrightFocusable { get; set; }
    }

    /// <summary>
    /// V2 extends the base contract, so a V2 view model can be used wherever the base one is
    /// expected.
    /// </summary>
    public interface IKBBasicAdvColorPickerControlViewModelV2 : IKBBasicAdvColorPickerControlViewModel
    {
        double BasicBorderHeight { get; set; }
    }
}

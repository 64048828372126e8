/*
 * Holds a horizontal slider whose SliderMode dependency property is bound to the SliderMode path
 * of its own DataContext. Each change of that property is pushed into
 * OverclockingHorizSliderViewModel.SliderMode.
 */
using IXVEVO.Omen.OverclockingModule.Models;
using IXVEVO.Omen.OverclockingModule.ViewModels;
using Prism.Events;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.OverclockingModule.Views
{
    /// <summary>
    /// OverclockingHorizSlider.xaml 的交互逻辑
    /// </summary>
    public partial class OverclockingHorizSlider : UserControl
    {
        #region 变量
        private const string SLIDERMODE = "SliderMode";
        private const string DefaultVoltageFormat = "0.000";

        #endregion
        #region 属性

        /// <summary>
        /// The setter does nothing, so assigning through this wrapper has no effect. Values arrive
        /// only through the binding or SetValue.
        /// </summary>
        public SliderEnum SliderMode
        {
            get { return (SliderEnum)this.GetValue(SliderModeProperty); }
             set { }
        }
        public static readonly DependencyProperty SliderModeProperty =
           DependencyProperty.Register("SliderMode", typeof(SliderEnum), typeof(OverclockingHorizSlider),
               new PropertyMetadata(new PropertyChangedCallback(OnSliderModeChanged)));
        #endregion

        #region 方法

        /// <summary>
        /// Runs on every change of SliderModeProperty, including the first value the binding
        /// delivers. The cast expects the DataContext to be an OverclockingHorizSliderViewModel.
        /// </summary>
        private static void OnSliderModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (((OverclockingHorizSlider)d).DataContext as OverclockingHorizSliderViewModel).SliderMode =
                 (SliderEnum)e.NewValue;
        }

        public OverclockingHorizSlider()
        {
            InitializeComponent();
            // Binds by path string: SLIDERMODE names the property read from whatever DataContext
            // the control has.
            this.SetBinding(OverclockingHorizSlider.SliderModeProperty, SLIDERMODE);
        } 
        #endregion
    }
}

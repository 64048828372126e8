/*
 * Loads its view from a pack URI and positions two markers on a horizontal FPS slider. The
 * possible-FPS arrow always sits at 89% of the slider width, and the your-FPS arrow is placed in
 * proportion to YourFps against that target. FPSChanged redoes every offset, the fill width and
 * the fill colour whenever either FPS value changes or the arrow or label resizes, because all
 * offsets depend on ActualWidth. Keeping the pointer on the info icon for one second raises
 * InfoIconHovered once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using IXVEVO.Omen.Xaml.Extensions;
using IXVEVO.Omen.Xaml.Icons;
using IXVEVO.Omen.Xaml.Markup;
using IXVEVO.Omen.Xaml.Themes.ResourceKeys;

using Math = System.Math;

namespace IXVEVO.Omen.Xaml.Controls.Infographic
{
    public partial class InfographicControl : UserControl
    {
        /// <summary>
        /// Both FPS properties share the FPSChanged callback, and the default of 0 leads to the
        /// midpoint layout.
        /// </summary>
        public static readonly DependencyProperty PossibleFpsProperty = DependencyProperty.Register("PossibleFps", typeof(int), typeof(InfographicControl), new PropertyMetadata(0, FPSChanged));
        public static readonly DependencyProperty YourFpsProperty = DependencyProperty.Register("YourFps", typeof(int), typeof(InfographicControl), new PropertyMetadata(0, FPSChanged));
        
        /// <summary>
        /// Setting YourFps equal to PossibleFps puts both arrows at this fraction of the slider
        /// width.
        /// </summary>
        private const double TARGET_FPS_PERCENTAGE = 0.89;
        private const string BASE_URI = "pack://application:,,,/IXVEVO.Omen.Xaml;component/Controls/Infographic/InfographicControl.xaml";
        
        public InfographicControl()
        {
            this.LoadViewFromUri(BASE_URI);
            // The arrow and label widths are part of the offset math, so a size change recomputes
            // the layout.
            YourFpsArrow.SizeChanged += FpsElementSizeChanged;
            YourFpsText.SizeChanged += FpsElementSizeChanged;
            // The one-second interval sets how long the icon must stay hovered before the event
            // fires.
            HoverTimer = new DispatcherTimer { Interval = System.TimeSpan.FromSeconds(1) };
            HoverTimer.Tick += HoverTimer_Tick;
        }

        public event System.EventHandler InfoIconHovered;

        public int PossibleFps
        {
            get => (int)GetValue(PossibleFpsProperty);
            set => SetValue(PossibleFpsProperty, value);
        }

        public int YourFps
        {
            get => (int)GetValue(YourFpsProperty);
            set => SetValue(YourFpsProperty, value);
        }

        private DispatcherTimer HoverTimer { get; }
        
        private static void FPSChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InfographicControl control = (InfographicControl)d;

            // For example, YourFps 60 and PossibleFps 120 give 60 × 0.89 / 120 = 0.445. If either
            // value is 0, the arrow goes to 0.5. The value is not clamped, so YourFps above
            // PossibleFps can give a fraction above 1.
            double spectrumPercentage = (control.PossibleFps != 0 && control.YourFps != 0) ? ((double)control.YourFps * TARGET_FPS_PERCENTAGE / (double)control.PossibleFps) : 0.5;
            // On a 400-wide slider with a fraction of 0.445, this gives 178.
            double yourFpsArrowOffsetLeft = (spectrumPercentage * control.FpsSlider.ActualWidth);
            // On a 400-wide slider with a 20-wide arrow, this gives 356 − 10 = 346, which centres
            // the arrow on the target.
            double possibleFpsArrowOffsetLeft = (TARGET_FPS_PERCENTAGE * control.FpsSlider.ActualWidth) - (control.PossibleFpsArrow.ActualWidth / 2);
            // The arrow is centred on its point, then clamped to the range 0 to (slider width −
            // arrow width). For example, 178 − 10 = 168. If the slider is narrower than the arrow,
            // the result is 0.
            double yourFpsTextOffsetLeft = Math.Max(0, Math.Min(yourFpsArrowOffsetLeft - (control.YourFpsArrow.ActualWidth / 2), (control.FpsSlider.ActualWidth - control.YourFpsArrow.ActualWidth)));
            // The label's left edge starts at the arrow point and is kept within the control's
            // width minus one, so it does not run past the right side.
            double yourFpsLabelOffsetLeft = Math.Max(0, Math.Min(yourFpsArrowOffsetLeft, (control.ActualWidth - control.YourFpsText.ActualWidth - 1)));

            SetLeftMargin(control.PossibleFpsArrow, possibleFpsArrowOffsetLeft);
            SetLeftMargin(control.YourFpsArrow, yourFpsTextOffsetLeft);
            SetLeftMargin(control.YourFpsText, yourFpsLabelOffsetLeft);
            // The fill uses the raw, unclamped offset. SetCurrentValue changes the width without
            // replacing any binding on it.
            control.FpsSliderFill.SetCurrentValue(FrameworkElement.WidthProperty, yourFpsArrowOffsetLeft);
            SetFillBinding(control);
        }

        private static void SetLeftMargin(FrameworkElement control, double leftMargin) => control.SetCurrentValue(FrameworkElement.MarginProperty,
            new Thickness(leftMargin, control.Margin.Top, control.Margin.Right, control.Margin.Bottom));

        private static void SetFillBinding(InfographicControl control)
        {
            Binding resourceKeyBinding;
            // When either value is 0, the default zone colour is used, which matches the midpoint
            // placement in FPSChanged.
            if (control.YourFps == 0 || control.PossibleFps == 0)
            {
                resourceKeyBinding = GetDynamicThemeResourceBinding(ThemeResourceKey.InfographicControlDefaultZoneColorKey);
                BindingOperations.SetBinding(control.FpsSliderFill, BackgroundProperty, resourceKeyBinding);
                return;
            }

            // This ratio leaves out the 0.89 factor. For example, 60/120 × 100 = 50 gives yellow.
            // A ratio of 75 or more gives green, above 25 gives yellow, and 25 or less gives red.
            var fpsRatio = (double) control.YourFps / control.PossibleFps * 100;
            if (fpsRatio >= 75)
            {
                resourceKeyBinding = GetDynamicThemeResourceBinding(ThemeResourceKey.InfographicControlGreenZoneColorKey);
            }
            else if (fpsRatio > 25)
            {
                resourceKeyBinding = GetDynamicThemeResourceBinding(ThemeResourceKey.InfographicControlYellowZoneColorKey);
            }
            else
            {
                resourceKeyBinding = GetDynamicThemeResourceBinding(ThemeResourceKey.InfographicControlRedZoneColorKey);
            }
            
            BindingOperations.SetBinding(control.FpsSliderFill, BackgroundProperty, resourceKeyBinding);
        }

        private static Binding GetDynamicThemeResourceBinding(string resourceKey)
        {
            var dynamicResource = DynamicThemeResourceHelper.CreateDynamicThemeResource(resourceKey);
            return DynamicThemeResourceHelper.CreateDynamicThemeResourceBinding(dynamicResource);
        }

        /// <summary>
        /// The callback only reads the control, so default event args are enough here.
        /// </summary>
        private void FpsElementSizeChanged(object sender, SizeChangedEventArgs e) => FPSChanged(this, default);

        private void HoverTimer_Tick(object sender, System.EventArgs e)
        {
            // Stopping the timer first makes the event fire once per hover and not every second.
            HoverTimer.Stop();
            InfoIconHovered?.Invoke(this, System.EventArgs.Empty);
        }

        private void Icon_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            HoverTimer.Start();
        }

        private void Icon_MouseExit(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving the icon before the second passes cancels the pending event.
            HoverTimer.Stop();
        }
    }
}

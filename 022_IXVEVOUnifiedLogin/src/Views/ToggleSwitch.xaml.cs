/*
 * Implements a two-state switch whose On dependency property drives on and off storyboards and
 * raises StateChanged with the new value. Clicks and Enter or Space flip On, which goes through
 * the same property callback as a binding would. On load, the storyboard for the current state
 * jumps to its end so the switch appears settled, and animation-complete handlers are attached
 * only while the control is loaded. Label text, visibility and margins are pushed into the named
 * OnText and OffText elements from property callbacks.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using IXVEVO.UnifiedLogin.Models;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for ToggleSwitch.xaml
    /// </summary>
    public partial class ToggleSwitch
    {
        /// <summary>
        /// Defaults to true. OnSetOn runs only when the value actually changes, so the default
        /// state does not animate; OnLoaded snaps to it instead.
        /// </summary>
        public static readonly DependencyProperty OnProperty = DependencyProperty.Register("On", typeof(bool), typeof(ToggleSwitch), new PropertyMetadata(true, OnSetOn));
        public static readonly DependencyProperty BaseCornerRadiusProperty = DependencyProperty.Register("BaseCornerRadius", typeof(double), typeof(ToggleSwitch), new PropertyMetadata(4d));
        public static readonly DependencyProperty RectangleBorderThicknessProperty = DependencyProperty.Register("RectangleBorderThickness", typeof(double), typeof(ToggleSwitch), new PropertyMetadata(1d));
        public static readonly DependencyProperty BaseWidthProperty = DependencyProperty.Register("BaseWidth", typeof(double), typeof(ToggleSwitch), new PropertyMetadata(30d));
        public static readonly DependencyProperty BaseHeightProperty = DependencyProperty.Register("BaseHeight", typeof(double), typeof(ToggleSwitch), new PropertyMetadata(6d));
        public static readonly DependencyProperty EllipseStrokeThicknessProperty = DependencyProperty.Register("EllipseStrokeThickness", typeof(double), typeof(ToggleSwitch), new PropertyMetadata(1d));
        public static readonly DependencyProperty EllipseSizeProperty = DependencyProperty.Register("EllipseSize", typeof(double), typeof(ToggleSwitch), new PropertyMetadata(16d));
        public static readonly DependencyProperty IsToggleTextHiddenProperty = DependencyProperty.Register("IsToggleTextHidden", typeof(bool), typeof(ToggleSwitch), new PropertyMetadata(false, IsToggleTextHiddenValueChanged));
        public static readonly DependencyProperty OnStringProperty = DependencyProperty.Register("OnString", typeof(string), typeof(ToggleSwitch), new PropertyMetadata(string.Empty, OnStringValueChanged));
        public static readonly DependencyProperty OffStringProperty = DependencyProperty.Register("OffString", typeof(string), typeof(ToggleSwitch), new PropertyMetadata(string.Empty, OffStringValueChanged));
        /// <summary>
        /// Margins are strings of one, two or four comma-separated numbers parsed by
        /// SetControlMargin. The empty default never reaches the parser, because the callback fires
        /// only on a change.
        /// </summary>
        public static readonly DependencyProperty OffTextMarginProperty = DependencyProperty.Register("OffTextMargin", typeof(string), typeof(ToggleSwitch), new PropertyMetadata(string.Empty, OffTextMarginValueChanged));
        public static readonly DependencyProperty OnTextMarginProperty = DependencyProperty.Register("OnTextMargin", typeof(string), typeof(ToggleSwitch), new PropertyMetadata(string.Empty, OnTextMarginValueChanged));

        readonly Storyboard _onAnimation;
        readonly Storyboard _offAnimation;
        /// <summary>
        /// True from the moment SetOnState starts a storyboard until Completed fires; mouse toggles
        /// are ignored during that time.
        /// </summary>
        bool _animationStarted;
        public event EventHandler<ToggleSwitchStateArgs> StateChanged;

        public ToggleSwitch()
        {
            InitializeComponent();

            // Both storyboards must exist as resources reachable from this control, or
            // FindResource throws.
            _offAnimation = (Storyboard)FindResource("OffAnimationStoryboard");
            _onAnimation = (Storyboard)FindResource("OnAnimationStoryboard");
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            IsEnabledChanged += OnIsEnabledChanged;
            // Begin followed by SkipToFill shows the end state at once instead of playing the
            // transition.
            if (On)
            {
                _onAnimation.Begin();
                _onAnimation.SkipToFill();
            }
            else
            {
                _offAnimation.Begin();
                _offAnimation.SkipToFill();
            }
            // Reset after the snap so the load-time jump does not block the first click.
            _animationStarted = false;
            _offAnimation.Completed += OnAnimationCompleted;
            _onAnimation.Completed += OnAnimationCompleted;
        }

        /// <summary>
        /// Detaches the handlers that OnLoaded attached, so repeated load and unload cycles do not
        /// stack them.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            IsEnabledChanged -= OnIsEnabledChanged;
            _offAnimation.Completed -= OnAnimationCompleted;
            _onAnimation.Completed -= OnAnimationCompleted;
        }

        private void OnAnimationCompleted(object sender, EventArgs e)
        {
            _animationStarted = false;
        }

        public bool On
        {
            get => (bool)GetValue(OnProperty);
            set => SetValue(OnProperty, value);
        }

        private static void OnSetOn(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ToggleSwitch toggleControl && e.NewValue is bool on)
                SetOnState(toggleControl, on);
        }

        /// <summary>
        /// Begin with isControllable true starts the chosen storyboard on this control.
        /// StateChanged reports control.On, which already holds the new value when the property
        /// callback runs.
        /// </summary>
        private static void SetOnState(ToggleSwitch control, bool isOn)
        {
            if (isOn)
            {
                control._animationStarted = true;

                control._onAnimation.Begin(control, true);
            }
            else
            {
                control._animationStarted = true;

                control._offAnimation.Begin(control, true);
            }

            control.StateChanged?.Invoke(control, new ToggleSwitchStateArgs(control.On));
        }

        public double BaseCornerRadius
        {
            get => (double)GetValue(BaseCornerRadiusProperty);
            set => SetValue(BaseCornerRadiusProperty, value);
        }

        public double RectangleBorderThickness
        {
            get => (double)GetValue(RectangleBorderThicknessProperty);
            set => SetValue(RectangleBorderThicknessProperty, value);
        }

        public double BaseWidth
        {
            get => (double)GetValue(BaseWidthProperty);
            set => SetValue(BaseWidthProperty, value);
        }

        public double BaseHeight
        {
            get => (double)GetValue(BaseHeightProperty);
            set => SetValue(BaseHeightProperty, value);
        }

        public double EllipseStrokeThickness
        {
            get => (double)GetValue(EllipseStrokeThicknessProperty);
            set => SetValue(EllipseStrokeThicknessProperty, value);
        }

        public double EllipseSize
        {
            get => (double)GetValue(EllipseSizeProperty);
            set => SetValue(EllipseSizeProperty, value);
        }

        /// <summary>
        /// Exposed as a string over a bool property. bool.Parse accepts "true" or "False" in any
        /// letter case, and any other text throws FormatException; the getter returns "True" or
        /// "False".
        /// </summary>
        public string IsToggleTextHidden
        {
            get => ((bool)GetValue(IsToggleTextHiddenProperty)).ToString();
            set => SetValue(IsToggleTextHiddenProperty, bool.Parse(value));
        }

        private static void IsToggleTextHiddenValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ToggleSwitch toggleControl && e.NewValue is bool hidden)
            {
                // Both labels are hidden together; Collapsed also frees their layout space.
                toggleControl.OnText.Visibility = hidden ? Visibility.Collapsed : Visibility.Visible;
                toggleControl.OffText.Visibility = hidden ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public string OnString
        {
            get => (string)GetValue(OnStringProperty);
            set => SetValue(OnStringProperty, value);
        }

        private static void OnStringValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null value shows as empty text.
            if (d is ToggleSwitch toggleControl)
                toggleControl.OnText.Text = Convert.ToString(e.NewValue);
        }

        public string OffString
        {
            get => (string)GetValue(OffStringProperty);
            set => SetValue(OffStringProperty, value);
        }

        private static void OffStringValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ToggleSwitch toggleControl)
                toggleControl.OffText.Text = Convert.ToString(e.NewValue);
        }

        public string OffTextMargin
        {
            get => (string)GetValue(OffTextMarginProperty);
            set => SetValue(OffTextMarginProperty, value);
        }

        private static void OffTextMarginValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ToggleSwitch toggleControl)
                SetControlMargin(toggleControl.OffText, e.NewValue.ToString());
        }

        public string OnTextMargin
        {
            get => (string)GetValue(OnTextMarginProperty);
            set => SetValue(OnTextMarginProperty, value);
        }

        private static void OnTextMarginValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ToggleSwitch toggleControl)
                SetControlMargin(toggleControl.OnText, e.NewValue.ToString());
        }

        /// <summary>
        /// One value sets all four sides: "5" gives 5,5,5,5. Two values are vertical then
        /// horizontal: "2,8" gives left 8, top 2, right 8, bottom 2. Four values go left, top,
        /// right, bottom. Three parts or more than four throw InvalidOperationException. An empty
        /// string splits into one empty part, which double.Parse rejects. Numbers are parsed with
        /// the current culture.
        /// </summary>
        private static void SetControlMargin(FrameworkElement control, string value)
        {
            var splittedValue = value.Split(',');

            if (splittedValue.Length == 3 || splittedValue.Length > 4 || splittedValue.Length == 0)
                throw new InvalidOperationException("Margin only accepts 1 and 3 commas.");

            switch (splittedValue.Length)
            {
                case 1:
                    control.Margin = new Thickness(double.Parse(splittedValue.First()));
                    break;
                case 2:
                    control.Margin = new Thickness(
                        double.Parse(splittedValue[1]),
                        double.Parse(splittedValue[0]),
                        double.Parse(splittedValue[1]),
                        double.Parse(splittedValue[0]));
                    break;
                case 4:
                    control.Margin = new Thickness(
                        double.Parse(splittedValue[0]),
                        double.Parse(splittedValue[1]),
                        double.Parse(splittedValue[2]),
                        double.Parse(splittedValue[3]));
                    break;
            }
        }

        /// <summary>
        /// Any IsEnabled change replays the storyboard for the unchanged On value and raises
        /// StateChanged again, so listeners can receive the same state twice.
        /// </summary>
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is ToggleSwitch toggleControl && e.NewValue is bool)
            {
                SetOnState(toggleControl, toggleControl.On);
            }
        }

        private void OnLeftMouseButtonDownOnGrid(object sender, MouseButtonEventArgs e)
        {
            // Clicks during a running transition are dropped, so a fast second click cannot
            // reverse the switch mid-animation.
            if (IsEnabled && !_animationStarted)
                On = !On;
        }

        private void OnKeyboardDown(object sender, KeyEventArgs e)
        {
            // Enter and Space toggle even while an animation runs, because this path does not
            // check _animationStarted. The return skips the Tab check.
            if ((IsEnabled) && ((e.Key == Key.Return) || (e.Key == Key.Space)))
            {
                On = !On;
                return;
            }

            // Tab moves focus even when the control is disabled; either Shift key reverses the
            // direction.
            if (e.Key == Key.Tab)
            {
                MoveFocus(new TraversalRequest(Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift) ? FocusNavigationDirection.Previous : FocusNavigationDirection.Next));
            }
        }
    }
}

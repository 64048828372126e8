/*
 * Implements a two-label slide switch whose thumb position, label colours and background follow
 * the On dependency property. A mouse click on the grid, or Enter or Space, flips On. The property
 * callback then moves the thumb, either by starting the on or off storyboard or by setting SlideX
 * directly, recolours the labels and raises StateChanged. EnableToggleButton chooses between the
 * enabled look, with a hand cursor and hover highlights, and a greyed look in OffBrush. Label
 * texts and margins come from string properties copied into the OnText and OffText elements, and
 * accessibility preference changes redraw the current state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for IsenToggleButton.xaml
    /// </summary>
    public partial class IsenToggleButton
    {
        /// <summary>
        /// Both storyboards are fetched once in the constructor and started against this control,
        /// so they resolve their targets in its name scope.
        /// </summary>
        private readonly Storyboard _onAnimation;
        private readonly Storyboard _offAnimation;
        /// <summary>
        /// This flag is static, so one value covers every instance. It starts false, so state
        /// changes snap the thumb into place. After the first mouse click on any toggle it stays
        /// true, and every instance then animates, including changes made from code or by keyboard.
        /// </summary>
        private static bool _useAnimation=false;

        /// <summary>
        /// Default false. OnSetOn runs only when the value actually changes, so setting the same
        /// value again neither moves the thumb nor raises StateChanged.
        /// </summary>
        public static readonly DependencyProperty _onProperty =
            DependencyProperty.Register("On", typeof(bool), typeof(IsenToggleButton), new PropertyMetadata(false, OnSetOn));

        /// <summary>
        /// Default true. Turning it off greys the control; turning it on redraws the current state
        /// and raises StateChanged.
        /// </summary>
        public static readonly DependencyProperty _onEnableToggleProperty =
            DependencyProperty.Register("EnableToggleButton", typeof(bool), typeof(IsenToggleButton), new PropertyMetadata(true, OnEnableToggleSet));

        /// <summary>
        /// This and the next four brush properties all default to the same application resource,
        /// read once when the type is initialized, so Application.Current must already exist by
        /// then.
        /// </summary>
        public static readonly DependencyProperty _onBrushProperty =
            DependencyProperty.Register("OnBrush", typeof(Brush), typeof(IsenToggleButton), new UIPropertyMetadata((SolidColorBrush)Application.Current.Resources["PowerLightGreenFillBrush"]));

        public static readonly DependencyProperty _offBrushProperty =
            DependencyProperty.Register("OffBrush", typeof(Brush), typeof(IsenToggleButton), new UIPropertyMetadata((SolidColorBrush)Application.Current.Resources["PowerLightGreenFillBrush"]));

        public static readonly DependencyProperty _baseBrushProperty =
            DependencyProperty.Register("BaseBrush", typeof(Brush), typeof(IsenToggleButton), new UIPropertyMetadata((SolidColorBrush)Application.Current.Resources["PowerLightGreenFillBrush"]));

        public static readonly DependencyProperty _buttonBackgroundBrushProperty =
            DependencyProperty.Register("ButtonBackgroundBrush", typeof(Brush), typeof(IsenToggleButton), new UIPropertyMetadata((SolidColorBrush)Application.Current.Resources["PowerLightGreenFillBrush"]));

        public static readonly DependencyProperty _buttonBorderBrushProperty =
            DependencyProperty.Register("ButtonBorderBrush", typeof(Brush), typeof(IsenToggleButton), new UIPropertyMetadata((SolidColorBrush)Application.Current.Resources["PowerLightGreenFillBrush"]));

        public static readonly DependencyProperty _baseCornerRadiusProperty =
            DependencyProperty.Register("BaseCornerRadius", typeof(double), typeof(IsenToggleButton), new PropertyMetadata(4.0));

        public static readonly DependencyProperty _baseWidthProperty =
            DependencyProperty.Register("BaseWidth", typeof(double), typeof(IsenToggleButton), new PropertyMetadata(30.0));

        public static readonly DependencyProperty _baseHeightProperty =
            DependencyProperty.Register("BaseHeight", typeof(double), typeof(IsenToggleButton), new PropertyMetadata(10.0));

        public static readonly DependencyProperty _spacingProperty =
            DependencyProperty.Register("Spacing", typeof(double), typeof(IsenToggleButton), new PropertyMetadata(30.0));

        public static readonly DependencyProperty _ellipseWidthProperty =
            DependencyProperty.Register("EllipseWidth", typeof(double), typeof(IsenToggleButton), new PropertyMetadata(30.0));

        public static readonly DependencyProperty _ellipseHeightProperty =
            DependencyProperty.Register("EllipseHeight", typeof(double), typeof(IsenToggleButton), new PropertyMetadata(10.0));

        /// <summary>
        /// Because callbacks fire only on change, the default empty string is never pushed to the
        /// labels, so OnText and OffText keep their XAML text until a different value is set.
        /// </summary>
        public static readonly DependencyProperty _onStringProperty =
            DependencyProperty.Register("OnString", typeof(string), typeof(IsenToggleButton), new PropertyMetadata(string.Empty, OnStringValueChanged));

        public static readonly DependencyProperty _offStringProperty =
            DependencyProperty.Register("OffString", typeof(string), typeof(IsenToggleButton), new PropertyMetadata(string.Empty, OffStringValueChanged));

        /// <summary>
        /// Margins are strings of four comma-separated numbers in left, top, right, bottom order,
        /// parsed by SetControlMargin each time the value changes.
        /// </summary>
        public static readonly DependencyProperty _offTextMarginProperty =
            DependencyProperty.Register("OffTextMargin", typeof(string), typeof(IsenToggleButton), new PropertyMetadata(string.Empty, OffTextMarginValueChanged));

        public static readonly DependencyProperty _onTextMarginProperty =
            DependencyProperty.Register("OnTextMargin", typeof(string), typeof(IsenToggleButton), new PropertyMetadata(string.Empty, OnTextMarginValueChanged));

        /// <summary>
        /// A null new value is shown as an empty label.
        /// </summary>
        private static void OnStringValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as IsenToggleButton).OnText.Text = Convert.ToString(e.NewValue);
        }

        public string OnString
        {
            get => (string)GetValue(_onStringProperty);
            set => SetValue(_onStringProperty, value);
        }

        public string OffString
        {
            get => (string)GetValue(_offStringProperty);
            set => SetValue(_offStringProperty, value);
        }

        private static void OffStringValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as IsenToggleButton).OffText.Text = Convert.ToString(e.NewValue);
        }

        public string OffTextMargin
        {
            get => (string)GetValue(_offTextMarginProperty);
            set => SetValue(_offTextMarginProperty, value);
        }

        private static void OffTextMarginValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null value throws at ToString. An empty string splits into one part, which
            // SetControlMargin rejects.
            SetControlMargin((d as IsenToggleButton).OffText, e.NewValue.ToString());
        }

        public string OnTextMargin
        {
            get => (string)GetValue(_onTextMarginProperty);
            set => SetValue(_onTextMarginProperty, value);
        }

        private static void OnTextMarginValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SetControlMargin((d as IsenToggleButton).OnText, e.NewValue.ToString());
        }

        /// <summary>
        /// The handler is added on Loaded, removed first so that one instance never subscribes
        /// twice, and removed on Unloaded, since SystemEvents is static and keeps a reference to
        /// each subscribed control.
        /// </summary>
        public IsenToggleButton()
        {
            InitializeComponent();

            // FindResource throws if either key is missing from the control's resources, so both
            // storyboards must be declared in the XAML.
            _offAnimation = (Storyboard)FindResource("OffStoryboard");
            _onAnimation = (Storyboard)FindResource("OnStoryboard");

            Loaded += (s, e) =>
            {
                Microsoft.Win32.SystemEvents.UserPreferenceChanged -= new Microsoft.Win32.UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
                Microsoft.Win32.SystemEvents.UserPreferenceChanged += new Microsoft.Win32.UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
            };
            Unloaded += (s, e) => Microsoft.Win32.SystemEvents.UserPreferenceChanged -= new Microsoft.Win32.UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);

        }

        public event EventHandler StateChanged;

        /// <summary>
        /// Declared bool? but backed by a bool property, so the getter never returns null and !On
        /// always flips between true and false.
        /// </summary>
        public bool? On
        {
            get => (bool)GetValue(_onProperty);
            set => SetValue(_onProperty, value);
        }

        public bool? EnableToggleButton
        {
            get => (bool)GetValue(_onEnableToggleProperty);
            set => SetValue(_onEnableToggleProperty, value);
        }

        public Brush OnBrush
        {
            get => (Brush)GetValue(_onBrushProperty);
            set => SetValue(_onBrushProperty, value);
        }

        public Brush OffBrush
        {
            get => (Brush)GetValue(_offBrushProperty);
            set => SetValue(_offBrushProperty, value);
        }

        public Brush BaseBrush
        {
            get => (Brush)GetValue(_baseBrushProperty);
            set => SetValue(_baseBrushProperty, value);
        }

        public Brush ButtonBackgroundBrush
        {
            get => (Brush)GetValue(_buttonBackgroundBrushProperty);
            set => SetValue(_buttonBackgroundBrushProperty, value);
        }

        public Brush ButtonBorderBrush
        {
            get => (Brush)GetValue(_buttonBorderBrushProperty);
            set => SetValue(_buttonBorderBrushProperty, value);
        }

        public double BaseCornerRadius
        {
            get => (double)GetValue(_baseCornerRadiusProperty);
            set => SetValue(_baseCornerRadiusProperty, value);
        }

        public double BaseWidth
        {
            get => (double)GetValue(_baseWidthProperty);
            set => SetValue(_baseWidthProperty, value);
        }

        public double BaseHeight
        {
            get => (double)GetValue(_baseHeightProperty);
            set => SetValue(_baseHeightProperty, value);
        }

        public double Spacing
        {
            get => (double)GetValue(_spacingProperty);
            set => SetValue(_spacingProperty, value);
        }

        public double EllipseWidth
        {
            get => (double)GetValue(_ellipseWidthProperty);
            set => SetValue(_ellipseWidthProperty, value);
        }

        public double EllipseHeight
        {
            get => (double)GetValue(_ellipseHeightProperty);
            set => SetValue(_ellipseHeightProperty, value);
        }

        private static void OnSetOn(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The new value is always a boxed bool from the bool-typed property, so Value does not
            // throw here.
            SetOnState(d as IsenToggleButton, (e.NewValue as bool?).Value);
        }

        /// <summary>
        /// Used by the On callback and by OnEnableToggleSet. Off makes OffText OnBrush and OnText
        /// OffBrush; on swaps them, so the label for the current state is the highlighted one. The
        /// background takes OnBrush in both cases.
        /// </summary>
        private static void SetOnState(IsenToggleButton control, bool isOn)
        {
            if (!isOn)
            {
                if (_useAnimation)
                {
                    control._offAnimation.Begin(control);
                }
                else
                {
                    control.SlideX.X = 0;
                }
                control.OffText.Foreground = control.OnBrush;
                control.OnText.Foreground = control.OffBrush;
                control.ButtonBackgroundBrush = control.OnBrush;
            }
            else
            {
                if (_useAnimation)
                {
                    control._onAnimation.Begin(control);
                }else
                {
                    // Before layout SlideBase.ActualWidth is 0, so a state set that early leaves
                    // the thumb at the left until a later call such as UpdateButtonState
                    // repositions it.
                    control.SlideX.X = control.SlideBase.ActualWidth;
                }
                control.OffText.Foreground = control.OffBrush;
                control.OnText.Foreground = control.OnBrush;
                control.ButtonBackgroundBrush = control.OnBrush;
            }

            // The args carry the value On already holds, since the callback runs after the
            // property has changed.
            if (control.StateChanged != null)
            {
                var args = new IsenToggleButtonStateArgs { On = control.On.Value };
                control.StateChanged(control, args);
            }
        }

        private static void OnEnableToggleSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as IsenToggleButton;
            if (!(e.NewValue as bool?).Value)
            {
                control.SetDisableState();
            }
            else
            {
                control.SetEnableState();
                // Re-applying the current state makes the colours match it, but it also raises
                // StateChanged although On did not change.
                SetOnState(control, control.On.Value);
            }
        }
        /// <summary>
        /// Extra parts beyond four are ignored. Each part goes through double.Parse in the current
        /// culture, so "5,0,10,0" gives left 5, top 0, right 10, bottom 0, and a non-numeric part
        /// throws FormatException.
        /// </summary>
        private static void SetControlMargin(FrameworkElement control, string value)
        {
            string[] all = value.Split(',');

            if (all.Length < 4)
            {
                throw new InvalidOperationException("margin must be set with all 4 values seperated by comma");
            }

            control.Margin = new Thickness(double.Parse(all[0]), double.Parse(all[1]), double.Parse(all[2]), double.Parse(all[3]));
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!EnableToggleButton.Value)
            {
                return;
            }
            // Set before flipping On, so this toggle, and every instance from now on, animates
            // instead of snapping.
            _useAnimation = true;
            On = !On;
        }


        private void ToggleButton_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateButtonState();
        }

        internal void SetEnableState()
        {
            // Same thumb position and label colours as SetOnState, but without storyboards and
            // without raising StateChanged.
            if (On == true)
            {
                SlideX.X = SlideBase.ActualWidth;
            }
            else
            {
                SlideX.X = 0;
            }
            ButtonBackgroundBrush = OnBrush;

            OnText.Foreground = On == true ? OnBrush : OffBrush;
            OffText.Foreground = On == true ? OffBrush : OnBrush;

            Cursor = Cursors.Hand;
        }

        internal void SetDisableState()
        {
            // The thumb is left where it is, which is why UpdateButtonState positions it before
            // calling this. A null Cursor lets the element fall back to its parent's cursor.
            OffText.Foreground = OnText.Foreground = OffBrush;
            ButtonBackgroundBrush = OffBrush;
            Cursor = null;
        }

        /// <summary>
        /// The four hover handlers preview the other state. While On, pointing at OffText lights it
        /// in OnBrush and leaving restores OffBrush; OnText does the same while off. When disabled
        /// they do nothing.
        /// </summary>
        private void OffText_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!EnableToggleButton.Value)
            {
                return;
            }
            if (On == true)
            {
                OffText.Foreground = OnBrush;
            }
        }

        private void OffText_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!EnableToggleButton.Value)
            {
                return;
            }
            if (On == true)
            {
                OffText.Foreground = OffBrush;
            }
        }

        private void OnText_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!EnableToggleButton.Value)
            {
                return;
            }
            if (On == false)
            {
                OnText.Foreground = OnBrush;
            }
        }

        private void OnText_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!EnableToggleButton.Value)
            {
                return;
            }
            if (On == false)
            {
                OnText.Foreground = OffBrush;
            }
        }

        /// <summary>
        /// Enter and Space toggle only when EnableToggleButton is true. The Loaded handler is called
        /// again afterwards to redraw the enabled or disabled look.
        /// </summary>
        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Return || e.Key == Key.Space) && EnableToggleButton.Value)
            {
                // Keyboard toggles do not set _useAnimation, so the thumb snaps unless a mouse
                // click has happened before.
                On = !On;
                ToggleButton_Loaded(sender, e);
            }
        }

        private void Text_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateBrushes();
        }

        private void UpdateBrushes()
        {
        }

        /// <summary>
        /// Chooses the look from GetToggleButtonValue instead of reading EnableToggleButton
        /// directly, so an override can decide it. Neither branch raises StateChanged.
        /// </summary>
        internal void UpdateButtonState()
        {
            if (GetToggleButtonValue())
            {
                SetEnableState();
            }
            else
            {
                // The disabled branch positions the thumb itself, since SetDisableState only
                // recolours.
                SlideX.X = On == true ? SlideBase.ActualWidth : 0;
                SetDisableState();
            }
        }

        /// <summary>
        /// Internal and virtual, so a derived class in the same assembly can override it to change
        /// which look UpdateButtonState applies.
        /// </summary>
        internal virtual bool GetToggleButtonValue()
        {
            return EnableToggleButton.Value;
        }

        private void SystemEvents_UserPreferenceChanged(object sender, Microsoft.Win32.UserPreferenceChangedEventArgs e)
        {
            // Only the Accessibility category triggers a redraw; every other preference category
            // is ignored.
            if (e.Category == Microsoft.Win32.UserPreferenceCategory.Accessibility)
            {
                UpdateBrushes();
                UpdateButtonState();
            }
        }
    }
}

/*
 * Implements a two-state on/off switch. A translate transform moves the knob, and the two labels
 * and the background are recolored from OnBrush and OffBrush. A change to On, whether from a left
 * click on the grid or from code, flows through OnSetOn into SetOnState, which positions the knob,
 * swaps the label colors and raises StateChanged. The static useAnimation flag is shared by every
 * instance and is true only while a click toggles the value. As a result only clicks play the
 * storyboards, and other changes jump straight to the end position. While EnableToggleButton is
 * false the control is greyed out and ignores clicks and hover highlighting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class ToggleButton : UserControl
    {
        /// <summary>
        /// Shared by all ToggleButton instances; it is read only inside SetOnState, during the
        /// synchronous callback chain that a click starts.
        /// </summary>
        private static bool useAnimation = false;
        private Storyboard OnAnimation;
        private Storyboard OffAnimation;

        public ToggleButton()
        {
            InitializeComponent();

            // Both storyboards are looked up once from the control's resources; FindResource
            // throws if either key is absent.
            OffAnimation = (Storyboard)FindResource("OffStoryboard");
            OnAnimation = (Storyboard)FindResource("OnStoryboard");
        }

        /// <summary>
        /// Registered under the name EnableToggleButton, not the field's name, so XAML and bindings
        /// must use EnableToggleButton; the default of true means the control starts enabled.
        /// </summary>
        public static readonly DependencyProperty OnEnableToggleProperty = DependencyProperty.Register("EnableToggleButton", typeof(bool), typeof(ToggleButton), new PropertyMetadata(true, OnEnableToggleSet));

        /// <summary>
        /// Default false. The change callback fires only when the value actually changes, so a
        /// control left Off never runs SetOnState until it is toggled. Its initial knob position
        /// and background come from ToggleButton_Loaded.
        /// </summary>
        public static readonly DependencyProperty OnProperty = DependencyProperty.Register("On", typeof(bool), typeof(ToggleButton), new PropertyMetadata(false, OnSetOn));

        public bool? On
        {
            get { return (bool)GetValue(OnProperty); }
            set { SetValue(OnProperty, value); }
        }
        public bool? EnableToggleButton
        {
            get { return (bool)GetValue(OnEnableToggleProperty); }
            set { SetValue(OnEnableToggleProperty, value); }
        }
        private static void OnSetOn(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered as bool, so NewValue is a boxed bool and unwrapping it
            // here yields the new state.
            SetOnState(d as ToggleButton, (e.NewValue as bool?).Value);
        }

        /// <summary>
        /// Off moves the knob to 0 and draws OffText in OnBrush and OnText in OffBrush; On moves
        /// the knob by SlideBase's width and reverses the colors. Example: clicking an Off switch
        /// sets useAnimation true and makes On true, so OnStoryboard plays, OnText and the
        /// background turn OnBrush, and StateChanged reports On = true.
        /// </summary>
        private static void SetOnState(ToggleButton control, bool isOn)
        {
            if (!isOn)
            {
                if (useAnimation)
                {
                    control.OffAnimation.Begin(control);
                }
                else
                {
                    control.SlideX.X = 0;
                }
                control.OffText.Foreground = control.OnBrush;
                control.OnText.Foreground = control.OffBrush;
                control.ButtonBackgroundBrush = control.OffBrush;
            }
            else
            {
                if (useAnimation)
                {
                    control.OnAnimation.Begin(control);
                }
                else
                {
                    //No animation
                    control.SlideX.X = control.SlideBase.ActualWidth;
                }
                control.OffText.Foreground = control.OffBrush;
                control.OnText.Foreground = control.OnBrush;
                control.ButtonBackgroundBrush = control.OnBrush;
            }
            // Event Fire the state
            if(control.StateChanged != null)
            {
                // Raised after every SetOnState call, including re-enabling the control when On
                // has not changed; StateArgs carries the current On value.
                StateArgs sender = new StateArgs();
                sender.On = control.On.Value;
                control.StateChanged(control, sender); 
            }
        }

        /// <summary>
        /// Handlers must cast the EventArgs to StateArgs to read On.
        /// </summary>
        public event EventHandler StateChanged;

        private static void OnEnableToggleSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToggleButton controlToggleButton = d as ToggleButton;
            // Disabling greys both labels and the background. Enabling restores the knob position
            // and cursor through SetEnableState, then SetOnState restores the label colors, which
            // SetEnableState leaves untouched.
            if (!(e.NewValue as bool?).Value)
            {
                controlToggleButton.SetDisableState();
            }
            else
            {
                controlToggleButton.SetEnableState();
                SetOnState(controlToggleButton, controlToggleButton.On.Value);
            }           
        }

        public Brush OnBrush
        {
            get { return (Brush)GetValue(OnBrushProperty); }
            set { SetValue(OnBrushProperty, value); }
        }

        public Brush OffBrush
        {
            get { return (Brush)GetValue(OffBrushProperty); }
            set { SetValue(OffBrushProperty, value); }
        }

        public Brush BaseBrush
        {
            get { return (Brush)GetValue(BaseBrushProperty); }
            set { SetValue(BaseBrushProperty, value); }
        }

        public Brush ButtonBackgroundBrush
        {
            get { return (Brush)GetValue(ButtonBackgroundBrushProperty); }
            set { SetValue(ButtonBackgroundBrushProperty, value); }
        }

        public Brush ButtonBorderBrush
        {
            get { return (Brush)GetValue(ButtonBorderBrushProperty); }
            set { SetValue(ButtonBorderBrushProperty, value); }
        }

        public double BaseCornerRadius
        {
            get { return (double)GetValue(BaseCornerRadiusProperty); }
            set { SetValue(BaseCornerRadiusProperty, value); }
        }

        public double BaseWidth
        {
            get { return (double)GetValue(BaseWidthProperty); }
            set { SetValue(BaseWidthProperty, value); }
        }

        public double BaseHeight
        {
            get { return (double)GetValue(BaseHeightProperty); }
            set { SetValue(BaseHeightProperty, value); }
        }
    
        public double Spacing
        {
            get { return (double)GetValue(SpacingProperty); }
            set { SetValue(SpacingProperty, value); }
        }

        public double EllipseWidth
        {
            get { return (double)GetValue(EllipseWidthProperty); }
            set { SetValue(EllipseWidthProperty, value); }
        }

        public double EllipseHeight
        {
            get { return (double)GetValue(EllipseHeightProperty); }
            set { SetValue(EllipseHeightProperty, value); }
        }

        public string OnString
        {
            get { return (string)GetValue(OnStringProperty); }
            set { SetValue(OnStringProperty, value); }
        }

        /// <summary>
        /// A null new value is shown as an empty label.
        /// </summary>
        private static void OnStringValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ToggleButton).OnText.Text = Convert.ToString(e.NewValue);
        }

        public string OffString
        {
            get { return (string)GetValue(OffStringProperty); }
            set { SetValue(OffStringProperty, value); }
        }

        private static void OffStringValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ToggleButton).OffText.Text = Convert.ToString(e.NewValue);
        }


        /// <summary>
        /// These brush and size properties have no change callbacks, so a new OnBrush or OffBrush
        /// reaches the labels and background only at the next state change, enable or disable, or
        /// hover.
        /// </summary>
        public static readonly DependencyProperty OnBrushProperty = DependencyProperty.Register("OnBrush", typeof(Brush), typeof(ToggleButton), new UIPropertyMetadata(Brushes.White));

        public static readonly DependencyProperty OffBrushProperty = DependencyProperty.Register("OffBrush", typeof(Brush), typeof(ToggleButton), new UIPropertyMetadata(Brushes.Gray));

        public static readonly DependencyProperty BaseBrushProperty = DependencyProperty.Register("BaseBrush", typeof(Brush), typeof(ToggleButton), new UIPropertyMetadata(Brushes.Black));

        /// <summary>
        /// ButtonBackgroundBrush is overwritten with OnBrush or OffBrush on every state change, so
        /// a value set from outside lasts only until the next one.
        /// </summary>
        public static readonly DependencyProperty ButtonBackgroundBrushProperty = DependencyProperty.Register("ButtonBackgroundBrush", typeof(Brush), typeof(ToggleButton), new UIPropertyMetadata(Brushes.White));

        public static readonly DependencyProperty ButtonBorderBrushProperty = DependencyProperty.Register("ButtonBorderBrush", typeof(Brush), typeof(ToggleButton), new UIPropertyMetadata(Brushes.Silver));

        public static readonly DependencyProperty BaseCornerRadiusProperty = DependencyProperty.Register("BaseCornerRadius", typeof(double), typeof(ToggleButton), new PropertyMetadata(4.0));

        public static readonly DependencyProperty BaseWidthProperty = DependencyProperty.Register("BaseWidth", typeof(double), typeof(ToggleButton), new PropertyMetadata(30.0));

        public static readonly DependencyProperty BaseHeightProperty = DependencyProperty.Register("BaseHeight", typeof(double), typeof(ToggleButton), new PropertyMetadata(10.0));

        public static readonly DependencyProperty SpacingProperty = DependencyProperty.Register("Spacing", typeof(double), typeof(ToggleButton), new PropertyMetadata(30.0));

        public static readonly DependencyProperty EllipseWidthProperty = DependencyProperty.Register("EllipseWidth", typeof(double), typeof(ToggleButton), new PropertyMetadata(30.0));

        public static readonly DependencyProperty EllipseHeightProperty = DependencyProperty.Register("EllipseHeight", typeof(double), typeof(ToggleButton), new PropertyMetadata(10.0));

        /// <summary>
        /// Empty-string defaults do not raise the callbacks, so the labels keep the text the XAML
        /// gives them until OnString or OffString is set.
        /// </summary>
        public static readonly DependencyProperty OnStringProperty = DependencyProperty.Register("OnString", typeof(string), typeof(ToggleButton), new PropertyMetadata(String.Empty, OnStringValueChanged));

        public static readonly DependencyProperty OffStringProperty = DependencyProperty.Register("OffString", typeof(string), typeof(ToggleButton), new PropertyMetadata(String.Empty, OffStringValueChanged));

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A disabled control ignores clicks.
            if (!EnableToggleButton.Value)
                return;
            // The flag is raised only around the assignment because setting On runs OnSetOn and
            // SetOnState synchronously before the next line; resetting it keeps later programmatic
            // changes unanimated.
            useAnimation = true;
            this.On = !this.On;
            useAnimation = false;
        }

        private void ToggleButton_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs after layout, when SlideBase.ActualWidth holds its measured size; a SetOnState
            // before loading would have placed an On knob at offset 0.
            if (EnableToggleButton.Value)
            {
                this.SetEnableState();
            }
            else
            {
                // SetDisableState does not move the knob, so the disabled branch positions it here
                // first.
                SlideX.X = On.Value ? SlideBase.ActualWidth : 0;
                this.SetDisableState();
            }
        }

        /// <summary>
        /// Sets the knob position and background for the current On value without animation; it
        /// neither touches the label colors nor raises StateChanged.
        /// </summary>
        internal void SetEnableState()
        {
            if (On.Value)
            {
                SlideX.X = SlideBase.ActualWidth;
                ButtonBackgroundBrush = OnBrush;
            }
            else
            {
                SlideX.X = 0;
                ButtonBackgroundBrush = OffBrush;
            }
            this.Cursor = Cursors.Hand;
        }

        internal void SetDisableState()
        {
            // Both labels get OffBrush, so neither state looks selected while disabled.
            OffText.Foreground = OnText.Foreground = OffBrush;
            ButtonBackgroundBrush = OffBrush;
            // Clearing Cursor removes the hand cursor that SetEnableState set.
            this.Cursor = null;
        }

        /// <summary>
        /// Hovering the label of the inactive state previews it in OnBrush, and leaving restores
        /// OffBrush; the active label is left alone. For example, while On, entering OffText turns
        /// it OnBrush.
        /// </summary>
        private void OffText_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!EnableToggleButton.Value)
                return;
            if (On.Value)
                OffText.Foreground = OnBrush;
        }

        private void OffText_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!EnableToggleButton.Value)
                return;
            if (On.Value)
                OffText.Foreground = OffBrush;
        }

        /// <summary>
        /// Works like the OffText handlers but for OnText, acting only while the switch is Off.
        /// </summary>
        private void OnText_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!EnableToggleButton.Value)
                return;
            if (!On.Value)
                OnText.Foreground = OnBrush;
        }

        private void OnText_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!EnableToggleButton.Value)
                return;
            if (!On.Value)
                OnText.Foreground = OffBrush;
        }
    }
}

/*
 * A two-state toggle that switches between a maximized and a minimized look. A click flips the On
 * dependency property. Its change callback starts one of two storyboards, both fetched from
 * resources in the constructor, and then raises StateChanged with the new value. Setting
 * EnableMinMaxButton to true replays the current state in the same way. A static flag shared by
 * every instance decides whether the storyboards run, and the click handler sets that flag only
 * around its own toggle.
 */
namespace IXVEVO.Omen.Core.UI.Common.Views
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Media.Animation;

  /// <summary>
  /// Interaction logic for MinMaxButton.xaml
  /// </summary>
  public partial class MinMaxButton : UserControl
  {
    /// <summary>
    /// Static, so all MinMaxButton instances share it. It starts true, so changes to On made before
    /// any click animate. After the first click it stays false, so later non-click changes to On or
    /// EnableMinMaxButton skip the storyboards but still raise StateChanged.
    /// </summary>
    private static bool useAnimation = true;
    private Storyboard OnAnimation;
    private Storyboard OffAnimation;

    /// <summary>
    /// The change callback copies the new text into MaximizedText. WPF does not run change
    /// callbacks for the default value, so that element keeps its initial text until this property
    /// is first given a different value. MinimizedStringProperty works the same way for
    /// MinimizedText.
    /// </summary>
    public static readonly DependencyProperty MaximizedStringProperty = DependencyProperty.Register("MaximizedString", typeof(string), typeof(MinMaxButton),
            new PropertyMetadata(string.Empty, MaximizedStringValueChanged));

    public static readonly DependencyProperty MinimizedStringProperty = DependencyProperty.Register("MinimizedString", typeof(string), typeof(MinMaxButton),
        new PropertyMetadata(string.Empty, MinimizedStringValueChanged));

    public static readonly DependencyProperty MaximizedBrushProperty = DependencyProperty.Register("MaximizedBrush", typeof(Brush), typeof(MinMaxButton),
        new UIPropertyMetadata(Brushes.White));

    public static readonly DependencyProperty MinimizedBrushProperty = DependencyProperty.Register("MinimizedBrush", typeof(Brush), typeof(MinMaxButton),
        new UIPropertyMetadata(Brushes.Gray));

    public static readonly DependencyProperty BaseBrushProperty = DependencyProperty.Register("BaseBrush", typeof(Brush), typeof(MinMaxButton),
        new UIPropertyMetadata(Brushes.Black));

    public static readonly DependencyProperty ButtonBackgroundBrushProperty = DependencyProperty.Register("ButtonBackgroundBrush", typeof(Brush), typeof(MinMaxButton),
        new UIPropertyMetadata(Brushes.White));

    public static readonly DependencyProperty ButtonBorderBrushProperty = DependencyProperty.Register("ButtonBorderBrush", typeof(Brush), typeof(MinMaxButton),
        new UIPropertyMetadata(Brushes.Silver));

    public static readonly DependencyProperty BaseCornerRadiusProperty = DependencyProperty.Register("BaseCornerRadius", typeof(double), typeof(MinMaxButton),
        new PropertyMetadata(4.0));

    /// <summary>
    /// Registered under the name EnableMinMaxButton, which is the name that bindings and styles
    /// use. Its callback acts only when the new value is true.
    /// </summary>
    public static readonly DependencyProperty OnEnableMinMaxProperty = DependencyProperty.Register("EnableMinMaxButton", typeof(bool), typeof(MinMaxButton),
      new PropertyMetadata(true, OnEnableMinMaxSet));

    /// <summary>
    /// Registered as bool with default false, while the wrapper exposes bool?. OnSetOn runs only
    /// when the stored value actually changes, so assigning the same value again neither animates
    /// nor raises StateChanged.
    /// </summary>
    public static readonly DependencyProperty OnProperty = DependencyProperty.Register("On", typeof(bool), typeof(MinMaxButton),
        new PropertyMetadata(false, OnSetOn));

    public MinMaxButton()
    {
      this.InitializeComponent();

      // FindResource throws if a key is missing. These lookups come after InitializeComponent so
      // that the resources it loads are available.
      this.OffAnimation = (Storyboard)this.FindResource("MinimizeStoryboard");
      this.OnAnimation = (Storyboard)this.FindResource("MaximizeStoryboard");
    }

    public string MaximizedString
    {
      get
      {
        return (string)this.GetValue(MaximizedStringProperty);
      }

      set
      {
        this.SetValue(MaximizedStringProperty, value);
      }
    }

    // This will set the corresponding fields in the UI
    private static void MaximizedStringValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as MinMaxButton).MaximizedText.Text = Convert.ToString(e.NewValue);
    }

    public string MinimizedString
    {
      get
      {
        return (string)this.GetValue(MinimizedStringProperty);
      }

      set
      {
        this.SetValue(MinimizedStringProperty, value);
      }
    }

    // This will set the corresponding fields in the UI
    private static void MinimizedStringValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as MinMaxButton).MinimizedText.Text = Convert.ToString(e.NewValue);
    }

    public Brush MaximizedBrush
    {
      get
      {
        return (Brush)this.GetValue(MaximizedBrushProperty);
      }

      set
      {
        this.SetValue(MaximizedBrushProperty, value);
      }
    }

    public Brush MinimizedBrush
    {
      get
      {
        return (Brush)this.GetValue(MinimizedBrushProperty);
      }

      set
      {
        this.SetValue(MinimizedBrushProperty, value);
      }
    }

    public Brush BaseBrush
    {
      get
      {
        return (Brush)this.GetValue(BaseBrushProperty);
      }

      set
      {
        this.SetValue(BaseBrushProperty, value);
      }
    }

    public Brush ButtonBackgroundBrush
    {
      get
      {
        return (Brush)this.GetValue(ButtonBackgroundBrushProperty);
      }

      set
      {
        this.SetValue(ButtonBackgroundBrushProperty, value);
      }
    }

    public Brush ButtonBorderBrush
    {
      get
      {
        return (Brush)this.GetValue(ButtonBorderBrushProperty);
      }

      set
      {
        this.SetValue(ButtonBorderBrushProperty, value);
      }
    }

    public double BaseCornerRadius
    {
      get
      {
        return (double)this.GetValue(BaseCornerRadiusProperty);
      }

      set
      {
        this.SetValue(BaseCornerRadiusProperty, value);
      }
    }

    public bool? On
    {
      get
      {
        return (bool?)this.GetValue(OnProperty);
      }

      set
      {
        this.SetValue(OnProperty, value);
      }
    }

    public bool? EnableMinMaxButton
    {
      get
      {
        return (bool?)this.GetValue(OnEnableMinMaxProperty);
      }

      set
      {
        this.SetValue(OnEnableMinMaxProperty, value);
      }
    }

    /// <summary>
    /// Raised by SetOnState after the storyboard step, whether or not a storyboard ran. It carries
    /// a StateArgs whose On is the control's current value.
    /// </summary>
    public event EventHandler StateChanged;

    private static void OnSetOn(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      MinMaxButton control = d as MinMaxButton;

      SetOnState(control, (e.NewValue as bool?).Value);
    }

    /// <summary>
    /// A false isOn starts MinimizeStoryboard and a true isOn starts MaximizeStoryboard, each with
    /// the control as the containing object. The event argument is read back from control.On, which
    /// equals isOn for both callers.
    /// </summary>
    private static void SetOnState(MinMaxButton control, bool isOn)
    {
      if (!isOn)
      {
        if (useAnimation)
        {
          control.OffAnimation.Begin(control);
        }
      }
      else
      {
        if (useAnimation)
        {
          control.OnAnimation.Begin(control);
        }
      }

      if (control.StateChanged != null)
      {
        StateArgs arg = new StateArgs();
        arg.On = control.On.Value;
        control.StateChanged(control, arg);
      }
    }

    private static void OnEnableMinMaxSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      MinMaxButton control = d as MinMaxButton;

      // A false value does nothing. A true value re-runs SetOnState with the current On, which
      // raises StateChanged again even though On did not change.
      if ((e.NewValue as bool?).Value)
      {
        SetOnState(control, control.On.Value);
      }
    }

    private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      useAnimation = true;
      // Flips On, and a null value stays null. SetValue runs OnSetOn synchronously, so the
      // storyboard starts while useAnimation is still true, before the next line resets it.
      this.On = this.On == null ? (bool?)null : !this.On;
      useAnimation = false;
    }
  }
}

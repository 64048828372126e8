/*
 * Wraps a tutorial tip in a WPF user control whose dependency properties are mirrored onto a
 * TutorialTipContentViewModel, taken from the inner element's DataContext. Most properties have a
 * change callback that copies the new value, sometimes cast or converted, into the matching
 * view-model member. Setting the control's properties in XAML or code therefore drives what the
 * view model exposes. The view model in turn raises dismissal events. The control answers each one
 * by starting a fade-out storyboard on its parent and re-raising the event with itself as sender.
 * Every callback reaches the view model through the field assigned in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for TutorialTipContent.xaml
    /// </summary>
    public partial class TutorialTipContent : UserControl
    {
        /// <summary>
        /// View model shared with the XAML content. It is assigned once in the constructor and
        /// written to by each property-changed callback below.
        /// </summary>
        TutorialTipContentViewModel _vm;

        public TutorialTipContent()
        {
            InitializeComponent();
            // InitializeComponent must come first because TheContent only exists once the XAML is
            // loaded. The XAML must give it a TutorialTipContentViewModel as DataContext, since
            // every callback dereferences this field.
            _vm = (TutorialTipContentViewModel)TheContent.DataContext;

            // Handlers stay attached for the control's lifetime. Both paths end in the same
            // fade-out followed by a re-raised event.
            _vm.TipDismissed += _vm_TipDismissed;
            _vm.TipLaterDismissed += _vm_TipLaterDismissed;
        }

        /// <summary>
        /// FindResource searches this control, its ancestors and application resources for FadeOut.
        /// The storyboard is run against the parent element, so the animation acts on the container
        /// hosting the tip. The as cast gives null when the resource is not a Storyboard, and then
        /// nothing animates.
        /// </summary>
        private void Dismiss()
        {
            Storyboard s = this.FindResource("FadeOut") as Storyboard;

            if (s != null)
            {
                s.Begin(Parent as FrameworkElement);
            }
        }

        /// <summary>
        /// Fades out first, then re-raises with this control as sender so listeners see the control
        /// rather than the view model. The event args are passed through unchanged.
        /// </summary>
        private void _vm_TipLaterDismissed(object sender, EventArgs e)
        {
            Dismiss();
            TipLaterDismissed?.Invoke(this, e);
        }

        /// <summary>
        /// Same order as the later-dismiss path: start the fade, then raise TipDismissed.
        /// </summary>
        private void _vm_TipDismissed(object sender, EventArgs e)
        {
            Dismiss();
            TipDismissed?.Invoke(this, e);
        }

        /// <summary>
        /// A constant; nothing in this control makes it depend on state.
        /// </summary>
        public bool canDismiss { get { return true; } }
        /// <summary>
        /// Registered under the lowercase name dismissType to match its wrapper property, with
        /// default DismissType.X. As with every callback here, WPF only calls OnDismissTypeSet when
        /// the value changes. The default is therefore never pushed to the view model, which keeps
        /// its own initial value until a different value is set.
        /// </summary>
        public static readonly DependencyProperty DismissTypeProperty = DependencyProperty.Register("dismissType", typeof(TutorialTipContentViewModel.DismissType), typeof(TutorialTipContent), new PropertyMetadata(TutorialTipContentViewModel.DismissType.X, OnDismissTypeSet));
        static void OnDismissTypeSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            // The property's registered type guarantees a DismissType, so a direct unboxing cast
            // is used.
            contentObj._vm.dismissType = (TutorialTipContentViewModel.DismissType)e.NewValue;

        }

        public TutorialTipContentViewModel.DismissType dismissType
        {
            get
            {
                return (TutorialTipContentViewModel.DismissType)GetValue(DismissTypeProperty);
            }
            set
            {
                SetValue(DismissTypeProperty, value);
            }
        }

        /// <summary>
        /// Default null. Setting TipText back to null after a string forwards null to the view
        /// model.
        /// </summary>
        public static readonly DependencyProperty TipTextProperty = DependencyProperty.Register("TipText", typeof(string), typeof(TutorialTipContent), new PropertyMetadata(null, OnTipTextSet));
        static void OnTipTextSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            contentObj._vm.TipText = e.NewValue as string;
        }

        public string TipText
        {
            get
            {
                return (string)GetValue(TipTextProperty);
            }
            set
            {
                SetValue(TipTextProperty, value);
            }
        }

        /// <summary>
        /// Has no change callback, so TipID lives only on the control and is never copied into the
        /// view model.
        /// </summary>
        public static readonly DependencyProperty TipIDProperty = DependencyProperty.Register("TipID", typeof(int), typeof(TipBox), new PropertyMetadata(-1));

        public int TipID
        {
            get
            {
                return (int)GetValue(TipIDProperty);
            }
            set
            {
                SetValue(TipIDProperty, value);
            }
        }

        /// <summary>
        /// Forwarded with an as cast, so the view model receives either a string or null.
        /// </summary>
        public static readonly DependencyProperty AboutTextProperty = DependencyProperty.Register("AboutText", typeof(string), typeof(TutorialTipContent), new PropertyMetadata(null, OnAboutTextSet));
        static void OnAboutTextSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            contentObj._vm.AboutText = e.NewValue as string;
        }

        public string AboutText
        {
            get
            {
                return (string)GetValue(AboutTextProperty);
            }
            set
            {
                SetValue(AboutTextProperty, value);
            }
        }

       
        /// <summary>
        /// Forwarded to the view model's LaterText the same way as the other strings.
        /// </summary>
        public static readonly DependencyProperty LaterTextProperty = DependencyProperty.Register("LaterText", typeof(string), typeof(TutorialTipContent), new PropertyMetadata(null, OnLaterTextSet));
        static void OnLaterTextSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            contentObj._vm.LaterText = e.NewValue as string;
        }

        public string LaterText
        {
            get
            {
                return (string)GetValue(LaterTextProperty);
            }
            set
            {
                SetValue(LaterTextProperty, value);
            }
        }
      
        /// <summary>
        /// DividerBrush (default AliceBlue) and DividerHeight (default 0.0) have no callbacks. They
        /// are kept only on the control and are not copied into the view model.
        /// </summary>
        public static readonly DependencyProperty DividerBrushProperty = DependencyProperty.Register("DividerBrush",
                typeof(Brush), typeof(TutorialTipContent), new UIPropertyMetadata(Brushes.AliceBlue));
        public Brush DividerBrush
        {
            get { return (Brush)GetValue(DividerBrushProperty); }
            set
            {
                SetValue(DividerBrushProperty, value);
            }
        }


        public static readonly DependencyProperty DividerHeightProperty = DependencyProperty.Register("DividerHeight", typeof(double), typeof(TutorialTipContent), new PropertyMetadata(0.0));
        public double DividerHeight
        {
            get
            {
                return (double)GetValue(DividerHeightProperty);
            }
            set
            {
                SetValue(DividerHeightProperty, value);
            }
        }

        /// <summary>
        /// Foreground defaults to AliceBlue, and the matching background below defaults to Red.
        /// Each brush is forwarded with an as cast.
        /// </summary>
        public static readonly DependencyProperty DismissForegroundBrushProperty = DependencyProperty.Register("DismissForegroundBrush",
                typeof(Brush), typeof(TutorialTipContent), new UIPropertyMetadata(Brushes.AliceBlue, OnDismissForegroundBrushChanged));
        public Brush DismissForegroundBrush
        {
            get { return (Brush)GetValue(DismissForegroundBrushProperty); }
            set
            {
                SetValue(DismissForegroundBrushProperty, value);
            }
        }
        static void OnDismissForegroundBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            contentObj._vm.DismissForegroundBrush = e.NewValue as Brush;
        }

        public static readonly DependencyProperty DismissBackgroundBrushProperty = DependencyProperty.Register("DismissBackgroundBrush",
                typeof(Brush), typeof(TutorialTipContent), new UIPropertyMetadata(Brushes.Red, OnDismissBackgroundBrushChanged));
        public Brush DismissBackgroundBrush
        {
            get { return (Brush)GetValue(DismissBackgroundBrushProperty); }
            set
            {
                SetValue(DismissBackgroundBrushProperty, value);
            }
        }
        static void OnDismissBackgroundBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            contentObj._vm.DismissBackgroundBrush = e.NewValue as Brush;
        }

        /// <summary>
        /// The registered name is MessageAreaBackground, matching the wrapper property rather than
        /// the field name. Default Gray.
        /// </summary>
        public static readonly DependencyProperty MessageAreaBackgroundBrushProperty = DependencyProperty.Register("MessageAreaBackground",
              typeof(Brush), typeof(TutorialTipContent), new UIPropertyMetadata(Brushes.Gray, OnMessageAreaBackgroundBrushChanged));
        public Brush MessageAreaBackground
        {
            get { return (Brush)GetValue(MessageAreaBackgroundBrushProperty); }
            set
            {
                SetValue(MessageAreaBackgroundBrushProperty, value);
            }
        }
        static void OnMessageAreaBackgroundBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            contentObj._vm.MessageAreaBackgroundBrush = e.NewValue as Brush;
        }

        /// <summary>
        /// Default White, forwarded like the other brushes.
        /// </summary>
        public static readonly DependencyProperty MessageAreaForegroundBrushProperty = DependencyProperty.Register("MessageAreaForeground",
              typeof(Brush), typeof(TutorialTipContent), new PropertyMetadata(Brushes.White, OnMessageAreaForegroundBrushChanged));

        public Brush MessageAreaForeground
        {
            get { return (Brush)GetValue(MessageAreaForegroundBrushProperty); }
            set
            {
                SetValue(MessageAreaForegroundBrushProperty, value);
            }
        }
        static void OnMessageAreaForegroundBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            contentObj._vm.MessageAreaForegroundBrush = e.NewValue as Brush;
        }

        /// <summary>
        /// The default is a default-constructed FontStyle. The view model is left untouched until a
        /// different style is set.
        /// </summary>
        public static readonly DependencyProperty TipFontStyleProperty = DependencyProperty.Register("TipFontStyle",
              typeof(FontStyle), typeof(TutorialTipContent), new UIPropertyMetadata(new FontStyle(), OnTipFontStyleChanged));
        public FontStyle TipFontStyle
        {
            get { return (FontStyle)GetValue(TipFontStyleProperty); }
            set
            {
                SetValue(TipFontStyleProperty, value);
            }
        }
        private static void OnTipFontStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            // FontStyle is a struct, so it is unboxed with a direct cast instead of as.
            contentObj._vm.TipFontStyle = (FontStyle)e.NewValue;
        }

        /// <summary>
        /// A single FontFamily instance is created at registration and shared as the default by
        /// every TutorialTipContent.
        /// </summary>
        public static readonly DependencyProperty TipFontFamilyProperty = DependencyProperty.Register("TipFontFamily",
              typeof(FontFamily), typeof(TutorialTipContent), new UIPropertyMetadata(new FontFamily(), OnTipFontFamilyChanged));
        public FontFamily TipFontFamily
        {
            get { return (FontFamily)GetValue(TipFontFamilyProperty); }
            set
            {
                SetValue(TipFontFamilyProperty, value);
            }
        }
        private static void OnTipFontFamilyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            contentObj._vm.TipFontFamily = e.NewValue as FontFamily;
        }

        /// <summary>
        /// The default is a default-constructed FontWeight; the callback below only forwards
        /// non-null values.
        /// </summary>
        public static readonly DependencyProperty TipFontWeightProperty = DependencyProperty.Register("TipFontWeight",
              typeof(FontWeight), typeof(TutorialTipContent), new UIPropertyMetadata(new FontWeight(), OnTipFontWeightChanged));
        public FontWeight TipFontWeight
        {
            get { return (FontWeight)GetValue(TipFontWeightProperty); }
            set
            {
                SetValue(TipFontWeightProperty, value);
            }
        }
        private static void OnTipFontWeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;
            
            // This isn't a nullable type, so we need to check that a value has been assigned
            if (e.NewValue != null)
            {
                contentObj._vm.TipFontWeight = (FontWeight)e.NewValue;
            }
        }

        /// <summary>
        /// Default 1.0. Explicitly setting 1.0 is not a change and does not reach the view model,
        /// which keeps whatever size it started with. Setting 12.0 calls the callback and forwards
        /// 12.0.
        /// </summary>
        public static readonly DependencyProperty TipFontSizeProperty = DependencyProperty.Register("TipFontSize", typeof(double), typeof(TutorialTipContent), new PropertyMetadata(1.0, OnTipFontSizeChanged));
        static void OnTipFontSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            contentObj._vm.TipFontSize = (double)e.NewValue;
        }

        public double TipFontSize
        {
            get
            {
                return (double)GetValue(TipFontSizeProperty);
            }
            set
            {
                SetValue(TipFontSizeProperty, value);
            }
        }

        /// <summary>
        /// Default 0.0. Setting 0.0 at first is not forwarded. It reaches the view model only as a
        /// change back from some other thickness, for example 2.0 followed by 0.0.
        /// </summary>
        public static readonly DependencyProperty TipLineThicknessProperty = DependencyProperty.Register("TipLineThickness", typeof(double), typeof(TipBox), new PropertyMetadata(0.0, OnTipLineThicknessChanged));
        static void OnTipLineThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            contentObj._vm.TipLineThickness = (double)e.NewValue;
        }

        public double TipLineThickness
        {
            get
            {
                return (double)GetValue(TipLineThicknessProperty);
            }
            set
            {
                SetValue(TipLineThicknessProperty, value);
            }
        }

        /// <summary>
        /// Default 0.1, forwarded unchanged as a double.
        /// </summary>
        public static readonly DependencyProperty TipDismissSizeProperty = DependencyProperty.Register("TipDismissSize", typeof(double), typeof(TipBox), new PropertyMetadata(0.1, OnTipDismissSizeChanged));
        static void OnTipDismissSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            contentObj._vm.TipDismissSize = (double)e.NewValue;
        }

        public double TipDismissSize
        {
            get
            {
                return (double)GetValue(TipDismissSizeProperty);
            }
            set
            {
                SetValue(TipDismissSizeProperty, value);
            }
        }

        /// <summary>
        /// Registered as Style and the wrapper property reads and writes Style; the callback
        /// forwards the value as a Style.
        /// </summary>
        public static readonly DependencyProperty TipButtonStyleProperty = DependencyProperty.Register("TipButtonStyle",
              typeof(Style), typeof(TutorialTipContent), new UIPropertyMetadata(new Style(), OnTipButtonStyleChanged));
        public Style TipButtonStyle
        {
            get { return (Style)GetValue(TipButtonStyleProperty); }
            set
            {
                SetValue(TipButtonStyleProperty, value);
            }
        }
        /// <summary>
        /// The default empty Style is one instance shared by every control. The callback only runs
        /// when a different Style is assigned.
        /// </summary>
        private static void OnTipButtonStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            contentObj._vm.TipButtonStyle = e.NewValue as Style;
        }

        /// <summary>
        /// Default Left. The callback unboxes the enum directly.
        /// </summary>
        public static readonly DependencyProperty TipButtonAlignmentProperty = DependencyProperty.Register("TipButtonAlignment",
              typeof(HorizontalAlignment), typeof(TutorialTipContent), new UIPropertyMetadata(HorizontalAlignment.Left, OnTipButtonAlignmentChanged));
        public HorizontalAlignment TipButtonAlignment
        {
            get { return (HorizontalAlignment)GetValue(TipButtonAlignmentProperty); }
            set
            {
                SetValue(TipButtonAlignmentProperty, value);
            }
        }
        private static void OnTipButtonAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            contentObj._vm.TipButtonAlignment = (HorizontalAlignment)e.NewValue;
        }

        /// <summary>
        /// Default null, forwarded as a string or null.
        /// </summary>
        public static readonly DependencyProperty DismissTextProperty = DependencyProperty.Register("DismissText", typeof(string), typeof(TutorialTipContent), new PropertyMetadata(null, OnDismissTextSet));
        static void OnDismissTextSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            contentObj._vm.DismissText = e.NewValue as string;
        }

        public string DismissText
        {
            get
            {
                return (string)GetValue(DismissTextProperty);
            }
            set
            {
                SetValue(DismissTextProperty, value);
            }
        }

        /// <summary>
        /// Default false. The value is only stored on the view model; this control does not act on
        /// it.
        /// </summary>
        public static readonly DependencyProperty AllowAutoDismissProperty = DependencyProperty.Register("AllowAutoDismiss", typeof(bool), typeof(TutorialTipContent), new PropertyMetadata(false, OnAllowAutoDismissSet));
        static void OnAllowAutoDismissSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            contentObj._vm.AllowAutoDismiss = (bool)e.NewValue;
        }

        public bool AllowAutoDismiss
        {
            get
            {
                return (bool)GetValue(AllowAutoDismissProperty);
            }
            set
            {
                SetValue(AllowAutoDismissProperty, value);
            }
        }

       
        /// <summary>
        /// Converted rather than copied: the bool becomes a Visibility on the view model. Because
        /// the default is false and the callback only runs on change, the view model's visibility
        /// is not set until ShowViewLater first changes.
        /// </summary>
        public static readonly DependencyProperty ShowViewLaterProperty = DependencyProperty.Register("ShowViewLater", typeof(bool), typeof(TutorialTipContent), new PropertyMetadata(false, OnShowViewLaterSet));
        static void OnShowViewLaterSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var contentObj = d as TutorialTipContent;

            if ((bool)e.NewValue == true)
            {
                contentObj._vm.LaterDismissVisibility = Visibility.Visible;
            }
            else
            {
                // Uses Hidden, not Collapsed, so the later option is invisible but still keeps its
                // layout space.
                contentObj._vm.LaterDismissVisibility = Visibility.Hidden;
            }
        }

        public bool ShowViewLater
        {
            get
            {
                return (bool)GetValue(ShowViewLaterProperty);
            }
            set
            {
                SetValue(ShowViewLaterProperty, value);
            }
        }



        //****Events****
        public event EventHandler TipDismissed;
        /// <summary>
        /// Both events are raised right after the fade-out storyboard starts, with this control as
        /// sender. TipLaterDismissed follows the view model's later-dismiss path.
        /// </summary>
        public event EventHandler TipLaterDismissed;
    }
}

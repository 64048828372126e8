/*
 * Provides an info icon control with header text that opens a tip in a modal dialog when clicked.
 * Its dependency properties carry the tip and header text, fonts, brushes and icon size, and their
 * change callbacks copy text straight into named elements. The constructor takes the view model
 * from DataContext, and HeaderPosition changes are forwarded to it. A left click logs the header
 * text, measures the control's screen rectangle and moves TipContent into a new InfoTipDialog.
 * When the dialog closes, TipContent is detached again so the next click can reuse it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using PCUtil = IXVEVO.Omen.Core.Common.Utilities.PCUtil;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for Info.xaml
    /// </summary>
    public partial class Info : UserControl
    {
        /// <summary>
        /// Static field initializers run in textual order, so this metadata must be declared above
        /// TipBackgroundBrushProperty, which reads it; declared below, it would still be null when
        /// Register runs. The brush is read from Application.Current.Resources once, at type
        /// initialization, and is shared as the default by every instance. The 'as' cast yields
        /// null if the key is missing or is not a SolidColorBrush.
        /// </summary>
        private static readonly UIPropertyMetadata _infoTipBackgroundBrushMetadata = new(Application.Current.Resources["Common_InfoTipBackgroundBrush"] as SolidColorBrush);

        private static readonly UIPropertyMetadata _infoTipFontBrushMetadata = new(Application.Current.Resources["Common_InfoTipFontBrush"] as SolidColorBrush);

        /// <summary>
        /// Defaults to empty text; every change is copied into TipDisplay by TipTextValueChanged.
        /// </summary>
        public static readonly DependencyProperty TipTextProperty =
            DependencyProperty.Register("TipText", typeof(string), typeof(Info), new PropertyMetadata(string.Empty, TipTextValueChanged));

        /// <summary>
        /// Defaults to 0.0; each change is pushed into OffsetTarget.HorizontalOffset.
        /// </summary>
        public static readonly DependencyProperty TipOffsetProperty =
            DependencyProperty.Register("TipOffset", typeof(double), typeof(Info), new PropertyMetadata(0.0, TipOffsetValueChanged));

        public static readonly DependencyProperty InfoTextProperty =
            DependencyProperty.Register("InfoText", typeof(string), typeof(Info), new PropertyMetadata(string.Empty, InfoTextValueChanged));

        public static readonly DependencyProperty TipBackgroundBrushProperty =
            DependencyProperty.Register("TipBackgroundBrush", typeof(Brush), typeof(Info), _infoTipBackgroundBrushMetadata);

        public static readonly DependencyProperty TipFontStyleProperty =
            DependencyProperty.Register("TipFontStyle", typeof(FontStyle), typeof(Info), new UIPropertyMetadata(default(FontStyle)));

        /// <summary>
        /// The default FontFamily instance is created once and shared as the default by all Info
        /// controls.
        /// </summary>
        public static readonly DependencyProperty TipFontFamilyProperty =
            DependencyProperty.Register("TipFontFamily", typeof(FontFamily), typeof(Info), new UIPropertyMetadata(new FontFamily()));

        public static readonly DependencyProperty TipFontWeightProperty =
            DependencyProperty.Register("TipFontWeight", typeof(FontWeight), typeof(Info), new UIPropertyMetadata(default(FontWeight)));

        public static readonly DependencyProperty TipFontSizeProperty =
            DependencyProperty.Register("TipFontSize", typeof(double), typeof(Info), new PropertyMetadata(14.0));

        public static readonly DependencyProperty TipFontBrushProperty =
            DependencyProperty.Register("TipFontBrush", typeof(Brush), typeof(Info), _infoTipFontBrushMetadata);

        private static readonly DependencyProperty TipVisibilityProperty =
            DependencyProperty.Register("TipVisibility", typeof(Visibility), typeof(Info), new PropertyMetadata(Visibility.Visible));

        public string TipText
        {
            get => (string)GetValue(TipTextProperty);
            set => SetValue(TipTextProperty, value);
        }

        /// <summary>
        /// WPF calls this only when the effective value changes, so setting the same text twice
        /// does not rewrite TipDisplay.
        /// </summary>
        private static void TipTextValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not Info control)
            {
                return;
            }

            // A null TipText shows as empty text.
            control.TipDisplay.Text = e.NewValue?.ToString() ?? string.Empty;
        }

        public double TipOffset
        {
            get => (double)GetValue(TipOffsetProperty);
            set => SetValue(TipOffsetProperty, value);
        }

        private static void TipOffsetValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not Info control)
            {
                return;
            }

            // The boxed value is already a double because of the registered type, so the
            // conversion just unboxes it.
            control.OffsetTarget.HorizontalOffset = Convert.ToDouble(e.NewValue);
        }

        public string InfoText
        {
            get => (string)GetValue(InfoTextProperty);
            set => SetValue(InfoTextProperty, value);
        }

        private static void InfoTextValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not Info control)
            {
                return;
            }

            // When InfoCharacter currently holds null text, the new value is dropped rather than
            // applied.
            if (control.InfoCharacter.Text == null)
            {
                return;
            }

            control.InfoCharacter.Text = e.NewValue?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// A plain CLR property, not a dependency property, so it cannot be the target of a
        /// binding; it must be set before the first click because the click handler moves it into
        /// the dialog.
        /// </summary>
        public FrameworkElement TipContent { get; set; }

        public Brush TipBackgroundBrush
        {
            get => (Brush)GetValue(TipBackgroundBrushProperty);
            set => SetValue(TipBackgroundBrushProperty, value);
        }

        public FontStyle TipFontStyle
        {
            get => (FontStyle)GetValue(TipFontStyleProperty);
            set => SetValue(TipFontStyleProperty, value);
        }

        public FontFamily TipFontFamily
        {
            get => (FontFamily)GetValue(TipFontFamilyProperty);
            set => SetValue(TipFontFamilyProperty, value);
        }

        public FontWeight TipFontWeight
        {
            get => (FontWeight)GetValue(TipFontWeightProperty);
            set => SetValue(TipFontWeightProperty, value);
        }

        public double TipFontSize
        {
            get => (double)GetValue(TipFontSizeProperty);
            set => SetValue(TipFontSizeProperty, value);
        }

        public Brush TipFontBrush
        {
            get => (Brush)GetValue(TipFontBrushProperty);
            set => SetValue(TipFontBrushProperty, value);
        }

        public Visibility TipVisibility
        {
            get => (Visibility)GetValue(TipVisibilityProperty);
            set => SetValue(TipVisibilityProperty, value);
        }

        /// <summary>
        /// Copied into each new InfoTipDialog on click and used there to pick the spike and compute
        /// placement.
        /// </summary>
        public InfoTipPointerLocation PointerLocation { get; set; }
        #region HEADER

        public static readonly DependencyProperty HeaderTextProperty =
           DependencyProperty.Register("HeaderText", typeof(string), typeof(Info), new PropertyMetadata(string.Empty, HeaderTextValueChanged));

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        private static void HeaderTextValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not Info control)
            {
                return;
            }

            // Both header TextBlocks always show the same string; the right one copies the left
            // after null has been turned into empty text.
            control.LeftHeader.Text = e.NewValue?.ToString() ?? string.Empty;
            control.RightHeader.Text = control.LeftHeader.Text;
        }

        /// <summary>
        /// Uses the same resource key as the tip background but builds its own metadata inline, so
        /// both defaults start as the same brush.
        /// </summary>
        public static readonly DependencyProperty HeaderBackgroundBrushProperty =
            DependencyProperty.Register("HeaderBackgroundBrush", typeof(Brush), typeof(Info),
                new UIPropertyMetadata(Application.Current.Resources["Common_InfoTipBackgroundBrush"] as SolidColorBrush));

        public Brush HeaderBackgroundBrush
        {
            get => (Brush)GetValue(HeaderBackgroundBrushProperty);
            set => SetValue(HeaderBackgroundBrushProperty, value);
        }

        public static readonly DependencyProperty HeaderFontStyleProperty =
           DependencyProperty.Register("HeaderFontStyle", typeof(FontStyle), typeof(Info), new UIPropertyMetadata(default(FontStyle)));

        public FontStyle HeaderFontStyle
        {
            get => (FontStyle)GetValue(HeaderFontStyleProperty);
            set => SetValue(HeaderFontStyleProperty, value);
        }

        public static readonly DependencyProperty HeaderFontFamilyProperty =
           DependencyProperty.Register("HeaderFontFamily", typeof(FontFamily), typeof(Info), new UIPropertyMetadata(new FontFamily()));

        public FontFamily HeaderFontFamily
        {
            get => (FontFamily)GetValue(HeaderFontFamilyProperty);
            set => SetValue(HeaderFontFamilyProperty, value);
        }

        public static readonly DependencyProperty HeaderFontWeightProperty =
           DependencyProperty.Register("HeaderFontWeight", typeof(FontWeight), typeof(Info), new UIPropertyMetadata(default(FontWeight)));

        public FontWeight HeaderFontWeight
        {
            get => (FontWeight)GetValue(HeaderFontWeightProperty);
            set => SetValue(HeaderFontWeightProperty, value);
        }

        public static readonly DependencyProperty HeaderFontSizeProperty =
           DependencyProperty.Register("HeaderFontSize", typeof(double), typeof(Info), new PropertyMetadata(-1.0));

        public double HeaderFontSize
        {
            get => (double)GetValue(HeaderFontSizeProperty);
            set => SetValue(HeaderFontSizeProperty, value);
        }

        public static readonly DependencyProperty HeaderFontBrushProperty =
           DependencyProperty.Register("HeaderFontBrush", typeof(Brush), typeof(Info),
                new UIPropertyMetadata(Application.Current.Resources["Common_InfoTipFontBrush"] as SolidColorBrush));

        public Brush HeaderFontBrush
        {
            get => (Brush)GetValue(HeaderFontBrushProperty);
            set => SetValue(HeaderFontBrushProperty, value);
        }

        public static readonly DependencyProperty EllipseBorderThicknessProperty =
           DependencyProperty.Register("EllipseBorderThickness", typeof(double), typeof(Info), new PropertyMetadata(-1.0));

        public double EllipseBorderThickness
        {
            get => (double)GetValue(EllipseBorderThicknessProperty);
            set => SetValue(EllipseBorderThicknessProperty, value);
        }

        private static readonly UIPropertyMetadata _ellipseBorderBrushMetadata = new(Application.Current.Resources["Common_EllipseBorderBrush"] as SolidColorBrush);
        public static readonly DependencyProperty EllipseBorderBrushProperty =
           DependencyProperty.Register("EllipseBorderBrush", typeof(Brush), typeof(Info), _ellipseBorderBrushMetadata);

        public Brush EllipseBorderBrush
        {
            get => (Brush)GetValue(EllipseBorderBrushProperty);
            set => SetValue(EllipseBorderBrushProperty, value);
        }

        private static readonly UIPropertyMetadata _ellipseFillBrushMetadata = new(Application.Current.Resources["Common_EllipseFillBrush"] as SolidColorBrush);
        public static readonly DependencyProperty EllipseFillBrushProperty =
           DependencyProperty.Register("EllipseFillBrush", typeof(Brush), typeof(Info), _ellipseFillBrushMetadata);

        public Brush EllipseFillBrush
        {
            get => (Brush)GetValue(EllipseFillBrushProperty);
            set => SetValue(EllipseFillBrushProperty, value);
        }

        public static readonly DependencyProperty EllipseHeightProperty =
           DependencyProperty.Register("EllipseHeight", typeof(double), typeof(Info), new PropertyMetadata(20.0));

        public double EllipseHeight
        {
            get => (double)GetValue(EllipseHeightProperty);
            set => SetValue(EllipseHeightProperty, value);
        }

        public static readonly DependencyProperty EllipseWidthProperty =
           DependencyProperty.Register("EllipseWidth", typeof(double), typeof(Info), new PropertyMetadata(20.0));

        public double EllipseWidth
        {
            get => (double)GetValue(EllipseWidthProperty);
            set => SetValue(EllipseWidthProperty, value);
        }

        private static readonly DependencyProperty EllipseVisibilityProperty =
            DependencyProperty.Register("EllipseVisibility", typeof(Visibility), typeof(Info), new PropertyMetadata(Visibility.Visible));

        public Visibility EllipseVisibility
        {
            get => (Visibility)GetValue(EllipseVisibilityProperty);
            set => SetValue(EllipseVisibilityProperty, value);
        }

        /// <summary>
        /// The registered name "HeaderPosition" differs from this field's name; bindings and XAML
        /// use the registered name, which matches the wrapper property below. Since the default is
        /// None and the callback fires only on a change, explicitly setting None leaves the view
        /// model at the Left set in the constructor.
        /// </summary>
        public static readonly DependencyProperty HeaderPositioningProperty =
            DependencyProperty.Register("HeaderPosition", typeof(InfoViewModel.HeaderPositioning), typeof(Info), new PropertyMetadata(InfoViewModel.HeaderPositioning.None, HeaderPositionValueChanged));

        public InfoViewModel.HeaderPositioning HeaderPosition
        {
            get => (InfoViewModel.HeaderPositioning)GetValue(HeaderPositioningProperty);
            set => SetValue(HeaderPositioningProperty, value);
        }

        private static void HeaderPositionValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Values set from a parent's markup are applied after the constructor has run, so _vm
            // is already assigned here; the boxed new value is passed on unchanged.
            var info = (Info) d;
            info._vm.SetHeaderPosition(e.NewValue);
        }
        #endregion

        /// <summary>
        /// Assigned once in the constructor from DataContext and never replaced, so a later
        /// DataContext change does not reach HeaderPositionValueChanged.
        /// </summary>
        private readonly InfoViewModel _vm;
        public Info()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which builds the tree this DataContext comes from.
            // If DataContext is not an InfoViewModel, the cast throws; if it is null, _vm stays
            // null and the next line throws.
            _vm = (InfoViewModel) DataContext;
            _vm.SetHeaderPosition(InfoViewModel.HeaderPositioning.Left);
        }

        private void InfoGrid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Records the click together with the current header text before the dialog opens.
            CoreUiCommonAnalytics.AccountSettings(HeaderText);

            // Screen-relative coordinates of the grid become the dialog's SourceRect, which the
            // dialog reads when it loads to place itself beside this control.
            var sourceRect = PCUtil.GetAbsolutePlacement(this.infoGrid, relativeToScreen: true);

            // The nested collection initializer calls Add on the dialog's existing TheTip.Children
            // rather than replacing the collection. Owner ties the modal dialog to the main
            // window.
            var dialog = new InfoTipDialog
            {
                PointerLocation = this.PointerLocation,
                SourceRect = sourceRect,
                TheTip = { Children = { this.TipContent } },
                Owner = Application.Current.MainWindow
            };
            // ShowDialog blocks this handler until the dialog closes.
            dialog.ShowDialog();
            // A WPF element can have only one parent, so TipContent is removed here; without this,
            // adding it to the next click's dialog would throw.
            dialog.TheTip.Children.Clear();
        }
    }
}

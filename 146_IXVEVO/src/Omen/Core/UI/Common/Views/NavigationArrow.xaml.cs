/*
 * Navigation arrow control whose code-behind holds only appearance settings, as dependency
 * properties, for a button, an ellipse and an arrow. None of them registers a change callback, so
 * this code never reacts to their values; they are stored values with defaults. Two brush defaults
 * are read from the application's resources when the type is first initialized. A nested enum
 * lists arrow directions.
 */
namespace IXVEVO.Omen.Core.UI.Common.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for NavigationArrow.xaml
    /// </summary>
    public partial class NavigationArrow : UserControl
    {
        /// <summary>
        /// Defaults to Visible. Metadata defaults here apply to every instance that sets no local
        /// or styled value.
        /// </summary>
        public static readonly DependencyProperty ButtonVisibilityProperty = DependencyProperty.Register("ButtonVisibility", typeof(Visibility), typeof(NavigationArrow),
                new UIPropertyMetadata(Visibility.Visible));
        public Visibility ButtonVisibility
        {
            get
            {
                return (Visibility)this.GetValue(ButtonVisibilityProperty);
            }

            set
            {
                this.SetValue(ButtonVisibilityProperty, value);
            }
        }

        /// <summary>
        /// The default Style is one object created during type initialization. It is shared as the
        /// default by every NavigationArrow that does not assign its own.
        /// </summary>
        public static readonly DependencyProperty EllipseStyleProperty = DependencyProperty.Register("EllipseStyle", typeof(Style), typeof(NavigationArrow),
                new UIPropertyMetadata(new Style()));
        public Style EllipseStyle
        {
            get
            {
                return (Style)this.GetValue(EllipseStyleProperty);
            }

            set
            {
                this.SetValue(EllipseStyleProperty, value);
            }
        }

        /// <summary>
        /// Defaults to -1.0 until set. The code-behind neither validates nor clamps the value.
        /// </summary>
        public static readonly DependencyProperty EllipseBorderThicknessProperty = DependencyProperty.Register("EllipseBorderThickness", typeof(double), typeof(NavigationArrow),
                new PropertyMetadata(-1.0));
        public double EllipseBorderThickness
        {
            get
            {
                return (double)this.GetValue(EllipseBorderThicknessProperty);
            }

            set
            {
                this.SetValue(EllipseBorderThicknessProperty, value);
            }
        }

        public static readonly DependencyProperty EllipseBorderBrushProperty = DependencyProperty.Register("EllipseBorderBrush", typeof(Brush), typeof(NavigationArrow),
                new UIPropertyMetadata(Brushes.Silver));
        public Brush EllipseBorderBrush
        {
            get
            {
                return (Brush)this.GetValue(EllipseBorderBrushProperty);
            }

            set
            {
                this.SetValue(EllipseBorderBrushProperty, value);
            }
        }

        public static readonly DependencyProperty EllipseBackgroundBrushProperty = DependencyProperty.Register("EllipseBackgroundBrush", typeof(Brush), typeof(NavigationArrow),
                new UIPropertyMetadata(Brushes.Transparent));
        public Brush EllipseBackgroundBrush
        {
            get
            {
                return (Brush)this.GetValue(EllipseBackgroundBrushProperty);
            }

            set
            {
                this.SetValue(EllipseBackgroundBrushProperty, value);
            }
        }

        public static readonly DependencyProperty EllipseVisibilityProperty = DependencyProperty.Register("EllipseVisibility", typeof(Visibility), typeof(NavigationArrow),
                new UIPropertyMetadata(Visibility.Visible));
        public Visibility EllipseVisibility
        {
            get
            {
                return (Visibility)this.GetValue(EllipseVisibilityProperty);
            }

            set
            {
                this.SetValue(EllipseVisibilityProperty, value);
            }
        }

        public static readonly DependencyProperty EllipseSpacingProperty = DependencyProperty.Register("EllipseSpacing", typeof(double), typeof(NavigationArrow),
                new PropertyMetadata(5.0));  // 5 is the value that we have.
        public double EllipseSpacing
        {
            get
            {
                return (double)this.GetValue(EllipseSpacingProperty);
            }

            set
            {
                this.SetValue(EllipseSpacingProperty, value);
            }
        }

        /// <summary>
        /// The default brush is looked up once, when the static fields are initialized on first use
        /// of the type, so Application.Current must exist and hold the key by then. A missing key
        /// gives a null default. A resource that is not a SolidColorBrush makes the cast throw,
        /// which surfaces as a type initialization failure. Later changes to that resource do not
        /// update this default.
        /// </summary>
        public static readonly DependencyProperty ArrowBrushProperty = DependencyProperty.Register("ArrowBrush", typeof(Brush), typeof(NavigationArrow),
            new UIPropertyMetadata((SolidColorBrush)Application.Current.Resources["Common_NavigationArrow_FG"]));
        public Brush ArrowBrush
        {
            get
            {
                return (Brush)this.GetValue(ArrowBrushProperty);
            }

            set
            {
                this.SetValue(ArrowBrushProperty, value);
            }
        }

        /// <summary>
        /// Same one-time lookup and cast rules as ArrowBrush, using the border resource key.
        /// </summary>
        public static readonly DependencyProperty ArrowBorderBrushProperty = DependencyProperty.Register("ArrowBorderBrush", typeof(Brush), typeof(NavigationArrow),
                new UIPropertyMetadata((SolidColorBrush)Application.Current.Resources["Common_NavigationArrow_Border"]));
        public Brush ArrowBorderBrush
        {
            get
            {
                return (Brush)this.GetValue(ArrowBorderBrushProperty);
            }

            set
            {
                this.SetValue(ArrowBorderBrushProperty, value);
            }
        }

        public static readonly DependencyProperty ArrowBorderThicknessProperty = DependencyProperty.Register("ArrowBorderThickness", typeof(double), typeof(NavigationArrow),
                new PropertyMetadata(1.0));  // 1 is the value that we have.
        public double ArrowBorderThickness
        {
            get
            {
                return (double)this.GetValue(ArrowBorderThicknessProperty);
            }

            set
            {
                this.SetValue(ArrowBorderThicknessProperty, value);
            }
        }

        /// <summary>
        /// Default is the first member and so the zero value; a field of this type that is never
        /// set reads as Default.
        /// </summary>
        public enum Direction
        {
            Default,
            Left,
            Right
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationArrow"/> class.
        /// </summary>
        public NavigationArrow()
        {
            this.InitializeComponent();
        }
    }
}

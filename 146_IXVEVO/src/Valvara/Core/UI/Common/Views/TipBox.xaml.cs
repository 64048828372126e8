/*
 * A tip bubble whose visuals are driven by a TipBoxViewModel taken from rootGrid's data context.
 * ShowTip fades the bubble in or out and sets the view model's visibility. tipPointer forwards the
 * pointer side to the view model, and the other dependency properties hold styling values. A
 * caller-supplied TipContentView is placed into the content panel on load, and every callback that
 * uses _vm relies on the constructor having fetched it.
 */
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for TipBox.xaml
    /// </summary>
    public partial class TipBox : UserControl
    {
        public FrameworkElement TipContentView { get; set; }
        private TipBoxViewModel _vm;
        public TipBox()
        {
            InitializeComponent();
            // The cast needs rootGrid's DataContext, set by the XAML, to be a TipBoxViewModel; the
            // pointer is then pushed once because the change callback never fires for the default
            // Left value.
            _vm = (TipBoxViewModel)rootGrid.DataContext;
            _vm.SetTipPointer(tipPointer);
        }

        private void _vm_TipDismissed(object sender, EventArgs e)
        {
            // FindResource throws when the key is missing, so the null check only catches a
            // resource that exists but is not a Storyboard.
            var storyBoard = FindResource("FadeOut") as Storyboard;
            if (storyBoard != null)
            {
                storyBoard.Begin(this);
            }
        }

        public static readonly DependencyProperty ShowTipProperty =
            DependencyProperty.Register("ShowTip", typeof(bool), typeof(TipBox), new PropertyMetadata(false, OnShowTipSet));

        public bool ShowTip
        {
            get
            {
                return (bool)GetValue(ShowTipProperty);
            }
            set
            {
                SetValue(ShowTipProperty, value);
            }
        }
        /// <summary>
        /// Example: ShowTip going from false to true makes the control visible, sets the view
        /// model's ControlVisibility to Visible and starts FadeIn; going back to false starts
        /// FadeOut and collapses the control. Assigning the current value again triggers nothing.
        /// </summary>
        private static void OnShowTipSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TipBox tipBox = (TipBox)d;
            tipBox.Visibility = Visibility.Visible;
            Storyboard storyBoard;
            if ((bool)e.NewValue)
            {
                tipBox._vm.ControlVisibility = Visibility.Visible;
                storyBoard = tipBox.FindResource("FadeIn") as Storyboard;
            }
            else
            {
                storyBoard = tipBox.FindResource("FadeOut") as Storyboard;
                tipBox.Visibility = Visibility.Collapsed;
            }
            if (storyBoard != null)
            {
                storyBoard.Begin(tipBox);
            }

        }

        /// <summary>
        /// Gets whether the user can dismiss the tip
        /// </summary>
        public bool canDismiss => true;

        /// <summary>
        /// Registered under the name tipPointer to match the CLR property; the new value is passed
        /// to the view model as the boxed object from the change arguments.
        /// </summary>
        public static readonly DependencyProperty TipPointerProperty =
                    DependencyProperty.Register("tipPointer", typeof(TipBoxViewModel.TipPointer), typeof(TipBox), new PropertyMetadata(TipBoxViewModel.TipPointer.Left, OnTipPointerSet));

        public TipBoxViewModel.TipPointer tipPointer
        {
            get
            {
                return (TipBoxViewModel.TipPointer)GetValue(TipPointerProperty);
            }
            set
            {
                SetValue(TipPointerProperty, value);
            }
        }

        private static void OnTipPointerSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TipBox)d)._vm.SetTipPointer(e.NewValue);
        }


        public static readonly DependencyProperty TipCornerRadiusProperty =
          DependencyProperty.Register("TipCornerRadius", typeof(double), typeof(TipBox),
          new FrameworkPropertyMetadata(new PropertyChangedCallback(OnTipCornerRadiusChangedCallback)));
        public double TipCornerRadius
        {
            get { return (double)GetValue(TipCornerRadiusProperty); }
            set { SetValue(TipCornerRadiusProperty, value); }
        }
        /// <summary>
        /// Writes the new value back to the same property; since it equals the current value, WPF
        /// raises no further change, so this acts as a plain stored double that defaults to 0.
        /// </summary>
        public static void OnTipCornerRadiusChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TipBox btn = d as TipBox;
            btn.TipCornerRadius = (double)e.NewValue;
        }


        public static readonly DependencyProperty TipBorderThicknessProperty =
          DependencyProperty.Register("TipBorderThickness", typeof(double), typeof(TipBox),
          new FrameworkPropertyMetadata(new PropertyChangedCallback(OnTipBorderThicknessChangedCallback)));
        public double TipBorderThickness
        {
            get { return (double)GetValue(TipBorderThicknessProperty); }
            set { SetValue(TipBorderThicknessProperty, value); }
        }

        /// <summary>
        /// The same write-back as the corner radius callback; the thickness also defaults to 0.
        /// </summary>
        private static void OnTipBorderThicknessChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TipBox btn = d as TipBox;
            btn.TipBorderThickness = (double)e.NewValue;
        }




        /// <summary>
        /// Neither this nor the background brush has a callback; they default to AliceBlue and Red.
        /// </summary>
        public static readonly DependencyProperty TipBorderBrushProperty =
        DependencyProperty.Register("TipBorderBrush", typeof(System.Windows.Media.Brush), typeof(TipBox),
         new UIPropertyMetadata(Brushes.AliceBlue));

        public Brush TipBorderBrush
        {
            get { return (Brush)GetValue(TipBorderBrushProperty); }
            set { SetValue(TipBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty TipBackgroundBrushProperty =
           DependencyProperty.Register("TipBackgroundBrush", typeof(System.Windows.Media.Brush), typeof(TipBox),
            new UIPropertyMetadata(Brushes.Red));

        public Brush TipBackgroundBrush
        {
            get { return (Brush)GetValue(TipBackgroundBrushProperty); }
            set { SetValue(TipBackgroundBrushProperty, value); }
        }

        public static readonly DependencyProperty AllowAutoDismissProperty =
           DependencyProperty.Register("AllowAutoDismiss", typeof(bool), typeof(TipBox), new PropertyMetadata(false));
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
        /// The emptiness check keeps a later Loaded event from adding TipContentView again, which
        /// would fail because an element can have only one parent panel.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (TheContent.Children.Count == 0)
                TheContent.Children.Add(TipContentView);
        }
    }

    /// <summary>
    /// Event data carrying a single on/off flag.
    /// </summary>
    public class StateArgs : EventArgs
    {
        public bool On { get; set; }
    }


}

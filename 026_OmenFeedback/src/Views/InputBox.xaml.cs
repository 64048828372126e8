/*
 * Labelled text box control whose dependency properties let XAML set its label, height, return
 * handling, wrapping and vertical scrollbar. Label and height are copied into the inner BoxLabel
 * and InputTextBox by change callbacks. The other three properties have no callback in this code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Automation.Peers;

namespace OmenFeedback.Views
{
    public partial class InputBox : UserControl
    {
        public InputBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The callback fires only when the value changes, so the empty default is never copied;
        /// BoxLabel keeps its XAML content until InputLabel is set.
        /// </summary>
        public static readonly DependencyProperty InputLabelProperty =
          DependencyProperty.Register("InputLabel", typeof(string), typeof(InputBox), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnLabelChanged)));

        public string InputLabel
        {
            get { return (string)GetValue(InputLabelProperty); }
            set { SetValue(InputLabelProperty, value); }
        }

        /// <summary>
        /// Setting 34, the default, triggers no callback; setting 80 sets InputTextBox.Height to
        /// 80.
        /// </summary>
        public static readonly DependencyProperty BoxHeightProperty =
          DependencyProperty.Register("BoxHeight", typeof(int), typeof(InputBox), new PropertyMetadata(34, new PropertyChangedCallback(OnBoxHeightChanged)));

        public int BoxHeight
        {
            get { return (int)GetValue(BoxHeightProperty); }
            set { SetValue(BoxHeightProperty, value); }
        }
        
        /// <summary>
        /// Registered with no metadata, so the default is false; the registered name matches the
        /// CLR property BoxAcceptsReturn.
        /// </summary>
        public static DependencyProperty AcceptsReturnProperty =
            DependencyProperty.Register("BoxAcceptsReturn", typeof(bool), typeof(InputBox));

        public bool BoxAcceptsReturn
        {
          get { return (bool)GetValue(AcceptsReturnProperty); }
          set { SetValue(AcceptsReturnProperty, value); }
        }

        /// <summary>
        /// With no metadata, the default is the enum's zero value, TextWrapping.WrapWithOverflow.
        /// </summary>
        public static DependencyProperty TextWrappingProperty =
            DependencyProperty.Register("BoxTextWrapping", typeof(TextWrapping), typeof(InputBox));

        public TextWrapping BoxTextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
        }

        /// <summary>
        /// With no metadata, the default is the enum's zero value, Visibility.Visible.
        /// </summary>
        public static DependencyProperty VerticalScrollBarVisibilityProperty =
            DependencyProperty.Register("BoxVerticalScrollBarVisibility", typeof(Visibility), typeof(InputBox));

        public Visibility BoxVerticalScrollBarVisibility
        {
            get { return (Visibility)GetValue(VerticalScrollBarVisibilityProperty); }
            set { SetValue(VerticalScrollBarVisibilityProperty, value); }
        }

        private static void OnLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (InputBox)d;
            var value = (string)e.NewValue;
            control.BoxLabel.Content = value;
        }

        private static void OnBoxHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (InputBox)d;
            var value = (int)e.NewValue;
            control.InputTextBox.Height = value;
        }
    }
}

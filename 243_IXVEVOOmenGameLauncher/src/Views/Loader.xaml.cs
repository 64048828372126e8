/*
 * A loading overlay driven by IsLoading. The change callback shows or hides the control and passes
 * the flag on to CommonLoader.Loading. On resize, the spinner and its text scale in four steps by
 * the control's height.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.GameLauncher.Views
{
    /// <summary>
    /// Interaction logic for Loader.xaml
    /// </summary>
    public partial class Loader : UserControl
    {
        #region Posrop IsLoading
        /// <summary>
        /// A DependencyProperty named IsLoading of type bool
        /// </summary>
        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.Register("IsLoading", typeof(bool),
            typeof(Loader), new PropertyMetadata(false, new PropertyChangedCallback(OnIsLoadingChanged)));

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        private static void OnIsLoadingChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            Loader control = (Loader)d;
            
            // False gives Hidden, which still takes up layout space, unlike the Collapsed state
            // the constructor sets.
            control.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Hidden;
            control.CommonLoader.Loading = (bool)e.NewValue;
        }
        #endregion

        public Loader()
        {
            InitializeComponent();

            // The control starts collapsed. Since IsLoading defaults to false, the callback does
            // not run until true is set.
            Visibility = Visibility.Collapsed;
        }
        
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // There are four height bands: under 175, 175 to 244, 245 to 309, and 310 or more. For
            // example, a height of 200 gives a 35 px spinner with 10 pt text, and 400 gives 65 px
            // with 18 pt.
            if (this.ActualHeight <175)
            {                
                CommonLoader.Width = 25;
                CommonLoader.Height = 25;
                CommonLoaderText.FontSize = 8;
            }
            else if (this.ActualHeight >= 175 && this.ActualHeight < 245)
            {
                CommonLoader.Width = 35;
                CommonLoader.Height = 35;
                CommonLoaderText.FontSize = 10;
            }
            else if (this.ActualHeight >= 245 && this.ActualHeight < 310)
            {
                CommonLoader.Width = 55;
                CommonLoader.Height = 55;
                CommonLoaderText.FontSize = 16;
            }
            else
            {
                CommonLoader.Width = 65;
                CommonLoader.Height = 65;
                CommonLoaderText.FontSize = 18;
            }
        }
    }
}

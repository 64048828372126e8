/*
 * Shows a busy indicator whose visibility follows the IsLoading dependency property. Setting it
 * true shows the control and passes the flag to the inner CommonLoader, and false hides it. Each
 * size change resizes the spinner and its caption to suit the control's height.
 */
using System.Windows;
using System.Windows.Controls;


namespace IXVEVO.Omen.Features.Services.Games.Module.Views
{
    /// <summary>
    /// Interaction logic for Loader.xaml
    /// </summary>
    public partial class Loader : UserControl
    {
        /// <summary>
        /// The default is false, and the change callback keeps visibility and CommonLoader in step
        /// with every later assignment.
        /// </summary>
        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.Register("IsLoading", typeof(bool), typeof(Loader)
                , new PropertyMetadata(false, OnIsLoadingChanged));

        public Loader()
        {
            InitializeComponent();
            // Hidden rather than Collapsed, so the control keeps its layout space while idle.
            this.Visibility = System.Windows.Visibility.Hidden;
        }

        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }

        private static void OnIsLoadingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Loader loader = (Loader)d;
            loader.Visibility = (bool)e.NewValue ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            loader.CommonLoader.Loading = (bool)e.NewValue;
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Height bands: below 175 gives a 25×25 spinner with font 8, up to 244 gives 35/10, up
            // to 309 gives 55/16, and anything higher gives 65/18. For example, a height of 200
            // gives 35/10.
            if (this.ActualHeight < 175)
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

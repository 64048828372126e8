/*
 * Displays game reviews in a three-column grid and hides itself when there are none. Setting
 * Reviews calls OnReviewsChanged, which binds the list and sets visibility. Each resize splits the
 * grid's width among the columns by fixed ratios. Wheel input over the grid is re-raised on its
 * parent.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Views
{
    using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "This class is being used with xaml but gives this build warning.")]
    public partial class GameReviews : UserControl
    {
        /// <summary>
        /// OnReviewsChanged runs only when a value is set, not for this empty default, so until
        /// then the control keeps its XAML visibility.
        /// </summary>
        public static readonly DependencyProperty ReviewsProperty =
            DependencyProperty.Register("Reviews", typeof(List<GameReview>), typeof(GameReviews), new PropertyMetadata(new List<GameReview>(), OnReviewsChanged));


        public GameReviews()
        {
            InitializeComponent();
        }


        public List<GameReview> Reviews
        {
            get { return (List<GameReview>)GetValue(ReviewsProperty); }
            set { SetValue(ReviewsProperty, value); }
        }

        private static void OnReviewsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GameReviews gameReviews = (GameReviews)d;

            List<GameReview> reviews = (List<GameReview>)e.NewValue;

            // Null and empty lists both collapse the control; ItemsSource is not cleared then, so
            // earlier rows stay bound while hidden.
            if (reviews?.Count > 0)
            {
                gameReviews.ReviewsGrid.ItemsSource = reviews;
                gameReviews.Visibility = Visibility.Visible;
            }
            else
            {
                gameReviews.Visibility = Visibility.Collapsed;
            }
        }

        private void ReviewsGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {

            if (!e.Handled)
            {
                // Handling the original keeps the grid from consuming the wheel; a copy raised on
                // the parent carries the same delta to ancestors as a MouseWheel event.
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;
                eventArg.Source = sender;
                var parent = ((Control)sender).Parent as UIElement;
                parent.RaiseEvent(eventArg);
            }
        }

        private void ReviewsGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var listView = sender as ListView;
            var gridView = listView.View as GridView;
            double actualWidth = listView.ActualWidth;
            // The ratios sum to 1.0, so the three columns fill the width: a 500-pixel list gives
            // 100, 75 and 325 pixels.
            double ratio1 = 0.20; // 20% of control
            double ratio2 = 0.15;
            double ratio3 = 0.65;
            gridView.Columns[0].Width = actualWidth * ratio1; // resize Source column
            gridView.Columns[1].Width = actualWidth * ratio2; // resize Language column
            gridView.Columns[2].Width = actualWidth * ratio3; // resize Review column
        }
    }
}

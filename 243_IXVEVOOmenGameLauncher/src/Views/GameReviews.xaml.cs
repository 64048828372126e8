/*
 * Shows game reviews in a three-column ListView and hides itself when there are none. Setting
 * Reviews runs OnReviewsChanged, which binds the list to ReviewsGrid and shows or collapses the
 * control. Resizing the grid splits its width among the columns by fixed ratios. Wheel events over
 * the grid are passed up to the parent element.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXVEVO.Omen.GamesCommonLib;
using IXVEVO.Omen.GamesCommonLib.GameList;
using static IXVEVO.Omen.GameLauncher.Helper.Constants;

namespace IXVEVO.Omen.GameLauncher.Views
{
    /// <summary>
    /// Interaction logic for GameReviews.xaml
    /// </summary>
    public partial class GameReviews : UserControl
    {
        public List<GameReview> Reviews
        {
            get => (List<GameReview>)GetValue(ReviewsProperty);
            set => SetValue(ReviewsProperty, value);
        }
        /// <summary>
        /// The default is one empty list that every instance shares through the metadata. The
        /// callback runs only when a different value is set, so the default never triggers it, and
        /// changing the same list in place raises no change.
        /// </summary>
        public static readonly DependencyProperty ReviewsProperty =
            DependencyProperty.Register("Reviews", typeof(List<GameReview>), typeof(GameReviews), new PropertyMetadata(new List<GameReview>(), OnReviewsChanged));
       
        private static void OnReviewsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GameReviews control = (GameReviews) d;
            List<GameReview> reviews = (List<GameReview>) e.NewValue;

            // A null or empty list collapses the control and leaves the previous ItemsSource in
            // place.
            if (reviews?.Count > 0)
            {
                control.ReviewsGrid.ItemsSource = reviews;
                control.Visibility = Visibility.Visible;
            }
            else
            {
                control.Visibility = Visibility.Collapsed;
            }
        }

        public GameReviews()
        {
            InitializeComponent();
        }

        private void ReviewsGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ListView grid = sender as ListView;
            GridView gridView = grid.View as GridView;

            double width = grid.ActualWidth;
            double userColumnRatio = 0.20;
            double dateColumnRatio = 0.15;
            double reviewColumnRatio = 0.65;
            // The ratios add up to 1.0, so the columns fill the width: 1000 px gives 200, 150 and
            // 650. The view must have at least three columns.
            gridView.Columns[0].Width = width * userColumnRatio;
            gridView.Columns[1].Width = width * dateColumnRatio;
            gridView.Columns[2].Width = width * reviewColumnRatio;
        }

        // Support SCROLL Bar Drag outside of other scroll element.
        private void ReviewsGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the event handled stops the ListView from scrolling itself. A copy of the
            // event is raised on the logical parent so that an enclosing scroller moves instead.
            if (e.Handled == false)
            {
                e.Handled = true;
                MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;
                eventArg.Source = sender;
                UIElement parent = ((Control) sender).Parent as UIElement;
                parent.RaiseEvent(eventArg);
            }
        }

    }
}

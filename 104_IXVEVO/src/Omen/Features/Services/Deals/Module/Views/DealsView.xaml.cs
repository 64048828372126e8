/*
 * Keeps the category strip, the control named itemsControl, either in categoryListGrid or pinned
 * in topCategoryListGrid depending on how far the page is scrolled vertically. It also lets a
 * toggle button that sits against either end of the strip scroll it by one line. The three strings
 * are the template part names used to find the horizontal ScrollBar and its line buttons inside
 * the strip.
 */
using IXVEVO.Omen.Features.Services.Deals.Module.ViewModels;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Features.Services.Deals.Module.Commons;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Views
{
    /// <summary>
    /// DealsView.xaml 的交互逻辑
    /// </summary>
    public partial class DealsView : UserControl
    {
        readonly string _pART_HorizontalScrollBar = "PART_HorizontalScrollBar";
        readonly string _pART_LineRightButton = "PART_LineRightButton";
        readonly string _pART_LineLeftButton = "PART_LineLeftButton";

        public DealsView()
        {
            InitializeComponent();
            NavigationButtonClicked = false;
        }

        private bool NavigationButtonClicked { get; set; }

        /// <summary>
        /// Each branch clears both grids before adding the strip, because a WPF element can have
        /// only one parent at a time. For example, with a 300 px carousel and a 60 px strip, an
        /// offset above 350 pins the strip in topCategoryListGrid, and any smaller offset places it
        /// in categoryListGrid.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalOffset > carouselView.ActualHeight + itemsControl.ActualHeight - 10)
            {
                categoryListGrid.Children.Clear();
                topCategoryListGrid.Children.Clear();
                topCategoryListGrid.Children.Add(itemsControl);
            }
            else if (e.VerticalOffset > itemsControl.ActualHeight + 50)
            {
                categoryListGrid.Children.Clear();
                topCategoryListGrid.Children.Clear();
                categoryListGrid.Children.Add(itemsControl);
            }
            else
            {
                categoryListGrid.Children.Clear();
                topCategoryListGrid.Children.Clear();
                categoryListGrid.Children.Add(itemsControl);
            }
        }

        /// <summary>
        /// Works out the clicked toggle's edges in the strip's coordinates. If its right edge falls
        /// within the right line button's width of the strip's right side, the strip scrolls right
        /// one line. For example, with an 800 px strip and a 20 px button, a right edge at 790 is
        /// past 780 and triggers it. The left edge is compared with the left button's width in the
        /// same way.
        /// </summary>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton _toggleButton = sender as ToggleButton;

            ScrollBar _scrollBar = itemsControl.FindVisualChildren<ScrollBar>().FirstOrDefault(x => x.Name == _pART_HorizontalScrollBar);
            RepeatButton _repeatButtonRight = _scrollBar.FindVisualChildren<RepeatButton>().FirstOrDefault(x => x.Name == _pART_LineRightButton);
            RepeatButton _repeatButtonLeft = _scrollBar.FindVisualChildren<RepeatButton>().FirstOrDefault(x => x.Name == _pART_LineLeftButton);

            // Without both line buttons there is nothing to compare against, so the click does
            // nothing.
            if (_repeatButtonRight == null || _repeatButtonLeft == null)
            {
                return;
            }
            Point point = _toggleButton.TranslatePoint(new Point(_toggleButton.ActualWidth, 0), itemsControl);
            if (point.X > (itemsControl.ActualWidth - _repeatButtonRight.ActualWidth))
            {
                ScrollBar.LineRightCommand.Execute(null, _scrollBar);
            }

            if (_toggleButton.TranslatePoint(new Point(0, 0), itemsControl).X < _repeatButtonLeft.ActualWidth)
            {
                ScrollBar.LineLeftCommand.Execute(null, _scrollBar);
            }
        }
    }
}

/*
 * Code-behind for a scrolling files list whose paging and closing live in a FilesWindowViewModel
 * held in DataContext. Reaching the bottom asks the view model for more items and steps up one
 * line when none are added; showing the control scrolls to the top, and hiding it runs the
 * close-button path. GetDescendantByType finds the inner ScrollViewer for both handlers by a
 * depth-first search.
 */
namespace IXVEVO.Omen.SystemOptimizerModule.Views
{
    using IXVEVO.Omen.SystemOptimizerModule.ViewModels;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public partial class FilesWindowControl : UserControl
    {
        private object _locker = new object();

        [ExcludeFromCodeCoverage]
        public FilesWindowControl()
        {
            this.InitializeComponent();
        }

        [ExcludeFromCodeCoverage]
        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            // Any other DataContext type makes this a no-op; sender and event arguments are never
            // read, so the visibility handler can pass nulls.
            if (this.DataContext is ViewModels.SystemCleanerSubViewModel.FilesWindowViewModel)
            {
                var vm = this.DataContext as ViewModels.SystemCleanerSubViewModel.FilesWindowViewModel;
                vm.CloseFilesWindow();
            }
        }

        [ExcludeFromCodeCoverage]
        private void ListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            lock (_locker)
            {
                var scrollView = GetDescendantByType(sender as ListBox, typeof(ScrollViewer)) as ScrollViewer;
                // Equal values mean the end of the list, for example offset 400 with a scrollable
                // height of 400.
                if (scrollView.VerticalOffset == scrollView.ScrollableHeight)
                {
                    if (!(this.DataContext as ViewModels.SystemCleanerSubViewModel.FilesWindowViewModel).AddFilesItems())
                    {
                        scrollView.LineUp();
                    }
                }
            }
        }

        [ExcludeFromCodeCoverage]
        public static Visual GetDescendantByType(Visual element, System.Type type)
        {
            if (element == null)
            {
                return null;
            }

            // Only an exact type match counts; subclasses of the requested type are passed over.
            if (element.GetType() == type)
            {
                return element;
            }

            Visual foundElement = null;
            // Applying the template first builds a templated control's visual children so the
            // search can reach them.
            if (element is System.Windows.FrameworkElement)
            {
                (element as System.Windows.FrameworkElement).ApplyTemplate();
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element as DependencyObject); i++)
            {
                foundElement = GetDescendantByType(VisualTreeHelper.GetChild(element as DependencyObject, i) as Visual, type);
                if (foundElement != null)
                    break;
            }

            return foundElement;
        }

        [ExcludeFromCodeCoverage]
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                var scrollView = GetDescendantByType(sender as FilesWindowControl, typeof(ScrollViewer)) as ScrollViewer;
                scrollView.ScrollToVerticalOffset(0);
            }
            else
            {
                Close_Button_Click(null, null);
            }
        }
    }
}

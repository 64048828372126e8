/*
 * Tells its MyPageViewModel through Prism navigation when the page is on screen. NeedLoaded is set
 * to true on navigation to this view and to false on navigation away, and nothing happens when the
 * DataContext is of another type.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views
{
    using System.Windows.Controls;
    using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;
    using Prism.Regions;

    /// <inheritdoc cref="UserControl" />
    /// <summary>
    /// Interaction logic for MyPageView.xaml
    /// </summary>
    public partial class MyPageView : INavigationAware
    {
        /// <inheritdoc />
        public MyPageView()
        {
            this.InitializeComponent();
        }

        /// <inheritdoc />
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this one instance, so the flag toggles on the same
            // view model on each visit.
            return true;
        }

        /// <inheritdoc />
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            MyPageViewModel model = this.DataContext as MyPageViewModel;
            if (model != null)
            {
                model.NeedLoaded = false;
            }
        }

        /// <inheritdoc />
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            MyPageViewModel model = this.DataContext as MyPageViewModel;
            if (model != null)
            {
                model.NeedLoaded = true;
            }
        }
    }
}

/*
 * Holds the shared state and event wiring for a paged teaching tip tied to one broadcast control.
 * A launch builds the page list from the virtual GetPaginationViewCollection, attaches five
 * handlers to the static TeachingTipEvent events and shows the control. Next and previous publish
 * a PreviousNext TeachingTipChangedEvent carrying the page index. Close, skip, done, or an outside
 * TeachingTipCloseEvent hide the control, detach those handlers and publish a SkipDone change with
 * index 0. Subclasses supply the pages and decide which launches to accept.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.OmenBroadcastModule.Enums;
using IXVEVO.Omen.OmenBroadcastModule.Events;
using IXVEVO.Omen.OmenBroadcastModule.Structs;
using IXVEVO.Omen.SDKs.TeachingTip.Events;
using IXVEVO.Omen.SDKs.TeachingTip.Models;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.OmenBroadcastModule.ViewModels.TutorialViewModels
{
    /// <summary>
    /// Teaching Tip base ControlViewModel, it must to complement it, and Complement the template in TeachingTipView.
    /// </summary>
    public class TeachingTipBaseControlViewModel : BindableBase, INavigationAware, IActiveAware, IOmenWindowEventAware
    {
        /// <summary>
        /// Set once by the constructor and copied into every TeachingTipChangedEvent payload, so
        /// listeners know which control's tip changed.
        /// </summary>
        private OmenBroadcastControl _omenBroadcastControl;

        public ObservableCollection<PaginationView> PaginationViews
        {
            get { return _paginationViews; }
            set { SetProperty(ref _paginationViews, value); }
        }
        private ObservableCollection<PaginationView> _paginationViews;

        /// <summary>
        /// Brush for the tip's pointer triangle. Subclasses replace it in PreviousNextClick before
        /// the base publishes the page change.
        /// </summary>
        public SolidColorBrush TriangleColor
        {
            get { return _triangleColor; }
            set { SetProperty(ref _triangleColor, value); }
        }
        private SolidColorBrush _triangleColor = new SolidColorBrush(Color.FromRgb(19, 96, 186));

        public Visibility TeachingTipControlVisibility
        {
            get { return _teachingTipControlVisibility; }
            set { SetProperty(ref _teachingTipControlVisibility, value); }
        }
        /// <summary>
        /// Starts collapsed. Only TeachingTipLaunch makes it visible, and SkipDoneCloseClick
        /// collapses it again.
        /// </summary>
        private Visibility _teachingTipControlVisibility = Visibility.Collapsed;

        public TeachingTipBaseControlViewModel(OmenBroadcastControl omenBroadcastControl)
        {
            _omenBroadcastControl = omenBroadcastControl;
            TriangleColor = new SolidColorBrush(Color.FromRgb(19, 96, 186));
            TeachingTipControlVisibility = Visibility.Collapsed;
            TeachingTipCloseEvent.Instance.Unsubscribe(SkipDoneCloseClick);
            // Through this subscription an outside close request runs the same hide, detach and
            // publish path as the tip's own close, skip and done buttons.
            TeachingTipCloseEvent.Instance.Subscribe(SkipDoneCloseClick);
        }

        public virtual void TeachingTipLaunch(OmenBroadcastControl omenBroadcastControl)
        {
            // The pages are rebuilt on every launch, so each launch gets fresh page views from the
            // subclass.
            PaginationViews = GetPaginationViewCollection();
            #region Subscribe the Event
            // These static-event subscriptions stay attached until SkipDoneCloseClick removes them
            // one for one.
            TeachingTipEvent.TeachingTipCloseEvent += TeachingTipCloseHandler;
            TeachingTipEvent.TeachingTipSkipEvent += TeachingTipSkipHandler;
            TeachingTipEvent.TeachingTipNextEvent += TeachingTipNextHandler;
            TeachingTipEvent.TeachingTipPreviousEvent += TeachingTipPreviousHandler;
            TeachingTipEvent.TeachingTipDoneEvent += TeachingTipDoneHandler;
            #endregion

            TeachingTipControlVisibility = Visibility.Visible;
        }

        /// <summary>
        /// GetPaginationViewCollection,it must complement
        /// </summary>
        /// <returns></returns>
        public virtual ObservableCollection<PaginationView> GetPaginationViewCollection()
        {
            // The base returns an empty list, so a subclass that does not override this shows no
            // pages.
            return new ObservableCollection<PaginationView>();
        }

        private void TeachingTipCloseHandler(object sender, EventArgs e)
        {
            SkipDoneCloseClick();
        }

        private void TeachingTipSkipHandler(object sender, EventArgs e)
        {
            SkipDoneCloseClick();
        }

        private void TeachingTipNextHandler(object sender, EventArgs e)
        {
            // The cast requires the next event to carry TeachingTipIndexEventArgs. Any other
            // EventArgs type throws InvalidCastException.
            var index = ((TeachingTipIndexEventArgs)e).TeachingTipIndex;
            PreviousNextClick(index);
        }

        private void TeachingTipPreviousHandler(object sender, EventArgs e)
        {
            // The previous event uses the same cast and the same method as next. The direction is
            // lost, and only the target index is passed on.
            var index = ((TeachingTipIndexEventArgs)e).TeachingTipIndex;
            PreviousNextClick(index);
        }

        private void TeachingTipDoneHandler(object sender, EventArgs e)
        {
            SkipDoneCloseClick();
        }

        public virtual void PreviousNextClick(int pageIndex)
        {
            // The payload carries only the target page index, for example 2 after a Next from page
            // 1, tagged as a PreviousNext action.
            var teachingTipData = new TeachingTipData()
            {
                omenBroadcastControl = _omenBroadcastControl,
                teachingTipType = TeachingTipActionType.PreviousNext,
                index = pageIndex,
            };

            TeachingTipChangedEvent.Instance.Publish(teachingTipData);
        }

        private void SkipDoneCloseClick()
        {
            // The control is hidden first, so it is already collapsed by the time the end of the
            // tip is published.
            TeachingTipControlVisibility = Visibility.Collapsed;

            #region Unsubscribe the Event
            // These removals mirror the additions in TeachingTipLaunch. Removing a handler that
            // was never added has no effect, so a close that arrives before any launch still
            // completes.
            TeachingTipEvent.TeachingTipCloseEvent -= TeachingTipCloseHandler;
            TeachingTipEvent.TeachingTipSkipEvent -= TeachingTipSkipHandler;
            TeachingTipEvent.TeachingTipNextEvent -= TeachingTipNextHandler;
            TeachingTipEvent.TeachingTipPreviousEvent -= TeachingTipPreviousHandler;
            TeachingTipEvent.TeachingTipDoneEvent -= TeachingTipDoneHandler;

            // Index 0 is sent because a skip, done or close has no target page. The SkipDone type
            // is what marks this as an end rather than a move to page 0.
            var teachingTipData = new TeachingTipData()
            {
                omenBroadcastControl = _omenBroadcastControl,
                teachingTipType = TeachingTipActionType.SkipDone,
                index = 0,
            };

            TeachingTipChangedEvent.Instance.Publish(teachingTipData);
            #endregion
        }

        private bool _isActive;

        /// <summary>
        /// Indicates whether the object is active, deprecated, user Prism.Regions.IRegionMemberLifetime instead.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // The event fires only on an actual change, so setting the same value twice raises
                // it once.
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Notifies that the IsActive property has changed
        /// </summary>
        public event EventHandler IsActiveChanged;

        /// <summary>
        /// Is navigation target
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance for navigation to its view instead of
            // creating a new one.
            return true;
        }

        /// <summary>
        /// OnNavigatedFrom
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// OnNavigatedTo
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            // Never blocks the window from closing. The OnNavigatedFrom call it makes does nothing
            // here.
            OnNavigatedFrom(null);
            return false;
        }

        public void WindowStateChange(WindowState state)
        {
            switch (state)
            {
                case WindowState.Normal:
                    break;
                case WindowState.Minimized:
                    break;
                case WindowState.Maximized:
                    break;
                default:
                    break;
            }
        }
    }
}
